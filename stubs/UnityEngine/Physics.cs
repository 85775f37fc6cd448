// Stand-in for the Unity engine (part 5: colliders, Rigidbody, overlap messages, Raycast).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial, material;
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		internal virtual Bounds WorldBox() => new Bounds(transform.position, Vector3.zero);
		public Bounds bounds => WorldBox();
	}
	public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }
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
	public class CapsuleCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
		internal override Bounds WorldBox()
		{
			var s = transform.lossyScale; float r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			var ax = transform.TransformDirection(direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward) * Math.Max(0, height * Math.Abs(s[direction]) / 2 - r);
			var c = transform.TransformPoint(center);
			var b = new Bounds(c + ax, Vector3.one * 2 * r); b.Encapsulate(c - ax - Vector3.one * r); b.Encapsulate(c - ax + Vector3.one * r);
			return b;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7, sleepThreshold = 0.005f;
		public bool useGravity = true, isKinematic, detectCollisions = true, freezeRotation;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		Vector3 Dv(Vector3 f, ForceMode m) => m switch
		{
			ForceMode.Force => f * (Time.fixedDeltaTime / mass),
			ForceMode.Acceleration => f * Time.fixedDeltaTime,
			ForceMode.Impulse => f / mass,
			_ => f
		};
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Dv(force, mode);
		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Dv(torque, mode);
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
		public void AddForceAtPosition(Vector3 force, Vector3 pos, ForceMode mode = ForceMode.Force) => AddForce(force, mode);
		public void AddExplosionForce(float force, Vector3 pos, float radius, float upwards = 0, ForceMode mode = ForceMode.Force)
		{
			var d = transform.position - pos; float m = d.magnitude;
			if (radius > 0 && m > radius) return;
			var dir = (m > 0 ? d / m : Vector3.up) + Vector3.up * upwards;
			AddForce(dir.normalized * (force * (radius > 0 ? 1 - m / radius : 1)), mode);
		}
		public void MovePosition(Vector3 p) => transform.position = p;
		public void MoveRotation(Quaternion q) => transform.rotation = q;
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() => velocity.sqrMagnitude == 0 && angularVelocity.sqrMagnitude == 0;
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
		public float separation { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public Vector3 impulse => Vector3.zero;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers = true;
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
				var lo = Vector3.Max(ab.min, bb.min); var hi = Vector3.Min(ab.max, bb.max);
				var pen = hi - lo; int ax = pen.x < pen.y ? (pen.x < pen.z ? 0 : 2) : (pen.y < pen.z ? 1 : 2);
				var n = Vector3.zero; n[ax] = ab.center[ax] >= bb.center[ax] ? 1 : -1;
				var p = (lo + hi) * 0.5f;
				Vector3 va = a.attachedRigidbody?.velocity ?? Vector3.zero, vb = b.attachedRigidbody?.velocity ?? Vector3.zero;
				SendTo(a, "OnCollisionEnter", Hit(a, b, p, n, vb - va));
				SendTo(b, "OnCollisionEnter", Hit(b, a, p, -n, va - vb));
			}
		}
		static Collision Hit(Collider self, Collider other, Vector3 p, Vector3 n, Vector3 rv) => new Collision
		{
			collider = other, relativeVelocity = rv,
			contacts = new[] { new ContactPoint { point = p, normal = n, thisCollider = self, otherCollider = other } }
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
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var l = new List<RaycastHit>();
			foreach (var (c, b) in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers)) continue;
				if (RayBox(ray, b, out var t, out var n) && t <= maxDistance) l.Add(new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c });
			}
			return l.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var a = RaycastAll(ray, maxDistance, layerMask, q);
			hit = a.Length > 0 ? a[0] : default;
			return a.Length > 0;
		}
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(ray, out _, maxDistance, layerMask, q);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask, q);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
		public static Collider[] OverlapSphere(Vector3 p, float r, int layerMask = AllLayers)
		{
			var q = new Bounds(p, Vector3.one * 2 * r);
			return Colliders().Where(x => (layerMask & (1 << x.c.gameObject.layer)) != 0 && x.b.Intersects(q)).Select(x => x.c).ToArray();
		}
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
	}
}
