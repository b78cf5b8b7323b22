/*
 * Drives the bus level, level 0, through Game's console commands and checks the menus, the shop,
 * driving, sounds, passengers, the countdown and the pay. Each test begins with Game.Start, which
 * deletes the saved preferences unless firstLaunch is false, so a purchase or payout carries over
 * only into a Start that passes false. Frames are fixed at 0.02 s, so "run 50" is one second of
 * game time, and screen lines are matched by their opening text through Game.Line.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class BusGameTests
{
	/// <summary>
	/// Play followed by Next starts a run with the bus on offer, which is Bus1 unless another has
	/// been bought.
	/// </summary>
	static readonly string[] StartRun = { "click Play", "click Next" };

	static void DriveToPassenger()
	{
		// Holds the throttle for at most 2000 frames, 40 s, and RunUntil's assert fails if no
		// passenger is counted by then; the throttle is released so later commands start with it
		// up.
		Game.Do("hold Throttle");
		Game.RunUntil(() => Global.PassengersCounter == 1, 2000);
		Game.Do("release");
	}

	[Fact]
	public void StartMenuOpensVehicleChoiceAndOptionsAndCloses()
	{
		Game.Start(0);
		Assert.NotNull(Game.Line("texture Banner"));
		Game.Do("click Play");
		Assert.Equal(Status.VehicleChoice, MyGui.status);
		Game.Do("click Back", "click Options");
		Assert.Equal(Status.Options, MyGui.status);
		Game.Do("click Back");
		Assert.NotNull(Game.Line("button Options"));
		// Close can only be seen through Application.hasQuit, because Quit just sets that flag.
		Game.Do("click Close");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void SoundTogglesMuteEverySourceAlsoBeforeARunAndOnThePauseMenu()
	{
		Game.Start(0);
		// Both toggles are set before any run exists; run 1 plays a frame so OnGUI draws the
		// buttons with their new labels.
		Game.Do("click Options", "click MusicOn", "click SoundOn", "run 1");
		Assert.NotNull(Game.Line("button MusicOff"));
		Assert.NotNull(Game.Line("button SoundOff"));
		var gui = Game.Find("GUI");
		Assert.All(gui.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.mute));

		Game.Do("click Back");
		// The bus comes into play after the toggles, so its engine and skid sources must already
		// be muted.
		Game.Do(StartRun);
		var bus = Game.Get<MySoundController>("Bus1");
		Assert.True(bus.engineSource.mute && bus.skidSource.mute);

		Game.Do("click Pause", "click SoundOff", "click MusicOff", "run 1");
		Assert.NotNull(Game.Line("button SoundOn"));
		Assert.All(gui.GetComponentsInChildren<AudioSource>().Concat(new[] { bus.engineSource, bus.skidSource }), s => Assert.False(s.mute));
	}

	[Fact]
	public void ShopSellsOnlyTheNextAffordableBusAndKeepsThePurchase()
	{
		Game.Start(0);
		Game.Do("click Play");
		// Starting cash is 90, enough for the 50 bus but not for the 200 Coach.
		Assert.NotNull(Game.Line("label $ 90"));
		Assert.NotNull(Game.Line("label Minibus"));
		Assert.NotNull(Game.Line("button Next"));

		Game.Do("key right", "key right");
		Assert.NotNull(Game.Line("label Coach"));
		Assert.NotNull(Game.Line("label $ 200"));
		Assert.EndsWith("dimmed", Game.Line("button Buy"));
		// Pressing the dimmed Buy must change nothing, so CarLevel stays 0.
		Game.Do("click Buy");
		Assert.Equal(0, Global.CarLevel);

		Game.Do("key left");
		Assert.NotNull(Game.Line("label $ 50"));
		Game.Do("click Buy");
		Assert.True(Game.Get<MySoundPlayer>("GUI").buy.isPlaying);

		// A launch that keeps preferences keeps the purchase: 90 less the 50 paid leaves the 40
		// shown, and Next with the City bus makes Bus2 a free body and switches Bus1 off.
		Game.Start(0, firstLaunch: false);
		Game.Do("click Play", "key right", "key right");
		Assert.NotNull(Game.Line("label $ 40"));
		Assert.EndsWith("dimmed", Game.Line("button Buy"));
		Game.Do("key left");
		Assert.NotNull(Game.Line("label City bus"));
		Game.Do("click Next");
		Assert.Equal(Status.Playing, MyGui.status);
		Assert.False(Game.Find("Bus2").rigidbody.isKinematic);
		Assert.False(Game.Find("Bus1").activeSelf);
	}

	[Fact]
	public void ThrottleBrakeAndSteeringDriveTheChosenBusUnderTheHud()
	{
		Game.Start(0);
		Game.Do(StartRun);
		Game.Do("hold Throttle", "run 100");
		var bus = Game.Find("Bus1");
		var body = bus.rigidbody;
		Assert.True(bus.transform.position.z > 5 && body.velocity.z > 3);
		// The speed label is the speed in m/s times 3.6 with no decimals, so 5 m/s reads 18 km/h.
		Assert.NotNull(Game.Line("label " + (body.velocity.magnitude * 3.6f).ToString("0") + " km/h"));
		Assert.NotNull(Game.Line(string.Format("label {0:00}:{1:00}", (int)Global.TotalTime / 60, (int)Global.TotalTime % 60)));
		// The clock counts down from 150 s, and 100 frames of throttle take 2 s of it.
		Assert.InRange(Global.TotalTime, 147, 148);
		Assert.NotNull(Game.Line("label 0 ("));

		var camera = Game.Find("Main Camera").transform;
		Assert.True(camera.position.z < bus.transform.position.z && camera.position.y > 1);
		Assert.True(Game.Find("Inner Camera").transform.position == bus.transform.FindChild("DriverSeat").position);
		Assert.False(Game.Find("Bus2").activeSelf || Game.Find("Bus3").activeSelf);

		Game.Do("axis Horizontal 1", "run 25", "axis Horizontal 0");
		// 25 frames of full right steering must turn the bus to a heading between 5 and 90
		// degrees.
		Assert.InRange(bus.transform.rotation.eulerAngles.y, 5, 90);

		float Forward() { return bus.transform.InverseTransformDirection(body.velocity).z; }
		var speed = Forward();
		// Forward measures speed along the bus's own axis, so braking is judged the same way
		// whichever way the bus has turned; braking for up to 1000 more frames must end with it
		// going backwards.
		Game.Do("hold Break", "run 10");
		Assert.True(Forward() < speed);
		Game.RunUntil(() => Forward() < 0, 1000);
	}

	[Fact]
	public void EngineSoundFollowsRpmThrottleAndSlipAndRoarsAtMostEveryRoaringDelta()
	{
		Game.Start(0);
		Game.Do(StartRun);
		var sound = Game.Get<MySoundController>("Bus1");
		Assert.True(sound.engineSource.isPlaying && sound.skidSource.isPlaying);
		Assert.Equal(0.8f, sound.engineSource.volume, 3);
		var idlePitch = sound.engineSource.pitch;

		Game.Do("hold Throttle", "run 2");
		Assert.Equal(1, sound.engineSource.volume);
		Assert.True(sound.roarSource.isPlaying);
		// The roar flag is cleared by hand; 140 frames, 2.8 s, must not start it again, but 20
		// more, 3.2 s in all, must.
		sound.roarSource.isPlaying = false;
		Game.Do("run 140");
		Assert.False(sound.roarSource.isPlaying);
		Game.Do("run 20");
		Assert.True(sound.roarSource.isPlaying);
		Assert.True(sound.engineSource.pitch > idlePitch);

		Game.Do("axis Horizontal 1", "run 50");
		var slip = Game.Get<MyCarController>("Bus1").slipVelo;
		Assert.True(sound.skidSource.volume > 0);
		// Skid volume is clamp01(|slip| * 0.2 - 0.5), so a slip of 5 gives 0.5 and any slip of 2.5
		// or less gives 0.
		Assert.Equal(Mathf.Clamp01(Mathf.Abs(slip) * 0.2f - 0.5f), sound.skidSource.volume, 4);
	}

	[Fact]
	public void DrivingOntoTheShownPassengerCountsItAndShowsAnother()
	{
		Game.Start(0);
		Game.Do(StartRun);
		var arrow = Game.Get<ArrowDirection>("Arrow");
		var first = arrow.target.gameObject;
		Assert.True(arrow.gameObject.activeSelf);
		Assert.Equal(new[] { first }, Game.Get<MyGui>("GUI").Passengers.Where(p => p.activeSelf));
		Game.Do("run 1");
		// A dot product above 0.999 lets the arrow point at most about 2.6 degrees away from the
		// passenger.
		Assert.True(Game.Facing(arrow.transform, first.transform.position) > 0.999f);

		DriveToPassenger();
		Assert.False(first.activeSelf);
		Assert.True(arrow.target.gameObject.activeSelf && arrow.target.gameObject != first);
		Game.Do("run 1");
		Assert.True(Game.Facing(arrow.transform, arrow.target.position) > 0.999f);
		Assert.NotNull(Game.Line("label 1 ("));

		// With only the first passenger near, a new run still shows it.
		Game.Start(0);
		var gui = Game.Get<MyGui>("GUI");
		// The passengers are moved before StartRun, so the choice made when the run starts already
		// sees the new positions.
		foreach (var p in gui.Passengers.Skip(1)) p.transform.position += Vector3.forward * 5000;
		Game.Do(StartRun);
		Assert.Equal(gui.Passengers[0].transform, Game.Get<ArrowDirection>("Arrow").target);
	}

	[Fact]
	public void TimeUpShowsTheWinAndPaysForThePassengers()
	{
		Game.Start(0);
		Game.Do(StartRun);
		DriveToPassenger();
		// 7500 frames are 150 s, the whole 02:30 clock, so the run ends in the win menu.
		Game.Do("run 7500");
		Assert.Equal(Status.MenuWin, MyGui.status);
		// The bus rolls on after the first pickup and may reach more passengers.
		var n = Global.PassengersCounter;
		Assert.Contains("label You win!\nPassengers: " + n + " (", Game.Do("screen"));
		// The n-th passenger adds 10 n to the starting 90, so n passengers add 10 n(n+1)/2: three
		// of them give 90 + 60 = 150.
		Assert.Equal(90 + 10 * n * (n + 1) / 2, Global.Cash);

		Game.Do("click Replay");
		Assert.Equal(Status.Playing, MyGui.status);
		Assert.NotNull(Game.Line("label 02:30"));
		Assert.Equal(0, Global.PassengersCounter);

		Game.Do("run 7600", "click Menu");
		Assert.Equal(Status.Start, MyGui.status);
		Assert.NotNull(Game.Line("button Play"));
		// The payout must still be there after a launch that keeps preferences.
		Game.Start(0, firstLaunch: false);
		Game.Do("click Play");
		Assert.NotNull(Game.Line("label $ " + Global.Cash));
		Assert.Equal(90 + 10 * n * (n + 1) / 2, Global.Cash);
	}

	[Fact]
	public void WinRewardGrowsWithEachPassenger()
	{
		Game.Start(0);
		Game.Do(StartRun);
		// With only a hundredth of a second left, the clock runs out within the two frames, so the
		// pay is for exactly three passengers.
		Global.PassengersCounter = 3;
		Global.TotalTime = 0.01f;
		Game.Do("run 2");
		Assert.Equal(90 + 10 + 20 + 30, Global.Cash);
	}

	[Fact]
	public void PauseStopsClockAndBusUntilResumeAndReplayOrMenuRebuildTheLevel()
	{
		Game.Start(0);
		Game.Do(StartRun);
		Game.Do("hold Throttle", "run 50", "click Pause");
		var bus = Game.Find("Bus1").transform;
		var time = Global.TotalTime;
		var position = bus.position;
		Game.Do("run 50");
		Assert.Equal(time, Global.TotalTime);
		// Equals compares the exact vectors, so any movement during the pause would fail here.
		Assert.True(position.Equals(bus.position));

		Game.Do("click Resume", "hold Throttle", "run 10");
		// The countdown runs again after Resume, so TotalTime drops below the value it had while
		// paused.
		Assert.True(Global.TotalTime < time && bus.position.z > position.z);

		Game.Do("click Pause", "click Replay");
		Assert.Equal(Status.Playing, MyGui.status);
		Assert.NotNull(Game.Line("label 02:30"));
		// Replay rebuilds the level, which puts Bus1 back at z = 0.
		Assert.Equal(0, Game.Find("Bus1").transform.position.z);

		Game.Do("click Pause", "click Menu");
		Assert.Equal(Status.Start, MyGui.status);
		Assert.NotNull(Game.Line("button Play"));
	}

	[Fact]
	public void RussianCultureDrawsTheRussianArtAndStrings()
	{
		var culture = CultureInfo.CurrentCulture;
		// Application.systemLanguage reads the current culture's two-letter name, so ru-RU selects
		// Russian: the buttons then carry the Ru suffix and the speed label reads км/ч.
		CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
		try
		{
			Game.Start(0);
			Game.Do("click PlayRu");
			Game.Do("click NextRu");
			Assert.NotNull(Game.Line("label 0 км/ч"));
		}
		finally
		{
			// This is restored in finally so that a failing assert does not leave ru-RU set for
			// the tests that follow.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
