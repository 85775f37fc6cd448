// Stand-in for the Unity engine (part 5: colliders, Rigidbody, overlap messages, Raycast).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, VelocityChange = 2 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		internal virtual Bounds WorldBox() => new Bounds(transform.position, Vector3.zero);
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds WorldBox()
		{
			var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds WorldBox()
		{
			var s = transform.lossyScale;
			float r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool isKinematic;
		Vector3 Dv(Vector3 f, ForceMode m) => m switch
		{
			ForceMode.Force => f * (Time.fixedDeltaTime / mass),
			_ => f
		};
		/// <summary>
		/// Both calls change velocity at once, even on a kinematic body, unlike Unity, which
		/// applies forces in the next physics step and ignores them on kinematic bodies; torque
		/// here is divided by mass, not by an inertia tensor.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Dv(force, mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Dv(torque, mode);
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
	}

	public struct ContactPoint
	{
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public static class Physics
	{
		static HashSet<(int, int)> touching = new();
		internal static void Reset() { touching.Clear(); }

		static List<(Collider c, Bounds b)> Colliders()
		{
			var l = new List<(Collider, Bounds)>();
			foreach (var g in Engine.objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.comps) if (c is Collider col && col.enabled) l.Add((col, col.WorldBox()));
			return l;
		}

		// once a frame after Update: collider pairs that start to overlap send enter messages
		internal static void Step()
		{
			var cs = Colliders();
			var now = new HashSet<(int, int)>();
			var enter = new List<(Collider, Collider, Bounds, Bounds)>();
			var rbs = cs.Select(x => x.c.attachedRigidbody).ToArray();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					var (a, ab) = cs[i]; var (b, bb) = cs[j];
					// Only enter messages are sent, never stay or exit ones as in Unity, and a
					// pair of kinematic bodies still gets collision messages.
					if (rbs[i] == null && rbs[j] == null || a.gameObject == b.gameObject || rbs[i] != null && rbs[i] == rbs[j] || !ab.Intersects(bb)) continue;
					var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
					now.Add(key);
					if (!touching.Contains(key)) enter.Add((a, b, ab, bb));
				}
			touching = now;
			foreach (var (a, b, ab, bb) in enter)
			{
				if (a.destroyed || b.destroyed) continue;
				if (a.isTrigger || b.isTrigger) { SendTo(a, "OnTriggerEnter", b); SendTo(b, "OnTriggerEnter", a); continue; }
				SendTo(a, "OnCollisionEnter", Hit(a, b));
				SendTo(b, "OnCollisionEnter", Hit(b, a));
			}
		}
		static Collision Hit(Collider self, Collider other) => new Collision
		{
			collider = other,
			contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other } }
		};
		static void SendTo(Collider self, string msg, object arg)
		{
			var gos = new List<GameObject> { self.gameObject };
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) gos.Add(rb.gameObject);
			foreach (var g in gos)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (var c in g.comps.ToList()) if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Engine.Send(mb, msg, arg);
		}

		static bool RayBox(Ray r, Bounds b, out float t, out Vector3 n)
		{
			float tmin = 0, tmax = float.PositiveInfinity; n = Vector3.zero; t = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
				if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d; float s = -1;
				if (t1 > t2) { (t1, t2) = (t2, t1); s = 1; }
				if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[i] = s; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			t = tmin;
			return n != Vector3.zero; // a ray starting inside a collider does not hit it
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			var l = new List<RaycastHit>();
			foreach (var (c, b) in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// Hits are tested against the world-aligned bounding box, so spheres and rotated
				// boxes can be hit where Unity, which tests the real shape, would miss.
				if (RayBox(ray, b, out var t, out _) && t <= maxDistance) l.Add(new RaycastHit { point = ray.GetPoint(t), distance = t });
			}
			return l.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var a = RaycastAll(ray, maxDistance, layerMask);
			hit = a.Length > 0 ? a[0] : default;
			return a.Length > 0;
		}
	}
}
