using UnityEngine;

/// <summary>
/// Engine state for the bus's sound: rpm from idle at rest to maxRPM at top speed.
/// </summary>
public class MyDrivetrain : MonoBehaviour
{
	public float minRPM = 800;
	public float maxRPM = 6000;
	public float rpm;
	public float throttle;

	private CarEngine car;

	void Awake()
	{
		car = GetComponent<MyCarController>();
		rpm = minRPM;
	}

	void Update()
	{
		throttle = Global.Throttle ? 1 : 0;
		rpm = minRPM + (maxRPM - minRPM) * Mathf.Clamp01(rigidbody.velocity.magnitude / car.topSpeed);
	}
}
