/*
 * Mutes or unmutes scene effect sources and the driven car's engine and skid sources as one group.
 * Awake gathers the buy, crash and door sources; InitEngineSound adds the car's sources once the
 * vehicle is set. A toggle made before that point is remembered and applied again when the engine
 * sources join.
 */
using UnityEngine;
using System.Collections.Generic;

public class MySoundPlayer : MonoBehaviour 
{

    public Transform vehicle;
    AudioSource engine;
    AudioSource skid;

    public AudioSource crash;
    public AudioSource doors;
    public AudioSource buy;

    List<AudioSource> sounds;

    bool soundsInited;
    bool delayedOnOff;
    bool delayedResult;

    void Awake() 
    {
        sounds = new List<AudioSource>();
        sounds.Add(buy);
        sounds.Add(crash);
        sounds.Add(doors);
        // The toggle is static and outlives a level load; the new sources take it here.
        SoundOnOff(SoundPlayer.Enabled);
    }

    /// <summary>
    /// vehicle must already be assigned and carry a MySoundController; MyGui.InitPlayingVars sets
    /// it right before calling this.
    /// </summary>
    public void InitEngineSound()
    {
        MySoundController msc = vehicle.GetComponent<MySoundController>();
        engine = msc.engineSource;
        skid = msc.skidSource;

        engine.Play();
        skid.Play();

        sounds.Add(engine);
        sounds.Add(skid);

        soundsInited = true;

        if (delayedOnOff)
        {
            SoundOnOff(delayedResult);
        }
	}

    public void SoundOnOff(bool on)
    {
        // Before the engine sources exist, the requested state is remembered, while the sources
        // already in the list are still updated below.
        if (!soundsInited)
        {
            delayedOnOff = true;
            delayedResult = on;
        }
        foreach (AudioSource audio in sounds)
        {
            audio.mute = !on;
        }
    }
}
