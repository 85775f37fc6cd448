// Test helpers: start the game from the placeholder scene, as the host does, in a fresh data folder; tap
// the open screen by name; start, crash and end races.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string NewDir()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	// A start on a save where the tutorial is done, unless fresh; a few frames for the sheets and the menus.
	public static string Start(string dir = null, bool fresh = false)
	{
		dir = dir ?? NewDir();
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		if (!fresh) GE_GameSettings.hasPlayedTutorial = true;
		Host.Start(dir);
		Host.Frames(10);
		return dir;
	}

	public static string Screen()
	{
		return MGMenuSystem.instance.getCurrentScreen().GetType().Name;
	}

	// Frames until the condition holds, at most max; false if it never did.
	public static bool RunUntil(Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++) Host.Frames(1);
		return done();
	}
}

// The open screen as the host prints it (Host.ScreenText): its shown sprites and texts by name, and the
// cross-promotion panel's "banner" and "cross".
public static class Ui
{
	static readonly Regex item = new Regex("^\\s*(?:sprite (?<name>\\S+)|(?<text>text) \"(?<name>.*)\"|panel: \\S+ (?<name>banner)|(?<name>cross)) (?<x>-?\\d+),(?<y>-?\\d+)(?: size \\S+)?(?<tap> tap)?\\r?$", RegexOptions.Multiline);

	static Match[] shown()
	{
		return item.Matches(Host.ScreenText()).Cast<Match>().ToArray();
	}

	static Match find(string name, int nth)
	{
		Match[] all = shown().Where(m => m.Groups["name"].Value == name).ToArray();
		Assert.True(all.Length > nth, name + " not on " + Play.Screen());
		return all[nth];
	}

	public static bool Shows(string name) { return shown().Any(m => m.Groups["name"].Value == name); }

	// Shown and taking taps (a locked banner is shown but doesn't).
	public static bool Tappable(string name) { return shown().Any(m => m.Groups["name"].Value == name && m.Groups["tap"].Success); }

	// The text shown right after the given caption (a settings row's value).
	public static string After(string caption)
	{
		string[] texts = shown().Where(m => m.Groups["text"].Success).Select(m => m.Groups["name"].Value).ToArray();
		return texts[Array.IndexOf(texts, caption) + 1];
	}

	public static Vector3 Pixel(string name, int nth = 0)
	{
		Match m = find(name, nth);
		return new Vector3(int.Parse(m.Groups["x"].Value), int.Parse(m.Groups["y"].Value), 0f);
	}

	// Taps the nth shown sprite or text of that name, as a player would (a sprite must take taps; a text
	// is tapped where it stands, over its button); returns what the phone printed.
	public static string Tap(string name, int nth = 0)
	{
		Match m = find(name, nth);
		Assert.True(m.Groups["tap"].Success || m.Groups["text"].Success, name + " takes no taps on " + Play.Screen());
		return Host.Run("tap " + m.Groups["x"].Value + " " + m.Groups["y"].Value);
	}

	// Tap, then half a second for the screen to settle; returns all that was printed.
	public static string TapWait(string name, int nth = 0)
	{
		return Tap(name, nth) + Host.Run("frames 30");
	}
}

// Races: started directly or through level select, crashed into the barrier, ended on the game over.
public static class Race
{
	// A gymkhana race started by the game itself (online when asked: coins are placed only while the network is verified).
	public static void Start(bool online, int frames)
	{
		if (online) Server.Start(Server.ReadServerURL());
		else Server.Stop();
		Play.Start();
		GE_Main.instance.startLevel(LEVEL_TYPE.gymkhana);
		Host.Frames(frames);
	}

	// From the main menu to level select, the banners slid in.
	public static void LevelSelect(params string[] unlocked)
	{
		foreach (string id in unlocked) MGLocalStorage.setInt("specialUnlock_" + id, 1);
		Ui.Tap("gIconPlay");
		Host.Frames(60);
		Assert.Equal("UI_Screen_LevelSelect", Play.Screen());
	}

	// From the main menu: the race of that banner (desert: key D at level select), run into gameplay
	// (at most that many frames).
	public static GE_GameEngine FromMenu(string banner = "gGKBanner", int frames = 600, params string[] unlocked)
	{
		LevelSelect(unlocked);
		if (banner == null) Host.Key(KeyCode.D);
		else Ui.Tap(banner);
		Host.Frames(2);
		Play.RunUntil(() => GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay, frames);
		return GE_GameEngine.instance;
	}

	// Holds LeftArrow until the car hits a barrier (path: where it stood each frame), then waits
	// out the dead timer (3 s).
	public static void Crash(List<Vector3> path = null)
	{
		Input.SetKey(KeyCode.LeftArrow, true);
		for (int i = 0; i < 600 && GE_GameEngine.instance.activeCar != null; i++) {
			if (path != null) path.Add(GE_GameEngine.instance.activeCar.transform.position);
			Host.Frames(1);
		}
		Input.SetKey(KeyCode.LeftArrow, false);
		Assert.True(GE_GameEngine.instance.activeCar == null);
		Host.Frames(190);
	}

	// A race from the menus run into gameplay, then crashed, to the game over.
	public static void RunToGameover(int frames)
	{
		Assert.Equal(ENGINE_MODE.gameplay, FromMenu(frames: frames).engineMode);
		Host.Frames(60);
		Crash();
		ToGameover();
	}

	// After a crash: past the double-coins offer (when made) to the game over, and a second there.
	public static void ToGameover()
	{
		if (Play.Screen() == "UI_Screen_DoubleCoins") Ui.Tap("gIconClose");
		Assert.True(Play.RunUntil(() => Play.Screen() == "UI_Screen_Gameover", 400));
		Host.Frames(60);
	}

	// The game over's replay: a respawn waits for the player's first touch (here in the steering half) before it drives.
	public static void Respawn()
	{
		Ui.Tap("gBtnplayBase");
		Host.Tap(360, 300);
	}
}
