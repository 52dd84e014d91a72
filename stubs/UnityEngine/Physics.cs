// Stand-in for Unity: colliders, rigidbody data, raycasts against world bounds and trigger overlaps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) return false; continue; }
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return tmax >= 0f;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		internal Bounds Box(Vector3 localCenter, Vector3 half)
		{
			Quaternion r = transform.rotation;
			Vector3 a = r * new Vector3(half.x, 0, 0), b = r * new Vector3(0, half.y, 0), c = r * new Vector3(0, 0, half.z);
			Vector3 e = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
			return new Bounds(transform.TransformPoint(localCenter), e * 2f);
		}
		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => Box(center, Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = Abs(transform.lossyScale); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = Abs(transform.lossyScale);
				float r = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
				float half = Math.Max(height * 0.5f * s[direction], r);
				Vector3 h = new Vector3(r, r, r);
				h[direction] = half;
				return Box(center, h);
			}
		}
	}

	/// <summary>
	/// Unlike Unity's Rigidbody, this has no mass, velocity or gravity and is never simulated; it
	/// only decides, in Tick and Deliver, which colliders take part in trigger checks and which
	/// object also gets their messages.
	/// </summary>
	public class Rigidbody : Component
	{
	}

	public static class Physics
	{
		const int DefaultRaycastLayers = -5;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Active()
		{
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Engine.FindAll<Collider>()) if (c.enabled) l.Add(c);
			return l;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			bool any = false;
			foreach (Collider c in Active())
			{
				if ((DefaultRaycastLayers & (1 << c.gameObject.layer)) == 0) continue;
				if (HitOne(c, ray, out float t) && t <= best)
				{
					best = t;
					any = true;
					hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * t };
				}
			}
			return any;
		}

		static bool HitOne(Collider c, Ray ray, out float t)
		{
			t = 0f;
			if (c is SphereCollider s)
			{
				Vector3 oc = ray.origin - c.transform.TransformPoint(s.center);
				float r = s.WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
				if (q < 0f || disc < 0f || b > 0f) return false;
				t = -b - Mathf.Sqrt(disc);
				return true;
			}
			// Boxes and capsules are tested against their world-axis-aligned bounds, which for
			// rotated or rounded shapes are larger than the exact shape Unity tests, so a ray can
			// hit empty corners.
			Bounds bd = c.bounds;
			return !bd.Contains(ray.origin) && bd.IntersectRay(ray, out t);
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa && b is SphereCollider sb)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (a.transform.TransformPoint(sa.center) - b.transform.TransformPoint(sb.center)).sqrMagnitude <= r * r;
			}
			return a.bounds.Intersects(b.bounds);
		}

		internal static void Reset() => touching.Clear();

		internal static void Tick()
		{
			List<Collider> cs = Active();
			List<Rigidbody> rbs = cs.ConvertAll(c => c.attachedRigidbody);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = rbs[i], rb = rbs[j];
					if (a.gameObject == b.gameObject || (ra == null && rb == null) || (ra != null && ra == rb)) continue;
					// Each overlapping pair with a rigidbody on at least one side counts as a
					// trigger here, since there is no isTrigger flag and no collision response; in
					// Unity two solid colliders would push apart and get OnCollision messages
					// instead.
					if (Overlap(a, b)) now.Add((a, b));
				}
			foreach ((Collider, Collider) p in now)
				if (!touching.Contains(p)) Notify("OnTriggerEnter", p.Item1, p.Item2);
			foreach ((Collider, Collider) p in touching)
				if (!now.Contains(p) && p.Item1 && p.Item2 && p.Item1.enabled && p.Item2.enabled && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy)
					Notify("OnTriggerExit", p.Item1, p.Item2);
			touching = now;
		}

		static void Notify(string msg, Collider a, Collider b)
		{
			Deliver(msg, a, b);
			Deliver(msg, b, a);
		}

		static void Deliver(string msg, Collider self, Collider other)
		{
			if (!self || !other) return;
			self.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject && r.gameObject) r.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
