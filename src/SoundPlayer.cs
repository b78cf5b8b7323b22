using UnityEngine;
using System.Linq;

/// <summary>
/// Plays the clips of its list by name on the AudioSource beside it, unless Enabled is false.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public static bool Enabled = true;
	public AudioClip[] clips;

	private static SoundPlayer instance;

	void Awake()
	{
		instance = this;
	}

	public static void PlaySound(string name, bool loop)
	{
		if (!Enabled)
		{
			return;
		}
		var source = instance.audio;
		source.clip = instance.clips.First(c => c.name == name);
		source.loop = loop;
		source.Play();
	}
}
