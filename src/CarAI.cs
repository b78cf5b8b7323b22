/*
 * An AI driver built on CarEngine that sets steer and boost from a chain of navigation points,
 * then lets the base class run the physics. Start picks the nearest point, Update steers toward it
 * and asks its WaysHub for the next one, and a slow-speed timer puts a stuck car back on its
 * previous point. Stop-tagged triggers flip boost to braking and back.
 */
using UnityEngine;
using System.Linq;

public class CarAI : CarEngine
{
	public int cnp = 0;
    /// <summary>
    /// Field that the shown code never reads; navigation state lives in curNP and prevNP.
    /// </summary>
    int pnp = 0;
    public GameObject curNP;
    public GameObject prevNP;
	GameObject[] myNavPoints;
    Vector3[] navPoints;
    public float stayTime = 3;
	private float stayTimer = 0;

	public override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();

		boost = 1;
		myNavPoints = GenerateWays.MyNavPoints;
        prevNP = gameObject;
		// prevNP is the car itself here, so the filter only drops points at the car's exact
		// position. MyNavPoints is filled by GenerateWays.Awake, which has to run before this
		// Start.
		curNP = myNavPoints.OrderBy(p => Vector3.Distance(prevNP.transform.position, p.transform.position)).Where(p => !Equals(prevNP.transform.position, p.transform.position)).First();
	}

	// Update is called once per frame
	public override void Update()
	{
		var localPosition = transform.InverseTransformPoint(curNP.transform.position);

		// Signed bearing of the target in degrees: positive to the right, negative to the left,
		// zero straight ahead.
		var distAngle = (Mathf.Atan2(localPosition.x, localPosition.z) * Mathf.Rad2Deg);
		if (Mathf.Abs(distAngle) > 10)
		{
			// Beyond 10 degrees the car steers at full lock. Inside that cone steer is
			// proportional, so 5 degrees gives 0.5.
			steer = Mathf.Sign(distAngle);
		}
		else
		{
			steer = distAngle * 0.1f;
		}
		// Within 3 units the point counts as reached. Without a WaysHub, curNP stays put and
		// prevNP becomes the same object.
		if (Vector3.Distance(tform.position, curNP.transform.position) < 3)
		{
			prevNP = curNP;
			var wh = curNP.GetComponent<WaysHub>();
			if (wh != null)
			{
				curNP = wh.GetRandomDir(transform.forward).gameObject;
			}
		}

		CarIsStaying();

		base.Update();
	}

	/// <summary>
	/// stayTimer grows while speed is below about 1.41 (sqrMagnitude 2) and is reset once the car
	/// moves faster, so only one unbroken slow spell counts. ReturnToNP also resets it.
	/// </summary>
	void CarIsStaying()
	{
		if (rbody.velocity.sqrMagnitude < 2)
		{
			stayTimer += Time.deltaTime;
		}
		else stayTimer = 0;

		if (stayTimer > stayTime)
		{
			ReturnToNP();
		}
	}

	void ReturnToNP()
	{
		rbody.angularVelocity = Vector3.zero;
		rbody.velocity = Vector3.zero;
		currentEnginePower = 0;
		tform.rotation = Quaternion.identity;
		// Moves the car back to the last point it reached and faces it toward the current target.
		tform.position = prevNP.transform.position;
		tform.LookAt(curNP.transform.position);
		stayTimer = 0;
	}



	// FixedUpdate is called once per physics step
	public override void FixedUpdate()
	{
		base.FixedUpdate();
	}

	void OnTriggerEnter(Collider col)
	{
		var relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		// Only a Stop trigger entered at more than 10 forward brakes the car. Entering any other
		// trigger resets boost to 1.
		if (col.tag == "Stop" && relativeVelocity.z > 10)
		{
			boost = -1;
		}
		else
		{
			boost = 1;
		}
	}

	void OnTriggerStay(Collider col)
	{
		var relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
		// Once the car has slowed below 5 inside the stop zone, it drives on.
		if (col.tag == "Stop" && relativeVelocity.z < 5)
		{
			boost = 1;
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Stop")
		{
			boost = 1;
		}
	}
}
