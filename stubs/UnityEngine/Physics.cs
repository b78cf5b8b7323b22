// A plain stand-in for the Unity engine: no rendering, no sound, a flat physics world.
// Bodies move by their velocity on a flat ground at y = 0, with no gravity and no collisions; boxes
// are axis-aligned and only serve triggers and line casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public float mass = 1;
		public Vector3 centerOfMass = Vector3.zero;
		public bool isKinematic;

		public void AddForce(Vector3 force)
		{
			if (!isKinematic) velocity += force / mass * Time.deltaTime;
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(BoxCollider other)
		{
			var d = transform.TransformPoint(center) - other.transform.TransformPoint(other.center);
			var s = (size + other.size) / 2;
			return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y && Mathf.Abs(d.z) < s.z;
		}

		/// <summary>Whether the segment from a to b crosses the box (slab test).</summary>
		internal bool Crosses(Vector3 a, Vector3 b)
		{
			var min = transform.TransformPoint(center) - size / 2;
			var max = min + size;
			float from = 0, to = 1;
			float[] start = { a.x, a.y, a.z }, delta = { b.x - a.x, b.y - a.y, b.z - a.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(delta[i]) < 1e-9f)
				{
					if (start[i] < lo[i] || start[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - start[i]) / delta[i], t2 = (hi[i] - start[i]) / delta[i];
				from = System.Math.Max(from, System.Math.Min(t1, t2));
				to = System.Math.Min(to, System.Math.Max(t1, t2));
			}
			return from <= to;
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct JointSpring
	{
		public float spring, damper;
	}

	public struct WheelHit
	{
		public Vector3 point;
	}

	public class WheelCollider : Collider
	{
		public float suspensionDistance;
		public JointSpring suspensionSpring;
		public WheelFrictionCurve sidewaysFriction, forwardFriction;
		public float brakeTorque;
		public float radius = 0.5f;

		/// <summary>While the wheel's lowest point is within suspensionDistance of the ground.</summary>
		public bool isGrounded { get { return transform.position.y - radius <= suspensionDistance; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			var p = transform.position;
			hit = new WheelHit { point = new Vector3(p.x, 0, p.z) };
			return isGrounded;
		}
	}

	public class Renderer : Component
	{
		public Bounds bounds;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		static HashSet<(BoxCollider body, BoxCollider trigger)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		static IEnumerable<T> Live<T>() where T : Component
		{
			return GameObject.Every<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
		}

		/// <summary>True when the segment crosses a non-trigger box on a layer in the mask.</summary>
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			return Live<BoxCollider>().Any(b => !b.isTrigger && (layerMask & 1 << b.gameObject.layer) != 0 && b.Crosses(start, end));
		}

		internal static void Clear() { touching.Clear(); }

		/// <summary>Moves and turns each free body, then sends the trigger messages of its box.</summary>
		internal static void Step()
		{
			var dt = Time.deltaTime;
			foreach (var body in Live<Rigidbody>().Where(b => !b.isKinematic))
			{
				var t = body.transform;
				t.position += body.velocity * dt;
				var spin = body.angularVelocity.magnitude;
				if (spin > 0) t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, body.angularVelocity) * t.rotation;
			}
			var boxes = Live<BoxCollider>();
			var now = new HashSet<(BoxCollider body, BoxCollider trigger)>(
				from body in boxes where !body.isTrigger && body.rigidbody != null
				from trigger in boxes where trigger.isTrigger && trigger.gameObject != body.gameObject && body.Overlaps(trigger)
				select (body, trigger));
			foreach (var pair in now.Union(touching).ToList())
			{
				var message = !touching.Contains(pair) ? "OnTriggerEnter" : now.Contains(pair) ? "OnTriggerStay" : "OnTriggerExit";
				foreach (var c in pair.body.gameObject.components.OfType<MonoBehaviour>().ToList()) c.Send(message, pair.trigger);
				foreach (var c in pair.trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) c.Send(message, pair.body);
			}
			touching = now;
		}
	}
}
