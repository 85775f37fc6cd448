using UnityEngine;
using Xunit;

public class CrashTests
{
	[Fact]
	public void BarrierCrashEndsOnGameoverWithDistanceAndCoinsBanked()
	{
		Race.Start(true, 1400);
		Race.Crash();
		int coins = GE_GameEngine.instance.getNumCoinsTotal(), raw = (int)GE_GameEngine.instance.getPlayerDist();
		Assert.Equal("UI_Screen_DoubleCoins", Play.Screen());
		Ui.Tap("gIconClose");
		string shown = Host.ScreenText();
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.Contains("text \"" + Mathf.Round(raw / 10f).ToString("n0") + "\"", shown);
		Assert.Contains("text \"NEW RECORD\"", shown);
		Assert.Contains("text \"0\"", shown);	// the count-up starts from the balance before the run
		Assert.Equal(coins, GE_GameSettings.numCoins);
		Assert.Equal(raw, GE_GameSettings.getDistanceRecord(LEVEL_TYPE.gymkhana));
		Assert.Equal(raw, GE_GameSettings.totalDistance);
		Assert.Equal(1, GE_GameSettings.totalDeaths);
		Host.Frames(140 + 10 * coins);	// 2.1 s, then a coin each 0.15 s
		Assert.Contains("text \"" + coins + "\"", Host.ScreenText());
	}

	// A shorter run keeps the record and shows no badge; replay respawns without the intro;
	// remove ads answers unpaid and can be tapped again; home opens the main menu.
	[Fact]
	public void ShorterRunKeepsTheRecord()
	{
		Race.Start(false, 600);
		Race.Crash();
		float record = GE_GameSettings.getDistanceRecord(LEVEL_TYPE.gymkhana);
		Race.Respawn();
		Assert.Equal(ENGINE_MODE.gameplay, GE_GameEngine.instance.engineMode);
		Assert.True(GE_GameEngine.instance.activeCar.transform.position.z < 10f);
		Race.Crash();
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.True(GE_GameEngine.instance.getPlayerDist() < record);
		Assert.Equal(record, GE_GameSettings.getDistanceRecord(LEVEL_TYPE.gymkhana));
		Assert.DoesNotContain("NEW RECORD", Host.ScreenText());
		Assert.Contains("billing: Remove Ads unpaid", Ui.Tap("gRectangleBtn") + Host.Run("frames 2"));
		Assert.Contains("billing: Remove Ads unpaid", Ui.Tap("gRectangleBtn") + Host.Run("frames 2"));
		Assert.True(GE_GameSettings.useAds);
		Ui.Tap("gIconGameOverHome");
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
	}

	// The first run past the forest's distance announces it, continues to the game over, and
	// opens the track; the next run is not announced again.
	[Fact]
	public void PassingTheForestDistanceUnlocksItOnce()
	{
		Race.Start(false, 10);
		GE_GameSettings.addToTotalDistance(GE_GameSettings.distanceRequiredForForest * 10 - 50);
		Host.Frames(300);
		Race.Crash();
		Assert.Equal("UI_Screen_Notification", Play.Screen());
		Assert.Contains("text \"Forest Road\"", Host.ScreenText());
		Ui.Tap("gIconNext");
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Race.Respawn();
		Race.Crash();
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Ui.Tap("gIconGameOverHome");
		MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>();
		Host.Frames(60);
		Assert.Contains("sprite gForestBanner 360,694 tap", Host.ScreenText());
	}
}
