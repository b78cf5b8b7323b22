using UnityEngine;

public class Passenger : MonoBehaviour {
	public MyGui gui;
	void OnTriggerEnter(Collider col)
	{
		// Only the shown passenger is active, so only it can be picked up by the bus.
		if (col.tag == "Player")
		{
			Global.PassengersCounter++;
			gameObject.SetActive(false);
			gui.ChooseNextPassenger();
		}
	}
}
