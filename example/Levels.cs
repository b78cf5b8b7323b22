// The host's part: builds each level in code, as loading its scene would, with blank placeholder
// textures and clips that carry only a name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
	public const int WallLayer = 8;

	public static void Build(int level)
	{
		if (level == 0) BuildBusGame();
		else BuildRace();
	}

	static Texture2D Art(string name) { return new Texture2D { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static GameObject Thing(string name, Vector3 position, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0, size.y / 2, 0);
		box.isTrigger = trigger;
		return box;
	}

	static AudioSource Source(GameObject go, string clip)
	{
		var source = go.AddComponent<AudioSource>();
		source.clip = Clip(clip);
		return source;
	}

	/// <summary>A car's body, box and four wheels, each wheel with a renderer one unit high.</summary>
	static T Car<T>(GameObject car, string tag) where T : CarEngine
	{
		car.tag = tag;
		car.AddComponent<Rigidbody>();
		Box(car, new Vector3(2.5f, 3, 10), false);
		var engine = car.GetComponent<T>() ?? car.AddComponent<T>();
		engine.frontWheels = new[] { Wheel(car, "FrontLeft", -1, 1.5f), Wheel(car, "FrontRight", 1, 1.5f) };
		engine.rearWheels = new[] { Wheel(car, "RearLeft", -1, -1.5f), Wheel(car, "RearRight", 1, -1.5f) };
		return engine;
	}

	static Transform Wheel(GameObject car, string name, float x, float z)
	{
		var wheel = Thing(name, car.transform.TransformPoint(new Vector3(x, 0.5f, z)), car.transform);
		wheel.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(0.3f, 1, 1));
		return wheel.transform;
	}

	static void BuildBusGame()
	{
		var gui = Thing("GUI", Vector3.zero);
		var myGui = gui.AddComponent<MyGui>();
		gui.audio.clip = Clip("music");
		foreach (var field in typeof(MyGui).GetFields().Where(f => f.FieldType == typeof(Texture2D)))
		{
			var name = field.Name.Replace("Button", "").Replace("Texture", "").Replace("En", "");
			field.SetValue(myGui, Art(char.ToUpper(name[0]) + name.Substring(1)));
		}
		myGui.guiSkin = new GUISkin();
		myGui.youWinEn = "You win!|Passengers: {0}";
		myGui.youWinRu = "Победа!|Пассажиров: {0}";
		myGui.veloFormatEn = "{0:0} km/h";
		myGui.veloFormatRu = "{0:0} км/ч";
		myGui.vehicles = new List<Vehicle>();
		myGui.Passengers = new List<GameObject>();

		var sounds = gui.AddComponent<MySoundPlayer>();
		sounds.buy = myGui.buySound = Source(gui, "buy");
		sounds.crash = Source(gui, "crash");
		sounds.doors = Source(gui, "doors");

		Thing("Arrow", Vector3.up * 3, gui.transform).AddComponent<ArrowDirection>();

		var camera = Thing("Main Camera", Vector3.zero);
		myGui.chooseCameraScript = camera.AddComponent<ChooseCamera>();
		myGui.carCameraScript = camera.AddComponent<CarCamera>();
		myGui.carCameraScript.enabled = false;
		myGui.cameraControllerScript = camera.GetComponent<CameraController>();
		myGui.mainCamera = camera.transform;
		myGui.innerCamera = Thing("Inner Camera", Vector3.zero).transform;

		// Three buses in price order, parked one behind another on the road along z.
		var buses = new[] { ("Minibus", 0), ("City bus", 50), ("Coach", 200) };
		myGui.cameraControllerScript.cars = buses.Select((bus, i) =>
		{
			var sound = Thing("Bus" + (i + 1), new Vector3(0, 0, -15 * i)).AddComponent<MySoundController>();
			sound.engine = Clip("engine");
			sound.skid = Clip("skid");
			sound.roar = Clip("roar");
			var controller = Car<MyCarController>(sound.gameObject, "Player");
			controller.enabled = false;
			controller.rigidbody.isKinematic = true;
			var vehicle = controller.gameObject.AddComponent<Vehicle>();
			vehicle.Name = bus.Item1;
			vehicle.Cost = bus.Item2;
			Thing("DriverSeat", controller.transform.TransformPoint(new Vector3(-0.8f, 2, 3.5f)), controller.transform);
			return controller.gameObject;
		}).ToArray();

		// Passengers wait at the roadside ahead of the buses, hidden until chosen.
		for (int i = 1; i <= 4; i++)
		{
			var passenger = Thing("Passenger" + i, new Vector3(2, 0, 40 * i));
			Box(passenger, new Vector3(4, 2, 4), true);
			passenger.AddComponent<Passenger>().gui = myGui;
			passenger.SetActive(false);
			myGui.Passengers.Add(passenger);
		}
	}

	static void BuildRace()
	{
		// Eight nav points on a circle of radius 60, counter-clockwise from (60, 0, 0); the race
		// runs the same way, from a start just behind the finish line.
		var ways = Thing("Ways", Vector3.zero).AddComponent<GenerateWays>();
		ways.VisibleObjectsLayers = 1 << WallLayer;
		for (int i = 0; i < 8; i++)
		{
			var angle = i * 45 * Mathf.Deg2Rad;
			Thing("NavPoint" + i, new Vector3(60 * System.MathF.Cos(angle), 0, 60 * Mathf.Sin(angle)), ways.transform).AddComponent<WaysHub>();
		}
		// The wall inside the circle stands across the link from NavPoint1 to NavPoint3.
		var wall = Thing("Wall", new Vector3(0, 0, 42.4f));
		wall.layer = WallLayer;
		Box(wall, new Vector3(6, 4, 6), false);

		var gc = Thing("GameController", Vector3.zero).AddComponent<GameController>();
		var checkPoints = new[] { new Vector3(60, 0, 0), new Vector3(0, 0, 60), new Vector3(-60, 0, 0), new Vector3(0, 0, -60) };
		for (int i = 0; i < checkPoints.Length; i++)
		{
			var checkPoint = Thing("CheckPoint" + i, checkPoints[i], gc.transform);
			checkPoint.tag = "CheckPoint";
			Box(checkPoint, new Vector3(16, 4, 16), true);
		}
		var finish = Thing("Finish", new Vector3(60, 0, -10));
		Box(finish, new Vector3(30, 4, 2), true);
		finish.AddComponent<Finish>().gc = gc;

		// The Stop zone covers the way into the corner at NavPoint0 from the far side of the circle.
		var stop = Thing("Stop", new Vector3(45, 0, -35));
		stop.tag = "Stop";
		Box(stop, new Vector3(40, 4, 40), true);

		Thing("SoundPlayer", Vector3.zero).AddComponent<SoundPlayer>().clips = new[] { Clip("start kart") };

		var kart = Car<CarPlayer>(Thing("Kart", new Vector3(60, 0, -18)), "Player");
		kart.wheel = Thing("SteeringWheel", kart.transform.TransformPoint(new Vector3(0, 1, 0.5f)), kart.transform).transform;
		kart.arrow = Thing("Arrow", kart.transform.TransformPoint(new Vector3(0, 3, 0)), kart.transform).AddComponent<SmoothLookAt>();

		// The bots turn quicker and run slower than the kart, so that they make the turns at the nav points.
		foreach (var bot in new[] { Car<CarAI>(Thing("Bot1", new Vector3(52, 0, -18)), "Bot"), Car<CarAI>(Thing("Bot2", new Vector3(68, 0, -18)), "Bot") })
		{
			bot.mobility = 10;
			bot.topSpeed = 30;
		}
	}
}
