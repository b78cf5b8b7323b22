/*
 * A rigidbody car model driven by two inputs, boost and steer, which subclasses set before calling
 * the base Update. Start builds the wheel colliders and graphics, the center of mass and the gear
 * table. Update refreshes gear, wheel visuals and flip recovery. FixedUpdate reads ground contact,
 * then adjusts friction and drag, updates engine power, applies drive force and turns the body.
 * currentEnginePower, currentGear and dragMultiplier carry over from frame to frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarEngine : MonoBehaviour
{
	public float topSpeed = 40;
	public float accel = 70;
	public float mobility = 0;

	public float VerticalSens = 0.75f;
	public float HorizontalSens = 0.05f;

	/// <summary>
	/// Drive input: positive drives forward, negative brakes or reverses, zero coasts with light
	/// braking.
	/// </summary>
	protected float boost = 0;
	/// <summary>
	/// Steering input, used as a multiple of maximumTurn degrees.
	/// </summary>
	protected float steer = 0;
	float wheelRadius;
	protected bool handbrake = false;

	public Transform centerOfMass;
	public Transform[] frontWheels;
	public Transform[] rearWheels;
	protected List<Wheel> wheels;
	WheelFrictionCurve wfc;
	public int friction = 10;
	float suspensionRange = 0.1f;
	float suspensionDamper = 50;
	float suspensionSpringFront = 18500;
	float suspensionSpringRear = 9000;

	float EngineForceMax;
	float engineForceRear;
	float[] engineForceValues;
	float[] gearSpeeds;

	public int numberOfGears = 5;
	protected int currentGear = 0;
	protected float currentEnginePower = 0;
	/// <summary>
	/// Per-axis multipliers on the quadratic drag in UpdateDrag. Only x changes at runtime, through
	/// CheckHandbrake.
	/// </summary>
	Vector3 dragMultiplier = new Vector3(3, 5, 1);
	float handbrakeXDragFactor = 0.5f;
	float initialDragMultiplierX = 3;

	float resetTimer = 0;
	float outResetTimer = 0;
	public float resetTime = 5f;

	bool canSteer = false;
	bool canDrive = false;
	protected Rigidbody rbody;
	protected Transform tform;
	bool gameIsFinish;

    /// <summary>
    /// World velocity from the previous FixedUpdate, used to spot sudden stops.
    /// </summary>
    Vector3 rbodyVelocity;
	protected Vector3 relativeVelocity;

	int wheelCount;
	protected int maximumTurn = 30;
	protected int minimumTurn = 10;
	float handbrakeDirection = 0;
	public float TopRearSpeed = 15;

	public virtual void Awake()
	{
		// Subclass Start code relies on these cached references.
		rbody = gameObject.rigidbody;
		tform = gameObject.transform;
	}


	// Use this for initialization
	public virtual void Start()
	{
		wheels = new List<Wheel>();
		// Front wheels are added before rear ones, so wheels[0] is the first front wheel, which
		// ApplyBoost uses for its force direction.
		SetupWheelColliders();
		SetupCenterOfMass();
		// Must run before the first Update, because UpdateGear indexes gearSpeeds.
		SetupGears();

		initialDragMultiplierX = dragMultiplier.x;
        rbodyVelocity = rbody.velocity;
	}

	// Update is called once per frame
	public virtual void Update()
	{
		relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		CarIsFlipped();
		UpdateWheelGraphics(relativeVelocity);
		UpdateGear(relativeVelocity);
	}
	// FixedUpdate is called once per physics step
	public virtual void FixedUpdate()
	{
		relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		CalculateState();
		CheckHandbrake();
		UpdateFriction(relativeVelocity);
		UpdateDrag(relativeVelocity);
		if (canDrive) CalculateEnginePower(relativeVelocity);
		ApplyBoost(canDrive, relativeVelocity);
		ApplySteering(canSteer, relativeVelocity);
	}

	void SetupWheelColliders()
	{
		SetupWheelFrictionCurve();
		foreach (var wheelTransform in frontWheels)
		{
			wheels.Add(SetupWheel(wheelTransform, true));
		}
		foreach (var wheelTransform in rearWheels)
		{
			wheels.Add(SetupWheel(wheelTransform, false));
		}
	}

	void SetupWheelFrictionCurve()
	{
		wfc = new WheelFrictionCurve();
		// Base sideways curve. UpdateFriction rewrites its extremum and asymptote values on every
		// physics step.
		wfc.extremumSlip = 1;
		wfc.extremumValue = 50;
		wfc.asymptoteSlip = 2;
		wfc.asymptoteValue = 25;
		wfc.stiffness = 1;
	}
	/// <summary>
	/// Builds a three-level hierarchy under the car: a collider object, a WheelGraphic child that
	/// moves with the suspension, and a TireGraphic child that spins. The original wheel model is
	/// reparented under TireGraphic, so it follows both motions.
	/// </summary>
	Wheel SetupWheel(Transform wheelTransform, bool isFrontWheel)
	{
		GameObject wheelColliderGameObject = new GameObject(wheelTransform.name + "Collider");
		wheelColliderGameObject.transform.position = wheelTransform.position;
		wheelColliderGameObject.transform.rotation = wheelTransform.rotation;
		wheelColliderGameObject.transform.parent = tform;

		GameObject wheelGraphic = new GameObject("WheelGraphic");
		wheelGraphic.transform.position = wheelTransform.position;
		wheelGraphic.transform.rotation = wheelColliderGameObject.transform.rotation;
		wheelGraphic.transform.parent = wheelColliderGameObject.transform;

		GameObject tireGraphic = new GameObject("TireGraphic");
		tireGraphic.transform.position = wheelTransform.position;
		tireGraphic.transform.rotation = wheelGraphic.transform.rotation;
		tireGraphic.transform.parent = wheelGraphic.transform;

		WheelCollider wheelCollider = wheelColliderGameObject.AddComponent<WheelCollider>();
		wheelCollider.suspensionDistance = suspensionRange;
		JointSpring js = wheelCollider.suspensionSpring;
		if (isFrontWheel)
		{
			js.spring = suspensionSpringFront;
		}
		else
		{
			js.spring = suspensionSpringRear;
		}
		js.damper = suspensionDamper;
		wheelCollider.suspensionSpring = js;


		Wheel wheel = new Wheel();
		wheel.Collider = wheelCollider;
		wheelCollider.sidewaysFriction = wfc;
		wheel.WheelGraphic = wheelGraphic.transform;
		wheel.TireGraphic = tireGraphic.transform;

		// The radius is half the model's rendered height. Each wheel overwrites the shared
		// wheelRadius field with its own value.
		wheelRadius = wheelTransform.gameObject.renderer.bounds.size.y / 2;
		wheel.Collider.radius = wheelRadius;
		// Resets the collider to the car's orientation, whatever the model's rotation was.
		wheelCollider.transform.localRotation = Quaternion.identity;

		if (isFrontWheel)
		{
			wheel.SteerWheel = true;
			wheelColliderGameObject.name = wheelTransform.name + " Steer Column";
		}
		else
		{
			wheel.DriveWheel = true;
		}

		// This has to come last, after the wheel's position and name have been copied.
		wheelTransform.parent = tireGraphic.transform;
		return wheel;
	}

	void SetupCenterOfMass()
	{
		if (centerOfMass != null)
		{
			rbody.centerOfMass = centerOfMass.localPosition;
		}
	}

	/// <summary>
	/// Gear thresholds grow in steps of 20% of topSpeed, and the first two share one value. With
	/// topSpeed 40 and 5 gears the table is 8, 8, 16, 24, 32, 40.
	/// </summary>
	void SetupGears()
	{
		gearSpeeds = new float[numberOfGears + 1];
		engineForceValues = new float[numberOfGears + 1];
		float interval = 0.2f;
		for (int i = 0; i <= numberOfGears; i++)
		{
			if (i > 1)
			{
				gearSpeeds[i] = topSpeed * interval + gearSpeeds[i - 1];
			}
			else gearSpeeds[i] = topSpeed * interval;

		}
		// Peak and reverse force come from the speed-to-power table in SpeedToEnginePower.
		EngineForceMax = SpeedToEnginePower(topSpeed);
		engineForceRear = SpeedToEnginePower(TopRearSpeed);
	}
	protected void CheckHandbrake()
	{
		if (handbrake)
		{
			// The handbrake halves sideways drag at once. On release, the else branch raises it by
			// dragMultiplier.x*deltaTime/2 per step until it is back at the initial value.
			dragMultiplier.x = initialDragMultiplierX * handbrakeXDragFactor;
		}
		else
		{
			dragMultiplier.x = Mathf.Clamp(dragMultiplier.x + dragMultiplier.x * Time.deltaTime / 2, initialDragMultiplierX * handbrakeXDragFactor, initialDragMultiplierX);
			handbrakeDirection = 0;
		}
	}
	void CarIsFlipped()
	{
		// A roll between 80 and 280 degrees counts as flipped. Being flipped for more than
		// resetTime seconds in a row triggers FlipCar.
		if (tform.localEulerAngles.z > 80 && tform.localEulerAngles.z < 280)
		{
			resetTimer += Time.deltaTime;
		}
		else resetTimer = 0;

		if (resetTimer > resetTime)
		{
			FlipCar();
		}
	}
	void FlipCar()
	{
		// LookRotation with the default up vector rebuilds an upright rotation that keeps the
		// car's heading. The car is then lifted 0.5 so it clears the ground.
		tform.rotation = Quaternion.LookRotation(tform.forward);
		tform.position += Vector3.up * 0.5f;
		rbody.velocity = Vector3.zero;
		rbody.angularVelocity = Vector3.zero;
		resetTimer = 0;
        currentEnginePower = 0;
	}

	protected void BumpCar()
	{
	}

	void UpdateWheelGraphics(Vector3 relativeVelocity)
	{
		// The counter starts at -1 so it matches each wheel's list index inside the loop.
		wheelCount = -1;
		foreach (var wheel in wheels)
		{
			wheelCount++;
            WheelCollider collider = wheel.Collider;
            WheelHit ch;
			if (collider.GetGroundHit(out ch))
			{
				// The graphic sits one radius above the contact point in the collider's space, so
				// it follows suspension travel.
				wheel.WheelGraphic.localPosition = Vector3.up * (collider.radius +
				collider.transform.InverseTransformPoint(ch.point).y);

				wheel.WheelVelo = rbody.GetPointVelocity(ch.point);
				wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);

			}
			else
			{
				// In the air the wheel hangs at full suspension extension, and its stored velocity
				// fades by 1% per frame. Drive wheels also take boost, so with boost 1 they gain
				// 1% per frame instead.
				wheel.WheelGraphic.position = collider.transform.position + -collider.transform.up * suspensionRange;
				if (wheel.SteerWheel)
				{
					wheel.WheelVelo *= 0.99f;
				}
				else
				{
					wheel.WheelVelo *= 0.99f + boost * 0.02f;
				}
				wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);
			}
			if (wheel.SteerWheel)
			{
				Vector3 lea = wheel.WheelGraphic.parent.localEulerAngles;
				// The steer column yaws to steer*maximumTurn. With maximumTurn 30, steer 0.5 gives
				// 15 degrees.
				lea.y = steer * maximumTurn;
				wheel.WheelGraphic.parent.localEulerAngles = lea;
				// Rolling rate in rad/s is forward ground speed divided by radius, turned into
				// degrees for this frame. Drive wheels skip this while the handbrake is on.
				wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / collider.radius) * Time.deltaTime * Mathf.Rad2Deg);
			}
			else if (!handbrake && wheel.DriveWheel)
			{
				wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / collider.radius) * Time.deltaTime * Mathf.Rad2Deg);
			}

		}
	}


	void UpdateGear(Vector3 relativeVelocity)
	{
		// Gear 0 means reversing: the car brakes or reverses while already moving backward.
		if (boost < 0 && relativeVelocity.z < 0)
		{
			currentGear = 0;
		}
		else
		{
			int i = 1;
			// Picks the lowest gear whose threshold is not below forward speed, capped at the top
			// gear. With the table 8, 8, 16, 24, 32, 40, a speed of 20 gives gear 3.
			for (; relativeVelocity.z > gearSpeeds[i] && i < gearSpeeds.Length - 1; i++)
			{
			}
			currentGear = i;
		}
	}
	void UpdateDrag(Vector3 relativeVelocity)
	{
		// Drag on each local axis grows with the square of speed and always opposes motion.
		Vector3 drag = new Vector3(
			-relativeVelocity.x * Mathf.Abs(relativeVelocity.x),
			-relativeVelocity.y * Mathf.Abs(relativeVelocity.y),
			-relativeVelocity.z * Mathf.Abs(relativeVelocity.z));

		Vector3 finalDrag = Vector3.Scale(dragMultiplier, drag);
		// Runs while sideways drag is below its initial value, that is, while the handbrake is on
		// or the drag is recovering.
		if (initialDragMultiplierX > dragMultiplier.x)
		{
			// At rest the sideways drag is zero, and dividing it by the zero speed would give NaN.
			if (relativeVelocity.magnitude > 0) finalDrag.x /= (relativeVelocity.magnitude / (topSpeed / (1 + 2 * handbrakeXDragFactor)));

			// Forward drag grows by up to double as the motion lines up with the car's forward
			// axis.
			finalDrag.z *= (1 + Mathf.Abs(Vector3.Dot(rbody.velocity.normalized, tform.forward)));

			//Stabilize car in a high speed
			finalDrag += rbody.velocity * Mathf.Clamp01(rbody.velocity.magnitude / topSpeed);
		}
		else
		{
			finalDrag.x *= (topSpeed / relativeVelocity.magnitude);
		}


		//Car does not drag automaticaly if its velocity in small
		if (Mathf.Abs(relativeVelocity.x) < 5 && !handbrake)
		{
			// Below 5 sideways speed, without the handbrake, sideways drag turns linear and stiff,
			// so slow sliding is damped out.
			finalDrag.x = -relativeVelocity.x * 20;
		}

		finalDrag.x *= 1.5f;
		// Scaled by mass, so the resulting acceleration does not depend on the car's weight.
		rbody.AddForce(tform.TransformDirection(finalDrag) * rbody.mass *
				Time.deltaTime);
	}
	void UpdateFriction(Vector3 relativeVelocity)
	{
		float absVelocityX = Mathf.Abs(relativeVelocity.x);
		float extraFriction = 0;
		// Moving against the drive input, such as braking, adds the square of forward speed to the
		// slip term.
		if (!HaveTheSameSign(relativeVelocity.z, boost))
		{
			extraFriction = relativeVelocity.z * relativeVelocity.z;
		}
		// With friction 10, the integer division makes the floor 1. At sideways speed 0.5 the
		// extremum is 5, and the asymptote value of 0 is clamped up to 1.
		wfc.extremumValue = Mathf.Clamp((friction - (absVelocityX + extraFriction) * 10), friction / 6, friction);
		wfc.asymptoteValue = Mathf.Clamp((friction - (absVelocityX + extraFriction) * 20), friction / 6, friction);

		float brakeTorque = 0;
		if (boost == 0 && Mathf.Abs(relativeVelocity.z) < 10)
		{
			// Coasting below 10 applies a brake torque that fades with speed. For example, a speed
			// of 4 gives 300.
			brakeTorque = 500 - 50 * Mathf.Abs(relativeVelocity.z);
		}


		foreach (var wheel in wheels)
		{
			wheel.Collider.sidewaysFriction = wfc;
			wheel.Collider.forwardFriction = wfc;
			wheel.Collider.brakeTorque = brakeTorque;
		}
	}

	void CalculateEnginePower(Vector3 relativeVelocity)
	{
		// The power cap rises with the gear, so gear 3 of 5 allows 60% of EngineForceMax.
		float enginePwr = EngineForceMax * currentGear / numberOfGears;
		// Integer division: with 5 gears, gear 0 gives 2 and gear 1 or higher gives 1, within the
		// clamp range 1 to 3.
		float currentAcceleration = Mathf.Clamp(numberOfGears / (currentGear + 2), 1, 3);

		if (handbrake)
		{
			if (currentGear < 2 && boost != 0)
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower + Time.deltaTime * accel * currentAcceleration, -engineForceRear, enginePwr);
			}
			else
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * 500, 0, enginePwr);
			}

		}
		else if (boost > 0)
		{
			if (currentGear > 0)
			{
				currentEnginePower = Mathf.Clamp(currentEnginePower + Time.deltaTime * accel * currentAcceleration, -engineForceRear, enginePwr);
			}
		}
		else if (boost == 0)
		{
			currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * 500, 0, enginePwr);
		}
		else if (boost < 0)
		{
			if (relativeVelocity.z > 0)
			{
				// Braking while still moving forward shrinks power by its own value times
				// deltaTime, a gradual decay toward zero.
				currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * currentEnginePower, 0, enginePwr);
			}
			else currentEnginePower = Mathf.Clamp(currentEnginePower - Time.deltaTime * accel, -engineForceRear, 0);
		}

        if (Mathf.Abs(rbodyVelocity.z) > 1)
        {
            // If world z speed was above 1 and has fallen by more than half in one step, engine
            // power drops to zero. The previous velocity is stored below for the next step.
            if (Mathf.Abs(rbodyVelocity.z * 0.5f) > Mathf.Abs(rbody.velocity.z))
            {
                currentEnginePower = 0f;
            }
        }

        rbodyVelocity = rbody.velocity;
	}

	void CalculateState()
	{
		// Each flag is true when at least one wheel of its kind touches the ground.
		canDrive = false;
		canSteer = false;
		foreach (var wheel in wheels)
		{
			if (wheel.Collider.isGrounded)
			{
				if (wheel.SteerWheel)
				{
					canSteer = true;
				}
				if (wheel.DriveWheel)
				{
					canDrive = true;
				}
			}
		}
	}
	void ApplyBoost(bool canDrive, Vector3 relativeVelocity)
	{
		float force = 0;
		if (canDrive)
		{
			// Unity's Mathf.Sign treats 0 as positive, so a car at rest counts as moving forward
			// here. Input against the direction of motion gives a strong braking push of
			// boost*mass*300.
			if (boost != 0 && !HaveTheSameSign(boost, relativeVelocity.z))
			{
				force = boost * rbody.mass * 300f;
			}
			else if (boost == 0)
			{
				force = -Mathf.Sign(relativeVelocity.z) * rbody.mass;
			}
			else
			{
				force = currentEnginePower * rbody.mass;
			}
			if (currentGear < 2)
			{
				// In gears 0 and 1, force scales with gearSpeeds[gear]/(speed+1). With a threshold
				// of 8 at speed 3, that doubles the force.
				force *= (gearSpeeds[currentGear] / (Mathf.Abs(relativeVelocity.z) + 1));
			}
		}

		if (handbrake)
		{
			force += -Mathf.Sign(relativeVelocity.z) * rbody.mass;
		}

		// Pushes along the first front wheel's steer column, so the drive force follows the
		// steering angle.
		rbody.AddForce(wheels[0].WheelGraphic.parent.forward * Time.deltaTime * force);
	}

	void ApplySteering(bool canSteer, Vector3 relativeVelocity)
	{
		if (canSteer)
		{
			if (steer != 0)
			{
				// turnRadius = 3 / cos(steer*maximumTurn degrees). For example, with maximumTurn 30,
				// steer 1 gives about 3.46 and steer 0.5 gives about 3.11.
				float turnRadius = 3 / Mathf.Sin((90 - steer * maximumTurn) * Mathf.Deg2Rad);

				// Yaw rate in rad/s is forward speed over the turn radius, limited to plus or
				// minus (1 + mobility/5). Rotating around a pivot turnRadius*steer to the side
				// turns the body along an arc.
				float velocityFactor = Mathf.Clamp(relativeVelocity.z / turnRadius, -1 - mobility / 5, 1 + mobility / 5);
				tform.RotateAround(tform.position + tform.right * turnRadius * steer,
								   tform.up, velocityFactor * Mathf.Rad2Deg * Time.deltaTime * steer);
			}
			// Yaw spin loses 1/20 of its value each step and is capped at 5 rad/s.
			rbody.angularVelocity = new Vector3(rbody.angularVelocity.x, Mathf.Clamp(rbody.angularVelocity.y - (rbody.angularVelocity.y / 20), -5, 5), rbody.angularVelocity.z);

			if (handbrake)
			{
				// The handbrake needs at least two front wheels. The body pivots around the
				// midpoint between them, and the extra turn is largest at half topSpeed, since
				// speed*(1-speed/topSpeed) peaks there.
				handbrakeDirection = Mathf.Clamp(rbody.angularVelocity.y * 5, -1, 1) * Mathf.Sign(relativeVelocity.z);
				tform.RotateAround(
				tform.TransformPoint((frontWheels[0].localPosition + frontWheels[1].localPosition) * 0.5f),
				 tform.up, rbody.velocity.magnitude *
				 Mathf.Clamp01(1 - rbody.velocity.magnitude / topSpeed) *
				 handbrakeDirection *
				 Time.deltaTime * 5);

			}
		}
	}


	/// <summary>
	/// Uses a fixed table of (speed, power) pairs and returns the power for a given speed, rounded
	/// to a whole number.
	/// </summary>
	float SpeedToEnginePower(float Speed)
	{
		//E=a*v^2+b*v+c
		//По трем точкам находим коэффиценты

		List<STEP> steps = new List<STEP>();
		steps.Add(new STEP(2.236f, 5));
		steps.Add(new STEP(3.162f, 10));
		steps.Add(new STEP(4.472f, 20));
		steps.Add(new STEP(5.916f, 35));
		steps.Add(new STEP(7.071f, 50));
		steps.Add(new STEP(10f, 100));
		steps.Add(new STEP(12.247f, 150));
		steps.Add(new STEP(14.142f, 200));
		steps.Add(new STEP(18.708f, 350));
		steps.Add(new STEP(22.36f, 500));
		steps.Add(new STEP(27.386f, 750));
		steps.Add(new STEP(31.622f, 1000));
		steps.Add(new STEP(38.7f, 1500));
		steps.Add(new STEP(44.72f, 2000));
		steps.Add(new STEP(50f, 2500));
		steps.Add(new STEP(59.16f, 3500));
		steps.Add(new STEP(67.082f, 4500));
		steps.Add(new STEP(77.46f, 6000));
		steps.Add(new STEP(86.6f, 7500));
		steps.Add(new STEP(94.86f, 9000));
		steps.Add(new STEP(109.54f, 12000));
		steps.Add(new STEP(122.47f, 15000));

		//Определяем ближайшие крайние точки
		int i = 1;
		// Finds the first entry at or above the wanted speed, starting at index 1 and stopping at
		// index 20, so both neighbors exist. For example, a speed of 40 picks entries 12, 13 and
		// 14.
		while (i < steps.Count - 2)
		{
			if (steps[i].Speed >= Speed)
			{
				break;
			}
			i++;
		}

		// Fits speed = a*p^2 + b*p + c through three neighboring points, with power as x. The
		// quadratic below is then solved for the power that gives the wanted speed.
		var param = GetParabolaMultipliers(steps[i - 1].EnginePower,
							steps[i - 1].Speed,
							steps[i].EnginePower,
							steps[i].Speed,
							steps[i + 1].EnginePower,
							steps[i + 1].Speed);

		float c = param[2] - Speed;
		//Решаем квадратное уравнение param[0]v^2+param[1]v+c=0
		var D = Mathf.Sqrt(param[1] * param[1] - 4 * param[0] * c);
		var x1 = (D - param[1]) / (2 * param[0]);
		return Mathf.RoundToInt(x1);
	}

	/// <summary>
	/// Returns a, b and c of the parabola y = ax^2 + bx + c through three points. The x values must
	/// all differ.
	/// </summary>
	protected float[] GetParabolaMultipliers(float x1, float y1, float x2, float y2, float x3, float y3)
	{

		float[] param = new float[3];

		param[0] = (y3 - (x3 * (y2 - y1) + x2 * y1 - x1 * y2) / (x2 - x1)) / (x3 * (x3 - x1 - x2) + x1 * x2);
		param[1] = (y2 - y1) / (x2 - x1) - param[0] * (x1 + x2);
		param[2] = (x2 * y1 - x1 * y2) / (x2 - x1) + param[0] * x1 * x2;

		return param;
	}



	/// <summary>
	/// Because Mathf.Sign gives 1 for zero, zero counts as positive here.
	/// </summary>
	bool HaveTheSameSign(float first, float second)
	{
		return Mathf.Sign(first) == Mathf.Sign(second);
	}

	/// <summary>
	/// Turn limit falls linearly from maximumTurn at rest to minimumTurn at half topSpeed and stays
	/// there. With topSpeed 40, a speed of 10 gives 20.
	/// </summary>
	float EvaluateSpeedToTurn(float speed)
	{
		if (speed > (topSpeed / 2))
		{
			return minimumTurn;
		}
		else
		{
			var speedFactor = 1 - speed / (topSpeed / 2);
			return minimumTurn + speedFactor * (maximumTurn - minimumTurn);
		}
	}

	/// <summary>
	/// Piecewise linear: input 0 gives 10, input 1 gives 1 from both branches, and input 2 gives
	/// 0.1.
	/// </summary>
	float EvaluateNormPower(float normPower)
	{
		if (normPower < 1)
		{
			return 10 - normPower * 9;
		}
		else
		{
			return 1.9f - normPower * 0.9f;
		}
	}

	/// <summary>
	/// Gives progress through the current gear's speed band, mapped onto a range that starts at
	/// currentGear*0.1.
	/// </summary>
	float GetGearState()
	{
		var relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		var lastGearSpeed = currentGear == 0 ? 0 : gearSpeeds[currentGear - 1];
		return (relativeVelocity.z - lastGearSpeed) / (gearSpeeds[currentGear] - lastGearSpeed) * (1 - currentGear * 0.1f) + currentGear * 0.1f;

	}

	struct STEP
	{
		public float Speed;
		public float EnginePower;
		public STEP(float speed, float enginePower)
		{
			this.Speed = speed;
			this.EnginePower = enginePower;
		}
	}

	public class Wheel
	{
		public WheelCollider Collider;
		public Transform WheelGraphic;
		public Transform TireGraphic;
		public bool DriveWheel;
		public bool SteerWheel;
		public Vector3 LastEmitPosition = Vector3.zero;
		/// <summary>
		/// Set when the wheel object is created, during Start.
		/// </summary>
		public float LastEmitTime = Time.time;
		public Vector3 WheelVelo = Vector3.zero;
		public Vector3 GroundSpeed = Vector3.zero;
	}
}
