using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the race's checkpoints, its children in order, and counts the laps.
/// </summary>
public class GameController : MonoBehaviour
{
	public static Vector3[] CheckPoints;
	public int PlayerLaps;
	public Dictionary<Transform, int> BotLaps = new Dictionary<Transform, int>();

	void Awake()
	{
		CheckPoints = GetComponentsInChildren<Transform>().Skip(1).Select(t => t.position).ToArray();
	}

	public void NextPlayerLap()
	{
		PlayerLaps++;
	}

	public void NextBotLap(Transform bot)
	{
		BotLaps.TryGetValue(bot, out var laps);
		BotLaps[bot] = laps + 1;
	}
}
