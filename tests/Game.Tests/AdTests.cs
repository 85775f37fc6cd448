using Xunit;

public class AdTests
{
	// Online, a run with 5 coins or more is offered the doubling; the watched video doubles them.
	[Fact]
	public void WatchedVideoDoublesTheRunsCoins()
	{
		Race.Start(true, 1400);
		Race.Crash();
		int coins = GE_GameEngine.instance.getNumCoinsTotal();
		Assert.Equal("UI_Screen_DoubleCoins", Play.Screen());
		Assert.Contains("ad: rewarded video", Ui.Tap("gIconWatchAd") + Host.Run("frames 2"));
		Assert.Equal("UI_Screen_Gameover", Play.Screen());
		Assert.Equal(2 * coins, GE_GameSettings.numCoins);
	}

	// Replay on the game over: no interstitial too soon after launch; one after enough races once
	// the first-ad time has passed (the race restarts when it closes); none for premium owners.
	[Fact]
	public void InterstitialRules()
	{
		float first = GE_GameSettings.minimumMinutesToShowFirstAd, between = GE_GameSettings.minimumMinutesBetweenAds;
		int races = GE_GameSettings.minimumRacesBetweenAds, dist = GE_GameSettings.minimumDistanceToShowAd;
		try {
			GE_GameSettings.minimumMinutesToShowFirstAd = 10f;
			GE_GameSettings.minimumMinutesBetweenAds = 0f;
			GE_GameSettings.minimumRacesBetweenAds = 1;
			GE_GameSettings.minimumDistanceToShowAd = 0;
			GE_GameSettings.currentNumAdlessRaces = 0;
			Race.Start(false, 10);
			Race.Crash();
			Assert.DoesNotContain("ad: ", Ui.Tap("gBtnplayBase"));
			Assert.Equal("UI_Screen_Gameplay", Play.Screen());

			GE_GameSettings.minimumMinutesToShowFirstAd = 0.05f;	// 3 s of play, passed by now
			Host.Drag(360, 900, 338, 900, 2);
			Race.Crash();
			Assert.Contains("ad: interstitial", Ui.Tap("gBtnplayBase"));
			Assert.Equal("UI_Screen_Gameover", Play.Screen());
			Host.Frames(2);
			Assert.Equal("UI_Screen_Gameplay", Play.Screen());
			Assert.Equal(0, GE_GameSettings.currentNumAdlessRaces);

			Billing.SetPaidForTest("gopremium");
			Host.Drag(360, 900, 338, 900, 2);
			Race.Crash();
			Ui.Tap("gRectangleBtn");
			Host.Frames(2);
			Assert.False(GE_GameSettings.useAds);
			Assert.DoesNotContain("ad: ", Ui.Tap("gBtnplayBase"));
			Assert.Equal("UI_Screen_Gameplay", Play.Screen());
		} finally {
			Billing.SetPaidForTest("gopremium", false);
			GE_GameSettings.minimumMinutesToShowFirstAd = first;
			GE_GameSettings.minimumMinutesBetweenAds = between;
			GE_GameSettings.minimumRacesBetweenAds = races;
			GE_GameSettings.minimumDistanceToShowAd = dist;
		}
	}
}
