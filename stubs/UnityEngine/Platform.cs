// Stand-in for the Unity engine (part 4: Input, Screen, Application, SystemInfo, PlayerPrefs, Debug, Resources, LayerMask).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// host-set state
		static Vector3 hostMouse; static bool hostHeld;
		static readonly HashSet<KeyCode> hostKeys = new();
		// per-frame state
		static Vector3 mouse, lastMouse; static bool held, wasHeld, down, up;
		static HashSet<KeyCode> keys = new(), lastKeys = new();
		static Touch[] touchArr = new Touch[0];
		public static void SetMouse(Vector3 pixelPos, bool held) { hostMouse = pixelPos; hostHeld = held; }
		public static void SetKey(KeyCode key, bool held) { if (held) hostKeys.Add(key); else hostKeys.Remove(key); }
		internal static void BeginFrame()
		{
			wasHeld = held; lastMouse = mouse;
			held = hostHeld; mouse = hostMouse;
			down = held && !wasHeld; up = !held && wasHeld;
			lastKeys = keys; keys = new HashSet<KeyCode>(hostKeys);
			if (held || up)
			{
				var ph = down ? TouchPhase.Began : up ? TouchPhase.Ended : mouse != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
				touchArr = new[] { new Touch { fingerId = 0, position = mouse, rawPosition = mouse, deltaPosition = down ? Vector2.zero : (Vector2)(mouse - lastMouse), deltaTime = Time.unscaledDeltaTime, tapCount = 1, phase = ph } };
			}
			else touchArr = new Touch[0];
		}
		internal static void Reset() { hostMouse = mouse = lastMouse = Vector3.zero; hostHeld = held = wasHeld = down = up = false; hostKeys.Clear(); keys = new(); lastKeys = new(); touchArr = new Touch[0]; }
		public static Vector3 mousePosition => mouse;
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static bool GetMouseButton(int b) => b == 0 && held;
		public static bool GetMouseButtonDown(int b) => b == 0 && down;
		public static bool GetMouseButtonUp(int b) => b == 0 && up;
		public static int touchCount => touchArr.Length;
		public static Touch[] touches => (Touch[])touchArr.Clone();
		public static Touch GetTouch(int i) => touchArr[i];
		public static bool touchSupported => true;
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static Vector3 acceleration => Vector3.zero;
		public static bool GetKey(KeyCode k) => keys.Contains(k) || k == KeyCode.Mouse0 && held;
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k) && !lastKeys.Contains(k) || k == KeyCode.Mouse0 && down;
		public static bool GetKeyUp(KeyCode k) => !keys.Contains(k) && lastKeys.Contains(k) || k == KeyCode.Mouse0 && up;
		public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
		public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
		public static bool anyKey => keys.Count > 0 || held;
		public static bool anyKeyDown => keys.Except(lastKeys).Any() || down;
		public static float GetAxis(string axis) => GetAxisRaw(axis);
		public static float GetAxisRaw(string axis) => axis switch
		{
			"Horizontal" => (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0),
			"Vertical" => (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0),
			_ => 0
		};
		public static bool GetButton(string b) => false;
		public static bool GetButtonDown(string b) => false;
		public static bool GetButtonUp(string b) => false;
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

	public struct Resolution { public int width, height, refreshRate; }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
		public static void SetResolution(int w, int h, bool fullscreen, int refreshRate) => SetResolution(w, h, fullscreen);
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { currentResolution };
		public static float dpi => 320;
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
		SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hungarian = Hugarian
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class Application
	{
		static string dataPath_;
		public static string persistentDataPath
		{
			get => dataPath_ ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".gamedata");
			set => dataPath_ = value;
		}
		public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static Action<string> hostOutput = Console.WriteLine;
		public static void HostPrint(string line) => hostOutput?.Invoke(line);
		public static void OpenURL(string url) => HostPrint("open URL: " + url);
		public static bool isFocused { get; private set; } = true;
		public static void SetFocus(bool focus)
		{
			isFocused = focus;
			Engine.Broadcast("OnApplicationPause", !focus);
			Engine.Broadcast("OnApplicationFocus", focus);
		}
		public static void Quit() => HostPrint("quit");
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isMobilePlatform => true;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get; set; } = "com.example.game";
		public static string identifier => bundleIdentifier;
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "Company";
		public static string unityVersion => "5.6.0f3";
		public static int targetFrameRate { get; set; } = 60;
		public static bool runInBackground { get; set; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "5f3a9c1e7b2d4a6f8e0c1b3d5a7f9e2c";
		public static string deviceModel => "Stand-in Phone";
		public static string deviceName => "Stand-in";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => "Android OS 7.0 / API-24";
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
		public static string graphicsDeviceName => "None";
		public static int graphicsShaderLevel => 30;
		public static int processorCount => 4;
		public static bool supportsGyroscope => false;
		public static bool supportsAccelerometer => true;
		public static bool supportsVibration => true;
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
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => D.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => D.ContainsKey(key);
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
					File.AppendAllText(Path.Combine(Application.persistentDataPath, "log.txt"), kind + (m ?? "Null") + "\n");
				}
				catch (IOException) { }
			}
		}
		public static bool isDebugBuild => true;
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogException(Exception e) => Write("Exception: ", e);
		public static void LogException(Exception e, Object context) => Write("Exception: ", e);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void Assert(bool condition) { if (!condition) Write("Assert: ", "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0, bool depthTest = true) { }
		public static void Break() { }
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
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			foreach (var r in registered) if (r.path == path && As(r.asset, type) is Object o) return o;
			foreach (var ext in new[] { ".txt", ".bytes", ".json", ".xml", ".csv", ".wav", ".png", ".jpg" })
				if (As(LoadFile(Path.Combine(Root, path + ext)), type) is Object o) return o;
			return null;
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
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
		public static void UnloadAsset(Object o) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
	public class AsyncOperation : YieldInstruction { public bool isDone => true; public float progress => 1; }

	public struct LayerMask
	{
		static string[] names = new string[32];
		int m;
		public int value { get => m; set => m = value; }
		public static implicit operator int(LayerMask l) => l.m;
		public static implicit operator LayerMask(int i) => new LayerMask { m = i };
		public static void SetLayerName(int layer, string name) => names[layer] = name;
		public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
		public static int GetMask(params string[] layers) { int r = 0; foreach (var n in layers) { int i = NameToLayer(n); if (i >= 0) r |= 1 << i; } return r; }
		internal static void Reset() { names = new string[32]; names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI"; }
		static LayerMask() { Reset(); }
	}

	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum Space { World = 0, Self = 1 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } public RequireComponent(Type t, Type t2, Type t3) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
}
