/*
 * Creates silent child audio sources for engine, skid and roar when the car wakes, then each frame
 * sets engine pitch and volume from drivetrain RPM and throttle and skid volume from wheel slip. A
 * one-shot roar plays while Global.Throttle is set, at most once per roaringDelta seconds. The
 * engine and skid sources are started by MySoundPlayer, which reads them from this component.
 */
using UnityEngine;

[RequireComponent (typeof(MyCarController))]
[RequireComponent (typeof(MyDrivetrain))]
public class MySoundController : MonoBehaviour
{
	public AudioClip engine;
	public AudioClip skid;
	public AudioClip roar;
	
	public AudioClip engineInside;
	public AudioClip engineOutside;
	
	public AudioSource engineSource;
	public AudioSource skidSource;
	public AudioSource roarSource;

	private MyCarController car;
	private MyDrivetrain drivetrain;
	
	private float lastRoarTime;
	
	public float roaringDelta = 3f;
	
	/// <summary>
	/// Each source starts looping, silent and not playing, so nothing sounds until it is started
	/// and Update raises its volume.
	/// </summary>
	AudioSource CreateAudioSource(AudioClip clip)
	{
		var go = new GameObject("audio");
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.AddComponent(typeof(AudioSource));
		go.audio.clip = clip;
		go.audio.loop = true;
		go.audio.volume = 0;
		go.audio.minDistance = 5f;
		go.audio.playOnAwake = false;
		return go.audio;
	}

	void Awake()
	{
		engineSource = CreateAudioSource(engine);
			
		skidSource = CreateAudioSource(skid);

		roarSource = CreateAudioSource(roar);
		roarSource.volume = 1f;
		roarSource.loop = false;

		car = GetComponent(typeof(MyCarController)) as MyCarController;
		drivetrain = GetComponent(typeof(MyDrivetrain)) as MyDrivetrain;
		// Starting one interval in the past lets the first roar play as soon as the throttle is
		// pressed.
		lastRoarTime = -roaringDelta;
	}

	void Update()
	{
		// Pitch goes from 0.5 at idle to 1.8 at max RPM, for example 1.15 at half RPM.
		engineSource.pitch = 0.5f + 1.3f * drivetrain.rpm / drivetrain.maxRPM;
		engineSource.volume = 0.4f + 0.6f * drivetrain.throttle;
        engineSource.volume *= 2.0f;

		// Silent while slip is below 2.5 and full volume from 7.5, rising linearly between them;
		// for example slip 5 gives 0.5.
		skidSource.volume = Mathf.Clamp01(Mathf.Abs(car.slipVelo) * 0.2f - 0.5f);
		
		if(Global.Throttle && Time.time > lastRoarTime + roaringDelta)
		{
			roarSource.Play();
			lastRoarTime = Time.time;
		}
	}
}
