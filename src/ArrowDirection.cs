using UnityEngine;

/// <summary>
/// The arrow that points at the passenger to pick up.
/// </summary>
public class ArrowDirection : MonoBehaviour
{
	public Transform target;

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	void Update()
	{
		if (target != null)
		{
			transform.LookAt(target.position);
		}
	}
}
