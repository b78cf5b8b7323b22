using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, as Unity does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a level as the start program does, as a new process would, and drives it with the
/// program's own console commands.
/// </summary>
static class Game
{
	public static void Start(int level, bool firstLaunch = true)
	{
		if (firstLaunch) File.Delete("PlayerPrefs.txt");
		MyGui.status = Status.Start;
		Global.BusIndex = 0;
		Global.CurPassengerIndex = 0;
		Global.Throttle = Global.Brake = false;
		MusicPlayer.Enabled = SoundPlayer.Enabled = true;
		Program.Start(level);
	}

	public static string Do(params string[] commands)
	{
		var output = new StringWriter();
		foreach (var command in commands) Program.Execute(command, output);
		return output.ToString();
	}

	/// <summary>The first line of the screen print that starts with the given text.</summary>
	public static string Line(string start)
	{
		return Do("screen").Split('\n').FirstOrDefault(l => l.StartsWith(start));
	}

	public static GameObject Find(string name) { return Program.FindAll(name).Single(); }
	public static T Get<T>(string name) where T : Component { return Find(name).GetComponent<T>(); }

	/// <summary>Runs frames one by one until the condition holds, at most the given number.</summary>
	public static void RunUntil(Func<bool> condition, int frames)
	{
		for (int i = 0; i < frames && !condition(); i++) Do("run 1");
		Assert.True(condition());
	}

	/// <summary>A field that the scripts keep to themselves, read or written as the test needs.</summary>
	public static FieldInfo Field(object target, string name)
	{
		for (var t = target.GetType(); ; t = t.BaseType)
		{
			var field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null) return field;
		}
	}

	public static float Facing(Transform from, Vector3 target)
	{
		return Vector3.Dot(from.forward, (target - from.position).normalized);
	}
}
