// A plain stand-in for the Unity engine: no rendering, no sound, a flat physics world.
// Sound sources that only keep their settings, and an immediate-mode GUI that records what it draws.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		float sourceVolume = 1;
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		/// <summary>Set by Play; no clip ever ends, so only the host clears it.</summary>
		public bool isPlaying;
		public float pitch = 1, minDistance = 1;
		public float volume { get { return sourceVolume; } set { sourceVolume = Mathf.Clamp01(value); } }
		public void Play() { isPlaying = true; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class GUIStyle
	{
		public int fontSize;
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public enum ScaleMode { StretchToFill }

	public static class GUI
	{
		public record Control(string kind, string name, Rect rect, bool dimmed);

		public static GUISkin skin;
		public static Color contentColor = Color.white;
		/// <summary>Each control that the last frame drew, for the host's screen print.</summary>
		public static List<Control> drawn = new List<Control>();

		static bool Draw(string kind, Rect rect, string name)
		{
			drawn.Add(new Control(kind, name, rect, contentColor.a < 1));
			return rect.Contains(Input.mouseX, Input.mouseY);
		}

		/// <summary>True in the frame of a click inside it.</summary>
		public static bool Button(Rect position, Texture image) { return Draw("button", position, image.name) && Input.mouseDown; }
		/// <summary>True while the mouse is held inside it.</summary>
		public static bool RepeatButton(Rect position, Texture image) { return Draw("button", position, image.name) && (Input.mouseDown || Input.mouseHeld); }
		public static void Label(Rect position, string text) { Draw("label", position, text); }
		public static void Label(Rect position, Texture image) { Draw("label", position, image.name); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Draw("texture", position, image.name); }
	}
}
