// Stand-in for the Unity engine (part 2: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = ++nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name = "";
		public virtual string name { get => _name; set => _name = value; }
		public HideFlags hideFlags { get; set; }
		internal static int NewId() => ++nextId;
		static bool IsNull(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t) { if ((object)obj != null) Engine.destroyQueue.Add((obj, Time.time + t)); }
		/// <summary>
		/// Does nothing here; in Unity it keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object Instantiate(Object original) => Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type t)
		{
			var r = new List<Object>();
			foreach (var g in Engine.objects)
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) r.Add(g);
				foreach (var c in g.comps) if (t.IsInstanceOfType(c)) r.Add(c);
			}
			return r.ToArray();
		}

		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c.id = NewId(); c.destroyed = false; c.name = name + "(Clone)";
			return c;
		}

		static Object Clone(Object original)
		{
			if (original is GameObject || original is Component)
			{
				var srcGo = original is Component cc ? cc.gameObject : (GameObject)original;
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				var root = CopyGo(srcGo, map);
				foreach (var kv in map.ToList()) if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);
				root.name = srcGo.name + "(Clone)";
				var t = root.transform; var st = srcGo.transform;
				t.position = st.position; t.rotation = st.rotation;
				foreach (var o in map.Values) if (o is GameObject g && !g.asset) Engine.objects.Add(g);
				foreach (var o in map.Values.ToList()) if (o is Component c) Engine.Awaken(c);
				return (Object)map[original];
			}
			return original.CloneAsset();
		}

		static GameObject CopyGo(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, false) { layer = src.layer, hideFlags = src.hideFlags };
			g.active = src.active;
			map[src] = g;
			foreach (var c in src.comps)
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n;
				if (n is Transform t) g.tr = t;
			}
			foreach (var ch in src.transform.children) CopyGo(ch.gameObject, map).transform.SetParentRaw(g.transform);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var f)) return f;
			var l = new List<FieldInfo>();
			// Every instance field not marked [NonSerialized] or readonly is gathered, private
			// ones too, so Instantiate copies private state that Unity's Instantiate, which
			// carries only public and [SerializeField] fields, would leave at its initial value.
			for (var b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (var fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!fi.IsDefined(typeof(NonSerializedAttribute)) && !fi.IsInitOnly) l.Add(fi);
			return fieldCache[t] = l.ToArray();
		}

		// as Unity's serializer: public/[SerializeField] lists and arrays of scripts are never null
		internal static void InitSerialized(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			foreach (var f in Fields(c.GetType()))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
				{
					var t = f.FieldType;
					if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
				}
		}

		// copies fields: Object references inside the copied hierarchy are remapped, lists/arrays/serializable values copied deep
		internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (var f in Fields(src.GetType()))
			{
				var v = f.GetValue(src);
				var ft = f.FieldType;
				// References of other types, such as a Dictionary or a class without
				// [Serializable], are shared with the source when the clone's field is null,
				// whereas Unity would not carry them over at all.
				if (v == null || v is string || ft.IsPrimitive || ft.IsEnum || v is Object || ft.IsArray || ft.IsValueType || Copyable(ft)) f.SetValue(dst, Remap(v, map));
				else if (f.GetValue(dst) == null) f.SetValue(dst, v);
			}
		}
		static bool Copyable(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string) return v;
			var t = v.GetType();
			if (!t.IsValueType && map.TryGetValue(v, out var n)) return n;
			if (v is Object) return v;
			if (t.IsPrimitive || t.IsEnum) return v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			if (t.Namespace == "UnityEngine" || t.Namespace?.StartsWith("System") == true || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return v;
			var c = t.IsValueType ? Activator.CreateInstance(t) : map[v] = RuntimeHelpersClone(v);
			CopyFields(v, c, map);
			return c;
		}
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object RuntimeHelpersClone(object v) => memberwise.Invoke(v, null);
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> comps = new();
		[NonSerialized] internal Transform tr;
		[NonSerialized] internal bool active = true, asset;
		public int layer;
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			var t = new Transform { go = this }; comps.Add(t); tr = t;
			if (!asset) Engine.objects.Add(this);
			foreach (var c in components) AddComponent(c);
		}
		internal GameObject(string name, bool bare) { this.name = name; asset = Engine.buildingPrefabs; }
		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy; active = value;
			if (asset || was == activeInHierarchy) return;
			foreach (var c in Subtree(this, false).ToList()) Engine.ActiveChanged(c, value);
		}
		// components of the subtree whose activeInHierarchy follows this object
		internal static IEnumerable<Component> Subtree(GameObject g, bool all)
		{
			foreach (var c in g.comps) yield return c;
			foreach (var ch in g.tr.children.ToList())
				if (all || ch.gameObject.active) foreach (var c in Subtree(ch.gameObject, all)) yield return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(RectTransform).IsAssignableFrom(type) || typeof(UI.Graphic).IsAssignableFrom(type)) MakeRect();
			if (type == typeof(RectTransform)) return tr;
			// Neither a second Transform nor [RequireComponent] is handled: Unity rejects the
			// former with an error and adds the required components for the latter.
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this; comps.Add(c);
			InitSerialized(c);
			Engine.Awaken(c);
			return c;
		}
		// Unity swaps the Transform for a RectTransform when a UI component is added
		void MakeRect()
		{
			if (tr is RectTransform) return;
			var r = new RectTransform { go = this };
			r.lp = tr.lp; r.lr = tr.lr; r.ls = tr.ls; r.children = tr.children; r.parentT = tr.parentT;
			foreach (var ch in r.children) ch.parentT = r;
			if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(tr)] = r;
			comps[comps.IndexOf(tr)] = r; tr.destroyed = true; tr = r;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> l)
		{
			if (!inactive && !g.activeInHierarchy) return;
			foreach (var c in g.comps) if (c is T t) l.Add(t);
			foreach (var ch in g.tr.children) Collect(ch.gameObject, inactive, l);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// There is no check that the object is active: the routine runs to its first yield and
			// is dropped on the next Step, whereas Unity logs an error and runs none of it.
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			c.Advance();
			if (!c.done) Engine.coroutines.Add(c);
			return c;
		}
		public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == (object)this) c.done = true; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = Quaternion.Normalize(value); }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = Quaternion.Normalize(parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value);
		}
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Transform parent { get => parentT; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			SetParentRaw(p);
			if (!worldPositionStays) return;
			position = wp; rotation = wr;
			if (p != null) { var s = p.lossyScale; ls = new Vector3(s.x == 0 ? 0 : ws.x / s.x, s.y == 0 ? 0 : ws.y / s.y, s.z == 0 ? 0 : ws.z / s.z); } else ls = ws;
		}
		internal void SetParentRaw(Transform p)
		{
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
		}
		public Vector3 TransformPoint(Vector3 p) { var l = lp + lr * Vector3.Scale(ls, p); return parentT == null ? l : parentT.TransformPoint(l); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			var v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(ls.x == 0 ? 0 : v.x / ls.x, ls.y == 0 ? 0 : v.y / ls.y, ls.z == 0 ? 0 : v.z / ls.z);
		}
		public void Rotate(Vector3 euler) => localRotation = lr * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
