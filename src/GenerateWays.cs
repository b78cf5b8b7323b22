/*
 * Builds the navigation graph in Awake. Every child point links to up to four of its nearest other
 * points that have a clear line of sight to it through VisibleObjectsLayers. The links go into
 * each point's WaysHub, and all points are published through the static array that CarAI reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GenerateWays : MonoBehaviour {
	public static GameObject[] MyNavPoints;
	public LayerMask VisibleObjectsLayers;

	void Awake ()
	{
		var pointsList = transform.GetComponentsInChildren<Transform>().ToList();
		// GetComponentsInChildren also returns this object's own transform, so it is removed
		// before the links are built.
		pointsList.Remove(transform);
		
		foreach (var np in pointsList) {
			var directions = pointsList.OrderBy(n => Vector3.Distance(np.position, n.position))
				.Where(n => !Equals(np.position, n.position))
				.Where(n => !Physics.Linecast(np.position, n.position, VisibleObjectsLayers))
				.Take(4);
			var wh = np.GetComponent<WaysHub>();
			if (wh != null)
			{
				// The query is lazy, so it runs only here, and only for points that have a
				// WaysHub.
				wh.Directions = directions.ToList();
			}
		}
		MyNavPoints = pointsList.Select(p => p.gameObject).ToArray();
	}

	void Update ()
	{
	}

	List<Vector3> GetPositions(Transform parent)
	{
		var trans = parent.GetComponentsInChildren<Transform>();
		var positions = new List<Vector3>();
		// Starts at 1 to skip the parent's own transform.
		for (int i = 1; i < trans.Length; i++)
		{
			positions.Add(trans[i].position);
		}
		return positions;
	}
}
