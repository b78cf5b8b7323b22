using UnityEngine;

/// <summary>
/// Loops the music of the AudioSource beside it, muted while Enabled is false.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
	public static bool Enabled = true;

	void Start()
	{
		audio.loop = true;
		audio.Play();
	}

	void Update()
	{
		audio.mute = !Enabled;
	}
}
