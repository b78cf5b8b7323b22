/*
 * Passes each finish-line crossing to the game controller as a bot or player lap.
 */
using UnityEngine;

public class Finish : MonoBehaviour {
	public GameController gc;
	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Bot")
		{
			gc.NextBotLap(col.transform);	
		}
		else if (col.tag == "Player")
		{
			 gc.NextPlayerLap();	
		}
		
	}
}
