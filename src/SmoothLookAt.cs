using UnityEngine;

/// <summary>
/// Turns smoothly toward the target point each frame.
/// </summary>
public class SmoothLookAt : MonoBehaviour
{
	public Vector3 target;
	public float damping = 6;

	void Update()
	{
		var rotation = Quaternion.LookRotation(target - transform.position);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
	}
}
