// Stand-in for the Unity engine (not rebuilt here): plain physics -- rigidbodies move by velocity, solid contacts keep
// boxes apart, box overlaps send OnTrigger*/OnCollision* messages, rays test boxes; layer names and ignored layer pairs
// are set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		/// <summary>
		/// Always the collider's transform here; Unity gives the attached rigidbody's transform
		/// when the collider has one.
		/// </summary>
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
				if (names[i] != null && names[i] == layerName) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}

		// Stand-in only: the project's layer settings.
		public static void SetLayerName(int layer, string name) { names[layer] = name; }
	}

	public static class Physics
	{
		/// <summary>
		/// Fixed and read-only here, unlike Unity's Physics.gravity, which can be set.
		/// </summary>
		public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

		static readonly bool[,] ignored = new bool[32, 32];

		class Pair
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 impulse;
		}

		// Overlapping pairs of the last step, keyed by the two colliders' instance ids.
		static readonly Dictionary<(int, int), Pair> pairs = new Dictionary<(int, int), Pair>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// One fixed step: move the bodies, then report overlaps that began or ended.
		public static void Simulate(float step)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
				if (rb != null && rb.gameObject.activeInHierarchy) rb.Integrate(step);

			var colliders = new List<Collider>();
			var mins = new List<Vector3>();
			var maxs = new List<Vector3>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (Live(c) && c.GetBounds(out Vector3 min, out Vector3 max))
				{
					colliders.Add(c); mins.Add(min); maxs.Add(max);
				}
			}

			var now = new Dictionary<(int, int), Pair>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (ignored[a.gameObject.layer, b.gameObject.layer]) continue;
					if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y
						|| mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					// As in Unity, a solid contact needs at least one body that is not kinematic.
					if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					var key = ia < ib ? (ia, ib) : (ib, ia);
					now[key] = new Pair { a = a, b = b, trigger = trigger, impulse = trigger ? Vector3.zero : Impulse(ra, rb) };
				}
			}

			foreach (Pair p in now.Values)
				if (!p.trigger) Separate(p);

			var ended = new List<Pair>();
			var began = new List<Pair>();
			foreach (var kv in pairs)
			{
				if (!Live(kv.Value.a) || !Live(kv.Value.b)) continue;
				if (!now.TryGetValue(kv.Key, out Pair p) || p.trigger != kv.Value.trigger) ended.Add(kv.Value);
			}
			foreach (var kv in now)
			{
				if (!pairs.TryGetValue(kv.Key, out Pair p) || p.trigger != kv.Value.trigger) began.Add(kv.Value);
			}
			pairs.Clear();
			foreach (var kv in now) pairs[kv.Key] = kv.Value;

			foreach (Pair p in ended) Report(p, false);
			foreach (Pair p in began) Report(p, true);
		}

		static void Report(Pair p, bool enter)
		{
			if (p.trigger)
			{
				Send(p.a, (enter ? "OnTriggerEnter" : "OnTriggerExit"), p.b);
				Send(p.b, (enter ? "OnTriggerEnter" : "OnTriggerExit"), p.a);
				return;
			}
			string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
			Vector3 impulse = Vector3.zero, point = Vector3.zero;
			if (enter && Live(p.a) && Live(p.b))
			{
				p.a.GetBounds(out Vector3 minA, out Vector3 maxA);
				p.b.GetBounds(out Vector3 minB, out Vector3 maxB);
				Vector3 lo = new Vector3(Mathf.Max(minA.x, minB.x), Mathf.Max(minA.y, minB.y), Mathf.Max(minA.z, minB.z));
				Vector3 hi = new Vector3(Mathf.Min(maxA.x, maxB.x), Mathf.Min(maxA.y, maxB.y), Mathf.Min(maxA.z, maxB.z));
				// A single contact at the centre of the overlap box here; Unity reports the points
				// where the shapes actually touch.
				point = (lo + hi) * 0.5f;
				impulse = p.impulse;
			}
			Send(p.a, message, new Collision { collider = p.b, gameObject = p.b.gameObject, impulse = impulse,
				contacts = enter ? new[] { new ContactPoint { point = point } } : new ContactPoint[0] });
			Send(p.b, message, new Collision { collider = p.a, gameObject = p.a.gameObject, impulse = -impulse,
				contacts = enter ? new[] { new ContactPoint { point = point } } : new ContactPoint[0] });
		}

		// A solid contact, as the solver leaves it: along the axis of least overlap the boxes no longer overlap and
		// stop closing in (no bounce). Only a body that is not kinematic and not frozen on that axis moves.
		static void Separate(Pair p)
		{
			p.a.GetBounds(out Vector3 minA, out Vector3 maxA);
			p.b.GetBounds(out Vector3 minB, out Vector3 maxB);
			int axis = 0;
			float depth = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float d = Mathf.Min(Get(maxA, i), Get(maxB, i)) - Mathf.Max(Get(minA, i), Get(minB, i));
				if (d < depth) { depth = d; axis = i; }
			}
			Rigidbody ra = p.a.attachedRigidbody, rb = p.b.attachedRigidbody;
			bool ma = Moves(ra, axis), mb = Moves(rb, axis);
			if (!ma && !mb) return;
			Vector3 unit = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
			Vector3 toB = Get(minB, axis) + Get(maxB, axis) > Get(minA, axis) + Get(maxA, axis) ? unit : -unit;
			float shareA = ma && mb ? rb.mass / (ra.mass + rb.mass) : ma ? 1f : 0f;
			if (ma) ra.position -= toB * (depth * shareA);
			if (mb) rb.position += toB * (depth * (1f - shareA));
			float va = ma ? Vector3.Dot(ra.velocity, unit) : 0f, vb = mb ? Vector3.Dot(rb.velocity, unit) : 0f;
			if ((vb - va) * Vector3.Dot(toB, unit) >= 0f) return;
			float v = ma && mb ? (ra.mass * va + rb.mass * vb) / (ra.mass + rb.mass) : 0f;
			if (ma) ra.velocity += unit * (v - va);
			if (mb) rb.velocity += unit * (v - vb);
		}

		static bool Moves(Rigidbody rb, int axis)
		{
			return rb != null && !rb.isKinematic && ((int)rb.constraints & (2 << axis)) == 0;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		// Relative velocity times the (reduced) mass of the moving bodies.
		static Vector3 Impulse(Rigidbody a, Rigidbody b)
		{
			bool da = a != null && !a.isKinematic, db = b != null && !b.isKinematic;
			Vector3 va = da ? a.velocity : Vector3.zero, vb = db ? b.velocity : Vector3.zero;
			float mass = da && db ? a.mass * b.mass / (a.mass + b.mass) : da ? a.mass : db ? b.mass : 0f;
			// Unity reports the impulse its solver applied, which includes restitution; here it is
			// only relative velocity times mass. For example, a 2 kg body moving at 3 m/s into a
			// collider with no rigidbody gives a vector of length 6.
			return (vb - va) * mass;
		}

		// To the collider's object and, if elsewhere, to its rigidbody's object; nothing once either side is gone.
		static void Send(Collider target, string message, object arg)
		{
			Collider other = arg as Collider ?? ((Collision)arg).collider;
			if (!Live(target) || !Live(other)) return;
			Messages.Send(target, message, arg);
			Rigidbody rb = target.attachedRigidbody;
			if (rb != null && rb.gameObject != target.gameObject && Live(target) && Live(other))
				Messages.Send(rb, message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 o = ray.origin, d = ray.direction;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// Boxes are tested unrotated here, so a rotated collider is hit as if it were
				// aligned with the world axes, unlike in Unity.
				if (!c.GetBounds(out Vector3 min, out Vector3 max)) continue;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				if (!Slab(o.x, d.x, min.x, max.x, ref near, ref far) || !Slab(o.y, d.y, min.y, max.y, ref near, ref far)
					|| !Slab(o.z, d.z, min.z, max.z, ref near, ref far)) continue;
				// A ray that starts inside a box does not hit it, as in Unity.
				if (near < 0f || near > maxDistance || (found && near >= hitInfo.distance)) continue;
				hitInfo = new RaycastHit { point = o + d * near, distance = near, collider = c };
				found = true;
			}
			return found;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			if (t1 > near) near = t1;
			if (t2 < far) far = t2;
			return near <= far;
		}
	}
}
