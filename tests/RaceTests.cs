/*
 * Drives the race level, level 1, and checks the kart's controls, checkpoints and laps, the bots'
 * road graph and driving, the upright reset, gears and engine power. Private fields such as boost,
 * currentGear and currentEnginePower are read or set through Game.Field, which climbs the base
 * types until it finds the name. Triggers fire only from Physics.Step, which sends OnTriggerEnter,
 * Stay or Exit by comparing this frame's overlapping box pairs with the last frame's, so a kart
 * must sit in a trigger for one frame and then leave it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// The tests expect the bot's boost to be 1 while it drives and -1 while it brakes in a stop
	/// zone.
	/// </summary>
	static float Boost(CarEngine car) { return (float)Game.Field(car, "boost").GetValue(car); }

	/// <summary>Sets the kart down at a point for one frame, then back at the circle's middle, out of every trigger.</summary>
	static void PassThrough(Transform kart, Vector3 point)
	{
		// One frame overlapping the checkpoint gives OnTriggerEnter, and the next frame away from
		// it gives OnTriggerExit.
		kart.position = point;
		Game.Do("run 1");
		kart.position = Vector3.zero;
		Game.Do("run 1");
	}

	[Fact]
	public void KartStartsItsSoundDrivesBothWaysAndSteersItsWheel()
	{
		Game.Start(1);
		var sound = Game.Find("SoundPlayer").audio;
		Assert.True(sound.isPlaying && sound.clip.name == "start kart");
		// 150 frames are 3 s of full throttle.
		Game.Do("axis Vertical 1", "run 150");
		var kart = Game.Find("Kart");
		Assert.True(kart.transform.position.z > -10 && kart.rigidbody.velocity.z > 5);

		Game.Do("axis Horizontal 1", "run 50");
		// Full right steering turns the steering wheel 60 degrees and the front steer column 30,
		// half as far.
		Assert.Equal(60, Game.Find("SteeringWheel").transform.localEulerAngles.z, 2);
		Assert.Equal(30, kart.transform.FindChild("FrontLeft Steer Column").localEulerAngles.y, 2);
		Assert.InRange(kart.transform.rotation.eulerAngles.y, 10, 180);

		Game.Start(1);
		Game.Do("axis Vertical -1", "run 150");
		kart = Game.Find("Kart");
		Assert.True(kart.transform.position.z < -20 && kart.rigidbody.velocity.z < -1);
	}

	[Fact]
	public void ArrowTurnsToTheNextCheckpointWhichAdvancesInOrderAndWraps()
	{
		Game.Start(1);
		var kart = Game.Get<CarPlayer>("Kart");
		var arrow = kart.arrow.transform;
		Assert.True(GameController.CheckPoints[0] == kart.arrow.target);
		var facing = Game.Facing(arrow, kart.arrow.target);
		Game.Do("run 10");
		Assert.True(Game.Facing(arrow, kart.arrow.target) > facing);

		Game.Do("axis Vertical 1", "run 150", "axis Vertical 0");
		Assert.Equal(1, kart.ccp);
		Assert.True(GameController.CheckPoints[1] == kart.arrow.target);

		// Jumping ahead to checkpoint 2 is ignored, because only the arrow's target, the next
		// checkpoint in order, advances ccp.
		PassThrough(kart.transform, GameController.CheckPoints[2]);
		Assert.Equal(1, kart.ccp);
		// After checkpoint 3 the count wraps back to 0.
		foreach (var expected in new[] { 2, 3, 0 })
		{
			PassThrough(kart.transform, kart.arrow.target);
			Assert.Equal(expected, kart.ccp);
		}
		Assert.True(GameController.CheckPoints[0] == kart.arrow.target);
	}

	[Fact]
	public void FinishLineCountsTheKartsAndEachBotsLapsApart()
	{
		Game.Start(1);
		// 300 frames, 6 s, carry the kart and each bot over the finish once, and the bots' laps
		// are kept apart by their transforms.
		Game.Do("axis Vertical 1", "run 300");
		var gc = Game.Get<GameController>("GameController");
		Assert.Equal(1, gc.PlayerLaps);
		Assert.Equal(new[] { 1, 1 }, new[] { "Bot1", "Bot2" }.Select(b => gc.BotLaps[Game.Find(b).transform]));
	}

	[Fact]
	public void RoadGraphLinksTheFourNearestVisiblePoints()
	{
		Game.Start(1);
		string[] Links(string hub) { return Game.Get<WaysHub>(hub).Directions.Select(d => d.name).ToArray(); }
		// The arrays are compared in order, so the order of the links matters as well.
		Assert.Equal(new[] { "NavPoint1", "NavPoint7", "NavPoint2", "NavPoint6" }, Links("NavPoint0"));
		// NavPoint3 is as near to NavPoint1 as NavPoint7 is, but the wall stands between them.
		Assert.Equal(new[] { "NavPoint0", "NavPoint2", "NavPoint7", "NavPoint4" }, Links("NavPoint1"));
	}

	[Fact]
	public void BotDrivesToTheNearestPointThenOnToAPointAhead()
	{
		Game.Start(1);
		var bot = Game.Get<CarAI>("Bot1");
		Assert.Equal("NavPoint0", bot.curNP.name);
		Assert.Equal(1, Boost(bot));
		// Bot1 gets up to 500 frames, 10 s, to leave NavPoint0, and its new point must be one of
		// NavPoint0's links.
		Game.RunUntil(() => bot.prevNP.name == "NavPoint0", 500);
		Assert.Contains(bot.curNP.name, new[] { "NavPoint1", "NavPoint2" });
		Assert.Contains(bot.curNP.transform, Game.Get<WaysHub>("NavPoint0").Directions);
	}

	[Fact]
	public void BotBrakesInAStopZoneOnlyWhenFastAndDrivesOnBelowFive()
	{
		Game.Start(1);
		var bot = Game.Get<CarAI>("Bot2");
		var body = bot.rigidbody;
		// The same spot is tried at 8 and at 15 m/s: only the faster run brakes, and the braking
		// lasts until the forward speed is below 5.
		bot.transform.position = new Vector3(45, 0, -68);
		body.velocity = new Vector3(0, 0, 8);
		Game.Do("run 50");
		Assert.Equal(1, Boost(bot));

		bot.transform.position = new Vector3(45, 0, -68);
		// Facing along +z makes all of the 15 m/s set on z count as forward speed.
		bot.transform.rotation = Quaternion.identity;
		body.velocity = new Vector3(0, 0, 15);
		Game.Do("run 50");
		Assert.Equal(-1, Boost(bot));
		Game.RunUntil(() => Boost(bot) == 1, 300);
		Assert.True(bot.transform.InverseTransformDirection(body.velocity).z < 5);
	}

	[Fact]
	public void BotHeldStillIsPutBackAtItsPreviousPointFacingTheCurrentOne()
	{
		Game.Start(1);
		var bot = Game.Get<CarAI>("Bot1");
		Game.RunUntil(() => bot.prevNP.name == "NavPoint0", 500);
		void Hold() { bot.rigidbody.isKinematic = true; bot.rigidbody.velocity = Vector3.zero; }
		// Two slow spells of 2 s with a drive between them are not one of 4 s.
		Hold();
		// Each hold lasts 100 frames, 2 s, and Physics.Step leaves kinematic bodies where they
		// are, so the bot does not move.
		Game.Do("run 100");
		bot.rigidbody.isKinematic = false;
		bot.rigidbody.velocity = bot.transform.forward * 5;
		Game.Do("run 10");
		Hold();
		var held = bot.transform.position;
		Game.Do("run 100");
		// The bot is still in place after the second 2 s hold; after 60 more frames, 3.2 s of
		// holding, it has been put back.
		Assert.True(held == bot.transform.position);
		Game.Do("run 60");
		Assert.True(bot.transform.position == bot.prevNP.transform.position);
		Assert.True(Game.Facing(bot.transform, bot.curNP.transform.position) > 0.999f);
	}

	[Fact]
	public void CarLyingOnItsSideIsSetUprightAfterResetTime()
	{
		Game.Start(1);
		var kart = Game.Find("Kart").transform;
		// Euler(0, 30, 90) lays the kart on its side with a 30 degree heading.
		kart.rotation = Quaternion.Euler(0, 30, 90);
		// 240 frames, 4.8 s, are too soon; 20 more, 5.2 s in all, set it upright with the 30
		// degree heading kept, at height 0.5 and with no velocity.
		Game.Do("run 240");
		Assert.Equal(90, kart.rotation.eulerAngles.z, 2);
		Game.Do("run 20");
		var euler = kart.rotation.eulerAngles;
		Assert.True(euler.x < 0.01f && euler.z < 0.01f);
		Assert.Equal(30, euler.y, 2);
		Assert.Equal(0.5f, kart.position.y, 2);
		Assert.True(kart.GetComponent<Rigidbody>().velocity == Vector3.zero);
	}

	[Fact]
	public void GearFollowsForwardSpeedAndReverseNeedsBackwardThrottle()
	{
		Game.Start(1);
		var kart = Game.Get<CarPlayer>("Kart");
		int Gear(string vertical, float speed)
		{
			// Each probe sets a speed along z and reads the gear after one frame: 5 m/s gives gear
			// 1, 20 gives 3 and 60 gives 5, while backing at 3 m/s gives reverse, gear 0, only
			// with the stick pulled back.
			kart.rigidbody.velocity = new Vector3(0, 0, speed);
			Game.Do("axis Vertical " + vertical, "run 1");
			return (int)Game.Field(kart, "currentGear").GetValue(kart);
		}
		Assert.Equal(1, Gear("0", 5));
		Assert.Equal(3, Gear("0", 20));
		Assert.Equal(5, Gear("0", 60));
		Assert.Equal(1, Gear("0", -3));
		Assert.Equal(0, Gear("-1", -3));
	}

	[Fact]
	public void EnginePowerIsCappedByGearAndCutBySuddenStop()
	{
		Game.Start(1);
		var kart = Game.Get<CarPlayer>("Kart");
		var power = Game.Field(kart, "currentEnginePower");
		Assert.InRange((float)Game.Field(kart, "EngineForceMax").GetValue(kart), 1500, 1700);
		Game.Do("axis Vertical 1", "run 200");
		var gear = (int)Game.Field(kart, "currentGear").GetValue(kart);
		// Power must be above 1 and at most 1600 times the gear over 5, so gear 3 allows at most
		// 960.
		Assert.InRange((float)power.GetValue(kart), 1, 1600f * gear / 5);

		// Losing two thirds of the speed within one frame cuts the power to 0.
		kart.rigidbody.velocity /= 3;
		Game.Do("run 1");
		Assert.Equal(0f, (float)power.GetValue(kart));

		// The handbrake held at rest gives no NaN from the sideways drag.
		Game.Start(1);
		kart = Game.Get<CarPlayer>("Kart");
		// handbrake is private, so it is set through reflection; with the kart at rest, the test
		// checks only that its velocity stays a number.
		Game.Field(kart, "handbrake").SetValue(kart, true);
		kart.rigidbody.velocity = Vector3.zero;
		Game.Do("run 5");
		Assert.False(float.IsNaN(kart.rigidbody.velocity.magnitude));
	}
}
