using UnityEngine;

/// <summary>
/// The menus' camera: looks at the bus at Global.BusIndex, from far on the start menu and near on
/// vehicle choice, where the left and right arrow keys step through the buses.
/// </summary>
[RequireComponent(typeof(CameraController))]
public class ChooseCamera : MonoBehaviour
{
	public bool isFar = true;
	public float farDistance = 30;
	public float nearDistance = 12;
	public float height = 4;

	private CameraController cameraController;

	void Awake()
	{
		cameraController = GetComponent<CameraController>();
	}

	void Update()
	{
		var cars = cameraController.cars;
		if (MyGui.status == Status.VehicleChoice)
		{
			if (Input.GetKeyDown("right"))
			{
				Global.BusIndex = Mathf.Clamp(Global.BusIndex + 1, 0, cars.Length - 1);
			}
			if (Input.GetKeyDown("left"))
			{
				Global.BusIndex = Mathf.Clamp(Global.BusIndex - 1, 0, cars.Length - 1);
			}
		}

		var car = cars[Global.BusIndex].transform;
		transform.position = car.position - car.forward * (isFar ? farDistance : nearDistance) + Vector3.up * height;
		transform.LookAt(car.position);
	}
}
