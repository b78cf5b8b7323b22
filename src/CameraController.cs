using UnityEngine;

public class CameraController : MonoBehaviour
{
	// The buses, in the order of MyGui.vehicles, so Global.BusIndex indexes both.
	public GameObject[] cars;
}
