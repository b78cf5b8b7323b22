// The start program: the host's part of the engine stand-in. It builds a level (0, the bus game, or
// the one given as its argument) and runs the frames from commands read on standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null && Execute(line, Console.Out)) { }
	}

	public static void Start(int level)
	{
		Application.levelBuilder = Levels.Build;
		Application.Launch(level);
		// The first frame draws the level's first screen.
		Application.Frame();
	}

	/// <summary>Runs one console command; false on quit.</summary>
	public static bool Execute(string line, TextWriter output)
	{
		var words = line.Trim().Split(' ', 2);
		var arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "run":
				for (int i = int.Parse(arg); i > 0 && !Application.hasQuit; i--) Application.Frame();
				break;
			case "click":
				if (Point(arg, output))
				{
					Input.mouseDown = true;
					Application.Frame();
					// A click that loads a level shows that level's first frame.
					if (Application.isLoadingLevel) Application.Frame();
				}
				break;
			case "hold":
				Input.mouseHeld = Point(arg, output);
				break;
			case "release":
				Input.mouseHeld = false;
				break;
			case "axis":
				var axis = arg.Split(' ');
				Input.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
				break;
			case "key":
				Input.keysDown.Add(arg);
				Application.Frame();
				break;
			case "screen":
				foreach (var c in GUI.drawn) output.WriteLine("{0} {1} {2}{3}", c.kind, c.name, c.rect, c.dimmed ? " dimmed" : "");
				break;
			case "inspect":
				Inspect(arg, output);
				break;
			case "quit":
				return false;
			case "":
				break;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	/// <summary>Puts the mouse on the middle of the control of that name that the last frame drew.</summary>
	static bool Point(string name, TextWriter output)
	{
		var control = GUI.drawn.LastOrDefault(c => c.name == name);
		if (control == null)
		{
			output.WriteLine("nothing named " + name + " on the screen");
			return false;
		}
		Input.mouseX = control.rect.x + control.rect.width / 2;
		Input.mouseY = control.rect.y + control.rect.height / 2;
		return true;
	}

	static void Inspect(string name, TextWriter output)
	{
		foreach (var go in FindAll(name))
		{
			var t = go.transform;
			output.WriteLine("{0}: active {1}, position {2}, rotation {3}, velocity {4}", name, go.activeInHierarchy, t.position,
				t.rotation.eulerAngles, go.rigidbody == null ? "none" : go.rigidbody.velocity.ToString());
			foreach (var c in go.GetComponentsInChildren<Component>().Where(c => c.gameObject == go && !(c is Transform)))
			{
				var type = c.GetType();
				var fields = type.GetFields().Select(f => f.Name + " = " + Plain(f.GetValue(c)))
					.Concat(type.GetProperties().Where(p => p.DeclaringType.IsSubclassOf(typeof(Component)) && p.GetIndexParameters().Length == 0)
					.Select(p => p.Name + " = " + Plain(p.GetValue(c))));
				output.WriteLine("  {0}: {1}", type.Name, string.Join(", ", fields));
			}
		}
	}

	public static GameObject[] FindAll(string name)
	{
		return GameObject.all.Where(g => g.name == name).ToArray();
	}

	static string Plain(object value)
	{
		if (value == null) return "null";
		if (value is UnityEngine.Object o) return o.name;
		if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Plain(k) + ": " + Plain(d[k]))) + "}";
		if (value is IEnumerable e && !(value is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Plain)) + "]";
		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
