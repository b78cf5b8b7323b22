// A plain stand-in for the Unity engine: no rendering, no sound, a flat physics world.
// The frame loop, level loading, time, input, randomness and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { English, Russian }

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public static class Application
	{
		/// <summary>Set by the host: builds the level of that index in code, as loading its scene would.</summary>
		public static Action<int> levelBuilder;
		public static bool hasQuit;
		internal static bool building;
		static int pendingLevel = -1;

		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
		}

		public static void Quit() { hasQuit = true; }

		/// <summary>At the start of the next frame every object goes and that level is built anew.</summary>
		public static void LoadLevel(int index) { pendingLevel = index; }
		public static bool isLoadingLevel { get { return pendingLevel >= 0; } }

		/// <summary>The host's start: fresh time, input and saved preferences, then the level.</summary>
		public static void Launch(int level)
		{
			Time.time = 0;
			Time.timeScale = 1;
			hasQuit = false;
			Input.Reset();
			PlayerPrefs.Load();
			Load(level);
		}

		static void Load(int level)
		{
			pendingLevel = -1;
			GameObject.all.Clear();
			Physics.Clear();
			building = true;
			try { levelBuilder(level); }
			finally { building = false; }
			foreach (var go in GameObject.all.ToList()) go.Wake();
		}

		/// <summary>One fixed step of 0.02 s times Time.timeScale.</summary>
		public static void Frame()
		{
			if (isLoadingLevel) Load(pendingLevel);
			Time.deltaTime = 0.02f * Time.timeScale;
			foreach (var c in Scripts().Where(c => !c.started))
			{
				c.started = true;
				c.Send("Start");
			}
			if (Time.timeScale > 0)
			{
				Run("FixedUpdate");
				Physics.Step();
			}
			Run("Update");
			GUI.drawn.Clear();
			if (Input.mouseDown)
			{
				// As in Unity, a click gets its own OnGUI pass, then the repaint draws what follows it.
				Run("OnGUI");
				Input.mouseDown = false;
				GUI.drawn.Clear();
			}
			Run("OnGUI");
			Input.keysDown.Clear();
			Time.time += Time.deltaTime;
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			return GameObject.Every<MonoBehaviour>().Where(c => c.enabled && c.gameObject.activeInHierarchy);
		}

		static void Run(string message)
		{
			foreach (var c in Scripts().Where(c => c.started)) c.Send(message);
		}
	}

	public static class Input
	{
		/// <summary>Set by the host: axis values, the keys pressed this frame, and the mouse in screen points.</summary>
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static float mouseX = -1, mouseY = -1;
		public static bool mouseDown, mouseHeld;

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }

		internal static void Reset()
		{
			axes.Clear();
			keysDown.Clear();
			mouseDown = mouseHeld = false;
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int seed { set { random = new System.Random(value); } }
		public static float value { get { return (float)random.NextDouble(); } }
	}

	/// <summary>Kept in a plain file in the working folder.</summary>
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, int> values = new Dictionary<string, int>();

		internal static void Load()
		{
			values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key) { return values.TryGetValue(key, out var v) ? v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
	}
}
