/*
 * Holds a bus's Name and Cost, which Levels sets to 0, 50 or 200.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
	public string Name;
	public int Cost;
}
