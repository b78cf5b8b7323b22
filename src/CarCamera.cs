using UnityEngine;

/// <summary>
/// The camera while playing: follows the target from behind and above.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public Transform target;
	public float distance = 8;
	public float height = 3;

	void Update()
	{
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.LookAt(target.position);
	}
}
