/*
 * Picks a car's next navigation point from the directions linked to this hub, preferring those
 * that lie ahead of the car.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WaysHub : MonoBehaviour {

	public List<Transform> Directions;

	// Use this for initialization
	void Start ()
	{
		// Reseeds Unity's global random generator every time a hub starts.
		UnityEngine.Random.seed = DateTime.UtcNow.Millisecond;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other)
	{
	}

	public Transform GetRandomDir(Vector3 carForward)
	{
		// Keeps directions whose offset from the hub, projected onto the car's forward axis,
		// points forward, meaning they are ahead. If none qualify, any linked direction can be
		// chosen.
		var availableDirections = Directions.Where(d => Vector3.Project(d.position - transform.position, carForward).normalized == carForward.normalized).ToList();
		if (availableDirections.Count == 0)
		{
			availableDirections = Directions;
		}

		var value = UnityEngine.Random.value * availableDirections.Count;
		var index = (Int32)value;
		// Random.value can return exactly 1, which would give an index equal to Count, so that
		// case moves back to the last entry.
		if (index == availableDirections.Count)
		{
			index--;
		}
		return availableDirections[index];
	}
}
