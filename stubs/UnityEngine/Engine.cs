// Stand-in for the Unity engine (part 3: the frame loop, messages, coroutines, destroy, Time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Host API: one call of Step() is one frame.
	public static class Engine
	{
		public static bool buildingPrefabs;
		public static readonly List<Exception> exceptions = new();
		internal static List<GameObject> objects = new();
		internal static List<(Object obj, float time)> destroyQueue = new();
		internal static List<Coroutine> coroutines = new();

		public static void Step()
		{
			WWW.WaitPending();
			Time.Advance();
			Input.BeginFrame();
			var mbs = Behaviours();
			foreach (var mb in mbs) if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; Send(mb, "Start"); }
			foreach (var mb in mbs) if (mb.started && Live(mb)) Send(mb, "Update");
			foreach (var c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.lastFrame != Time.frameCount && c.waitUntil <= Time.time && (c.waitFor == null || c.waitFor.done)) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
			// Physics advances once per Step, after Update and coroutines; Unity instead runs it
			// on the fixed timestep before Update, which can mean several runs or none in one
			// frame.
			Physics.Step();
			foreach (var mb in Behaviours()) if (mb.started && Live(mb)) Send(mb, "LateUpdate");
			var due = destroyQueue.Where(d => d.time <= Time.time).ToList();
			destroyQueue.RemoveAll(d => d.time <= Time.time);
			foreach (var d in due) DestroyNow(d.obj);
			if (due.Count > 0) objects.RemoveAll(g => g.destroyed);
		}

		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); exceptions.Clear();
			buildingPrefabs = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); LayerMask.Reset(); Resources.Reset(); Shader.Reset(); Physics.Reset();
			Screen.SetResolution(720, 1280, true);
			TouchScreenKeyboard.Reset(); Social.Reset(); AndroidJavaObject.calls.Clear();
		}

		static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		internal static List<MonoBehaviour> Behaviours()
		{
			var l = new List<MonoBehaviour>();
			foreach (var g in objects.ToList()) if (!g.destroyed) foreach (var c in g.comps) if (c is MonoBehaviour mb) l.Add(mb);
			return l;
		}

		internal static void Awaken(Component c)
		{
			if (c is AudioSource a && a.playOnAwake && a.clip != null && !c.gameObject.asset && c.gameObject.activeInHierarchy) a.Play();
			if (c is MonoBehaviour mb && !mb.awoken && !c.gameObject.asset && c.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
			}
		}

		internal static void ActiveChanged(Component c, bool nowActive)
		{
			if (c.gameObject.asset || c.destroyed) return;
			if (c is AudioSource a && nowActive && a.playOnAwake && a.clip != null) a.Play();
			if (!(c is MonoBehaviour mb)) return;
			if (nowActive) { if (!mb.awoken) Awaken(c); else if (mb.enabled) Send(mb, "OnEnable"); }
			else
			{
				if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
				mb.StopAllCoroutines();
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var c in GameObject.Subtree(g, true).ToList()) Kill(c);
				g.transform.SetParentRaw(null);
				MarkGo(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c) { Kill(c); c.gameObject.comps.Remove(c); }
			else o.destroyed = true;
		}
		static void MarkGo(GameObject g)
		{
			g.destroyed = true;
			foreach (var c in g.comps) c.destroyed = true;
			foreach (var ch in g.transform.children) MarkGo(ch.gameObject);
		}
		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				Send(mb, "OnDestroy");
				mb.StopAllCoroutines();
			}
			c.destroyed = true;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new();
		// most-derived instance method of that name (public or private) with n parameters
		internal static MethodInfo FindMethod(Type t, string name, int n)
		{
			if (methods.TryGetValue((t, name, n), out var m)) return m;
			for (var b = t; b != null && b != typeof(MonoBehaviour) && m == null; b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == n);
			return methods[(t, name, n)] = m;
		}

		internal static void Send(MonoBehaviour mb, string name, object arg = null)
		{
			var m = arg != null ? FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0) : FindMethod(mb.GetType(), name, 0);
			if (m == null) return;
			try
			{
				var r = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		// sends to every active behaviour (focus/pause)
		internal static void Broadcast(string name, object arg)
		{
			foreach (var mb in Behaviours()) if (mb.awoken && Live(mb)) Send(mb, name, arg);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new();
		internal bool done;
		internal int lastFrame = -1;
		internal float waitUntil;
		internal Coroutine waitFor;
		internal void Advance()
		{
			lastFrame = Time.frameCount; waitUntil = 0; waitFor = null;
			try
			{
				while (stack.Count > 0 && !done)
				{
					var e = stack.Peek();
					if (!e.MoveNext()) { stack.Pop(); continue; }
					var y = e.Current;
					if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
					if (y is Coroutine co) { if (!co.done) { waitFor = co; return; } continue; }
					if (y is IEnumerator ie) { stack.Push(ie); continue; }
					return;
				}
				done = true;
			}
			catch (Exception ex) { done = true; Engine.Report(ex); }
		}
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public static class Time
	{
		/// <summary>
		/// Each Step advances time by exactly one sixtieth of a second, times timeScale, whereas
		/// Unity's deltaTime follows the measured frame duration.
		/// </summary>
		const float step = 1f / 60f;
		static double t, ut;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; } = step;
		public static float unscaledDeltaTime => step;
		public static float fixedDeltaTime = 0.02f;
		public static float time => (float)t;
		public static float unscaledTime => (float)ut;
		/// <summary>
		/// This is simulated unscaled time, not the wall clock that Unity reports here.
		/// </summary>
		public static float realtimeSinceStartup => (float)ut;
		public static int frameCount { get; private set; }
		internal static void Advance() { frameCount++; deltaTime = step * timeScale; t += deltaTime; ut += step; }
		internal static void Reset() { t = ut = 0; frameCount = 0; timeScale = 1; deltaTime = step; fixedDeltaTime = 0.02f; }
	}
}
