using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ReplayTests
{
	// Holds a finger on the scrub bar at 0 (left end) or 1 (right end) for a frame.
	static Vector3 scrub(float point)
	{
		foreach (MGBaseObject o in MGMenuSystem.instance.getCurrentScreen().objects) {
			if (o == null || o.spriteName != "gScrubBar") continue;
			Vector3 end = o.transform.position + new Vector3((point - 0.5f) * 1.2f * o.worldW, 0f, 0f);
			Input.SetMouse(MGMenuSystem.instance.uiCam.WorldToScreenPoint(end), true);
			Host.Frames(1);
		}
		return GE_GameEngine.instance.activeCar.transform.position;
	}

	// A long run without sharing opens the replay itself; its car stands where the run's car stood
	// 180 frames before the crash (point 0) and at the crash (point 1).
	[Fact]
	public void FinishedRunReplaysItsLastFrames()
	{
		Race.Start(false, 0);
		MGLocalStorage.setInt("numRacesWithoutSharing", 3);
		List<Vector3> path = new List<Vector3>();
		for (int i = 0; i < 1550; i++) {
			path.Add(GE_GameEngine.instance.activeCar.transform.position);
			Host.Frames(1);
		}
		Race.Crash(path);
		Assert.Equal("UI_Screen_Replay", Play.Screen());
		Host.Frames(30);
		Assert.Equal(path[path.Count - 1], scrub(1f));
		Assert.Equal(path[path.Count - 180], scrub(0f));
		Input.SetMouse(Vector3.zero, false);
		Host.Frames(1);
		Ui.Tap("gIconClose");
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.Equal(0, GE_GameSettings.numCoins);
	}

	// Share hands the distance to the phone and pays 100 coins; again in the same period it pays
	// nothing, and close pays nothing.
	[Fact]
	public void SharingPaysOncePerPeriod()
	{
		Race.Start(false, 300);
		Race.Crash();
		int distance = GE_GameEngine.instance.getDisplayPlayerDist();
		Ui.Tap("gIconGameOverShare_android");
		Assert.Equal("UI_Screen_Replay", Play.Screen());
		string printed = Ui.Tap("gIconShare");
		Assert.Contains("share: ", printed);
		Assert.Contains(distance + "m", printed);
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.Equal(100, GE_GameSettings.numCoins);
		Assert.Equal(1, MGLocalStorage.getInt("hasUsedReplay", 0));
		Assert.DoesNotContain("Share +", Host.ScreenText());

		Ui.Tap("gIconGameOverShare_android");
		Ui.Tap("gIconShare");
		Ui.Tap("gIconGameOverShare_android");
		Ui.Tap("gIconClose");
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.Equal(100, GE_GameSettings.numCoins);
	}
}
