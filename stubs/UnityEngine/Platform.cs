// Stand-in for the Unity engine (part 4: Input, Screen, Application, SystemInfo, PlayerPrefs, Debug, Resources, LayerMask).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	public static class Input
	{
		// host-set state
		static Vector3 hostMouse; static bool hostHeld;
		static readonly HashSet<KeyCode> hostKeys = new();
		// per-frame state
		static Vector3 mouse; static bool held, wasHeld, down, up;
		static HashSet<KeyCode> keys = new(), lastKeys = new();
		static Touch[] touchArr = new Touch[0];
		public static void SetMouse(Vector3 pixelPos, bool held) { hostMouse = pixelPos; hostHeld = held; }
		public static void SetKey(KeyCode key, bool held) { if (held) hostKeys.Add(key); else hostKeys.Remove(key); }
		internal static void BeginFrame()
		{
			wasHeld = held;
			held = hostHeld; mouse = hostMouse;
			down = held && !wasHeld; up = !held && wasHeld;
			lastKeys = keys; keys = new HashSet<KeyCode>(hostKeys);
			// A held mouse, and the frame it is let go, give one touch at the mouse position; in
			// Unity on desktop a mouse makes no touch.
			if (held || up) touchArr = new[] { new Touch { position = mouse } };
			else touchArr = new Touch[0];
		}
		internal static void Reset() { hostMouse = mouse = Vector3.zero; hostHeld = held = wasHeld = down = up = false; hostKeys.Clear(); keys = new(); lastKeys = new(); touchArr = new Touch[0]; }
		public static Vector3 mousePosition => mouse;
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;
		public static int touchCount => touchArr.Length;
		public static Touch GetTouch(int i) => touchArr[i];
		public static bool GetKey(KeyCode k) => keys.Contains(k) || k == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k) && !lastKeys.Contains(k) || k == KeyCode.Mouse0 && down;
		public static float GetAxis(string axis) => GetAxisRaw(axis);
		/// <summary>
		/// Both GetAxis and GetAxisRaw read only the arrow keys with no smoothing, and an unknown
		/// axis gives 0, unlike Unity, which throws for an axis that is not set up.
		/// </summary>
		public static float GetAxisRaw(string axis) => axis switch
		{
			"Horizontal" => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0),
			"Vertical" => (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0),
			_ => 0
		};
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, Quote = 39, Plus = 43, Comma = 44,
		Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Colon = 58, Semicolon = 59,
		Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95,
		BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply,
		KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278,
		End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Resolution { public int width, height; }
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		/// <summary>
		/// The new size takes effect at once; Unity applies it at the end of the frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
		public static Resolution currentResolution => new Resolution { width = width, height = height };
	}

	public enum SystemLanguage { English = 10 }

	public static class Application
	{
		static string dataPath_;
		public static string persistentDataPath
		{
			get => dataPath_ ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamedata");
			set => dataPath_ = value;
		}
		public static Action<string> hostOutput = Console.WriteLine;
		public static void HostPrint(string line) => hostOutput?.Invoke(line);
		/// <summary>
		/// Prints the address through hostOutput instead of opening it.
		/// </summary>
		public static void OpenURL(string url) => HostPrint("open URL: " + url);
		public static void SetFocus(bool focus)
		{
			Engine.Broadcast("OnApplicationPause", !focus);
			Engine.Broadcast("OnApplicationFocus", focus);
		}
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These return fixed strings, unlike Unity, which reports the running device.
		/// </summary>
		public static string deviceUniqueIdentifier => "5f3a9c1e7b2d4a6f8e0c1b3d5a7f9e2c";
		public static string deviceModel => "Stand-in Phone";
		public static string operatingSystem => "Android OS 7.0 / API-24";
	}

	// kept in a file under persistentDataPath (path read at each access)
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data; static string loadedFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, object> D
		{
			get
			{
				if (data != null && loadedFrom == FilePath) return data;
				loadedFrom = FilePath; data = new Dictionary<string, object>();
				if (File.Exists(loadedFrom))
					foreach (var line in File.ReadAllLines(loadedFrom))
					{
						var p = line.Split('\t'); if (p.Length != 3) continue;
						var k = Uri.UnescapeDataString(p[1]); var v = Uri.UnescapeDataString(p[2]);
						data[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return data;
			}
		}
		/// <summary>
		/// Each change is written to disk at once, while Unity writes on Save or when the
		/// application quits.
		/// </summary>
		static void Set(string k, object v) { D[k] = v; Save(); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in D)
				sb.Append(kv.Value is int ? "i" : kv.Value is float ? "f" : "s").Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t')
					.Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}
		internal static void Reset() { data = null; loadedFrom = null; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void DeleteKey(string key) { if (D.Remove(key)) Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
	}

	// Debug output goes to persistentDataPath/log.txt
	public static class Debug
	{
		static readonly object lk = new();
		static void Write(string kind, object m)
		{
			lock (lk)
			{
				try
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					// Messages go only to the log file, never to the console as in Unity, and IO
					// errors are dropped.
					File.AppendAllText(Path.Combine(Application.persistentDataPath, "log.txt"), kind + (m ?? "Null") + "\n");
				}
				catch (IOException) { }
			}
		}
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception e) => Write("Exception: ", e);
	}

	public static class Resources
	{
		static readonly List<(string path, Object asset)> registered = new();
		static readonly Dictionary<string, Object> files = new();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
		public static void RegisterPrefab(string path, Object asset) => registered.Add((path, asset));
		internal static void Reset() { registered.Clear(); files.Clear(); }
		static Object As(Object o, Type t)
		{
			if (o == null || t.IsInstanceOfType(o)) return o;
			if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
			return null;
		}
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type type)
		{
			foreach (var r in registered) if (r.path == path && As(r.asset, type) is Object o) return o;
			foreach (var ext in new[] { ".txt", ".bytes", ".json", ".xml", ".csv", ".wav", ".png", ".jpg" })
				if (As(LoadFile(Path.Combine(Root, path + ext)), type) is Object o) return o;
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type type)
		{
			var p = path.TrimEnd('/');
			var l = new List<Object>();
			foreach (var r in registered)
				if ((p == "" || r.path == p || r.path.StartsWith(p + "/") || r.path.StartsWith(path)) && As(r.asset, type) is Object o && !l.Contains(o)) l.Add(o);
			var dir = Path.Combine(Root, p);
			if (Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					if (As(LoadFile(f), type) is Object o) l.Add(o);
			return l.ToArray();
		}
		static Object LoadFile(string f)
		{
			if (files.TryGetValue(f, out var o)) return o;
			if (!File.Exists(f)) return null;
			var name = Path.GetFileNameWithoutExtension(f);
			var bytes = File.ReadAllBytes(f);
			switch (Path.GetExtension(f).ToLowerInvariant())
			{
				case ".wav": o = AudioClip.FromWav(name, bytes); break;
				case ".png": case ".jpg": var t = new Texture2D(2, 2) { name = name }; t.LoadImage(bytes); o = t; break;
				default: o = new TextAsset(bytes) { name = name }; break;
			}
			return files[f] = o;
		}
	}

	public struct LayerMask
	{
		static string[] names = new string[32];
		public static void SetLayerName(int layer, string name) => names[layer] = name;
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
		internal static void Reset() { names = new string[32]; names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
		static LayerMask() { Reset(); }
	}

	public enum HideFlags { HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
}
