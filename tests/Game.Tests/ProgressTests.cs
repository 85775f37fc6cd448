using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	// Coins lie on the track only while the network is verified.
	public ProgressTests() { Server.Start(Server.ReadServerURL()); }

	// From the main menu: a race on the gymkhana track, driven past its intro.
	public static GE_GameEngine StartRace()
	{
		ServerTests.TapAt("gIconPlay");
		Host.Frames(30);
		ServerTests.TapAt("gGKBanner");
		Assert.True(TutorialTests.RunUntil(() => GE_GameEngine.instance != null && GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay, 900));
		Host.Frames(60);
		return GE_GameEngine.instance;
	}

	// Steers into the barrier and waits for the game over (past the double-coins offer).
	public static void Crash()
	{
		Host.Key(KeyCode.LeftArrow, 60);
		Func<string, bool> at = s => TutorialTests.RunUntil(() => Play.Screen() == s, 400);
		if (!at("UI_Screen_Gameover")) {
			Assert.Equal("UI_Screen_DoubleCoins", Play.Screen());
			ServerTests.TapAt("gIconClose");
			Assert.True(at("UI_Screen_Gameover"));
		}
		Host.Frames(60);
	}

	[Fact]
	public void AMissionPaysOnceAndProgressIsReadInTheNextStart()
	{
		string dir = Play.Start();
		StartRace();
		Crash();
		Assert.Equal(1, GE_GameSettings.getMissionNum());
		ServerTests.TapAt("gBtnplayBase");
		Host.Frames(30);
		Host.Drag(360, 900, 400, 900, 2);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.True(TutorialTests.RunUntil(() => GE_GameSettings.getMissionNum() == 2, 1500));
		Assert.Equal(25, e.getNumCoinsFromMission());
		Host.Frames(120);
		Assert.Equal(25, e.getNumCoinsFromMission());
		Crash();

		int coins = GE_GameSettings.numCoins, deaths = GE_GameSettings.totalDeaths;
		long dist = GE_GameSettings.totalDistance;
		Assert.True(coins >= 25 && deaths == 2 && dist > 0);
		Assert.DoesNotContain("numCoins", File.ReadAllText(Path.Combine(dir, "save.dat")));

		Play.Start();
		Play.Start(dir);
		Assert.Equal(2, GE_GameSettings.getMissionNum());
		Assert.Equal(coins, GE_GameSettings.numCoins);
		Assert.Equal(deaths, GE_GameSettings.totalDeaths);
		Assert.Equal(dist, GE_GameSettings.totalDistance);
		Assert.Equal("classic", GE_GameSettings.selectedCar);
	}
}
