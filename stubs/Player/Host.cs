// The host (stands in for the phone running the game): starts the placeholder scene, runs frames only
// when told, feeds touches and keys, and prints what is on screen and in the 3D view. The Player program
// and the tests drive the game through this class.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public static GameObject main;

	// Fresh engine, data folder and scene, then the first frame. Returns what the stand-ins printed.
	public static string Start(string dataDir, bool webDemo = false)
	{
		Engine.Reset();
		PluginPump.Reset();
		Directory.CreateDirectory(dataDir);
		Application.persistentDataPath = dataDir;
		CALVAVEX_CrossPromotion.Instance = null;
		CALVAVEX_CrossPromotion.IsBannerOpen = false;
		// A new launch: analytics on until the web demo turns them off.
		typeof(GE_Analytics).GetField("_enabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
		return capture(() => {
			main = Scene.Build(webDemo);
			Engine.Step();
		});
	}

	// Runs one command line (DESIGN.md "The host") and returns the text printed while it ran.
	public static string Run(string line)
	{
		string[] a = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return string.Empty;
		return capture(() => {
			switch (a[0]) {
				case "frames": Frames(num(a, 1, 1)); break;
				case "screen": print(ScreenText()); break;
				case "world": print(WorldText()); break;
				case "tap": Tap(num(a, 1, 0), num(a, 2, 0)); break;
				case "drag": Drag(num(a, 1, 0), num(a, 2, 0), num(a, 3, 0), num(a, 4, 0), num(a, 5, 10)); break;
				case "key":
					KeyCode k;
					if (a.Length > 1 && Enum.TryParse(a[1], true, out k)) Key(k, num(a, 2, 1));
					else print("unknown key: " + (a.Length > 1 ? a[1] : string.Empty));
					break;
				case "type": Type(line.Trim().Length > 5 ? line.Trim().Substring(5) : string.Empty); break;
				case "dialog": Dialog(a.Length > 1 && a[1] == "ok"); break;
				case "focus": Focus(a.Length > 1 && a[1] == "on"); break;
				case "quit": Quit(); break;
				default: print("unknown command: " + line.Trim()); break;
			}
		});
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step();
	}

	// Touch down at x,y for one frame, up on the next.
	public static void Tap(float x, float y)
	{
		Vector3 p = new Vector3(x, y, 0f);
		Input.SetMouse(p, true);
		Engine.Step();
		Input.SetMouse(p, false);
		Engine.Step();
	}

	// Touch down at x1,y1, move to x2,y2 over n frames, release.
	public static void Drag(float x1, float y1, float x2, float y2, int n)
	{
		Input.SetMouse(new Vector3(x1, y1, 0f), true);
		Engine.Step();
		for (int i = 1; i <= n; i++) {
			float t = (float)i / n;
			Input.SetMouse(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0f), true);
			Engine.Step();
		}
		Input.SetMouse(new Vector3(x2, y2, 0f), false);
		Engine.Step();
	}

	// Holds a key for n frames, then releases it on one more frame.
	public static void Key(KeyCode key, int n = 1)
	{
		Input.SetKey(key, true);
		Frames(n);
		Input.SetKey(key, false);
		Engine.Step();
	}

	public static void Type(string text)
	{
		TouchScreenKeyboard.HostType(text, false);
		Engine.Step();
		TouchScreenKeyboard.HostType(text);
		Engine.Step();
	}

	public static void Dialog(bool ok)
	{
		if (!NativeDialogs.Answer(ok)) print("no dialog open");
		Engine.Step();
	}

	public static void Focus(bool on)
	{
		Application.SetFocus(on);
		Engine.Step();
	}

	// Progress is written through MGLocalStorage as it is set; this flushes PlayerPrefs too.
	public static void Quit()
	{
		PlayerPrefs.Save();
	}

	// The open UI screen: its class, then each shown text and sprite under it at its pixel position
	// (x from left, y from bottom), "tap" when it takes taps; then the cross-promotion panel when open.
	public static string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		MGMenuSystem menus = MGMenuSystem.instance;
		MGUIScreenBase screen = menus != null ? menus.getCurrentScreen() : null;
		if (screen == null) {
			sb.AppendLine("screen: none");
		} else {
			sb.AppendLine("screen: " + screen.GetType().Name);
			walk(screen.transform, menus.uiCam, sb);
		}
		if (CALVAVEX_CrossPromotion.IsBannerOpen && CALVAVEX_CrossPromotion.Instance != null) {
			Camera cam = CALVAVEX_CrossPromotion.Instance.GetComponent<Camera>();
			Transform box = CALVAVEX_CrossPromotion.Instance.transform.GetChild(0);
			Transform quad = box.GetChild(0);
			sb.AppendLine("panel: CrossPromotionPanel banner " + px(cam, quad.position) + " size " +
				(int)(quad.localScale.x * Screen.height) + "x" + (int)(quad.localScale.y * Screen.height) + " tap");
			sb.AppendLine("  cross " + px(cam, box.GetChild(2).position) + " tap");
		}
		return sb.ToString();
	}

	private static void walk(Transform t, Camera cam, StringBuilder sb)
	{
		foreach (Transform child in t) {
			if (!child.gameObject.activeInHierarchy) continue;
			MGBaseObject o = child.GetComponent<MGBaseObject>();
			MGTextField tf = o as MGTextField;
			string item = o == null || !o.isShown() ? null : tf != null && tf.uText != null ?
				(tf.uText.text != string.Empty ? "text \"" + tf.uText.text.Replace("\n", "\\n") + "\"" : null) :
				!string.IsNullOrEmpty(o.spriteName) ? "sprite " + o.spriteName : null;
			if (item != null) sb.AppendLine("  " + item + " " + px(cam, child.position) + (o.interaction != null ? " tap" : string.Empty));
			walk(child, cam, sb);
		}
	}

	private static string px(Camera cam, Vector3 world)
	{
		Vector3 p = cam.WorldToScreenPoint(world);
		return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
	}

	// The engine mode, the active car's position and heading, and the pieces, coins and props near it.
	public static string WorldText()
	{
		StringBuilder sb = new StringBuilder();
		GE_GameEngine e = GE_GameEngine.instance;
		if (e == null) {
			sb.AppendLine("world: no race");
			return sb.ToString();
		}
		sb.AppendLine("world: mode " + e.engineMode + ", level " + e.levelType + ", distance " + e.getDisplayPlayerDist() + ", coins " + e.getNumCoinsCollected());
		GE_PlayerCar car = e.activeCar;
		Vector3 at = car != null ? car.transform.position : e.gameCamera.transform.position;
		if (car != null) {
			sb.AppendLine("car " + car.carDataID + " at " + v(at) + " heading " + f(car.transform.eulerAngles.y) + (e.isOnTrack ? " on road" : " off road"));
		} else {
			sb.AppendLine("car: none, camera at " + v(at));
		}
		foreach (GE_TrackPiece p in UnityEngine.Object.FindObjectsOfType<GE_TrackPiece>()) {
			float dz = p.transform.position.z - at.z;
			if (dz > -300f && dz < 500f) sb.AppendLine("piece " + p.name + " z " + f(p.rearExit.transform.position.z) + " to " + f(p.forwardExit.transform.position.z));
		}
		foreach (GE_Coin c in UnityEngine.Object.FindObjectsOfType<GE_Coin>()) {
			if (Mathf.Abs(c.transform.position.z - at.z) < 150f) sb.AppendLine("coin at " + v(c.transform.position));
		}
		foreach (GE_BoomGate g in UnityEngine.Object.FindObjectsOfType<GE_BoomGate>()) {
			if (Mathf.Abs(g.transform.position.z - at.z) < 150f) sb.AppendLine("boom gate z " + f(g.transform.position.z) + " angle " + f(Mathf.DeltaAngle(0f, g.transform.eulerAngles.z)));
		}
		foreach (GE_IceCreamCarticle b in UnityEngine.Object.FindObjectsOfType<GE_IceCreamCarticle>()) {
			if (Mathf.Abs(b.transform.position.z - at.z) < 150f) sb.AppendLine("ice cream z " + f(b.transform.position.z) + (b.transform.GetChild(0).gameObject.activeSelf ? " splatted" : " whole"));
		}
		return sb.ToString();
	}

	private static string f(float x) { return x.ToString("0.0", CultureInfo.InvariantCulture); }
	private static string v(Vector3 p) { return f(p.x) + "," + f(p.y) + "," + f(p.z); }

	private static int num(string[] a, int i, int def)
	{
		return a.Length > i ? (int)float.Parse(a[i], CultureInfo.InvariantCulture) : def;
	}

	private static void print(string text)
	{
		foreach (string l in text.TrimEnd('\n', '\r').Split('\n')) Application.HostPrint(l.TrimEnd('\r'));
	}

	// Collects everything printed through Application.HostPrint while the action runs.
	private static string capture(Action action)
	{
		StringBuilder sb = new StringBuilder();
		Action<string> old = Application.hostOutput;
		Application.hostOutput = l => sb.AppendLine(l);
		try {
			action();
		} finally {
			Application.hostOutput = old;
		}
		return sb.ToString();
	}
}
