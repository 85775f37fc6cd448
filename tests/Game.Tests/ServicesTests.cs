using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void ARunReachesTheLeaderboardAndSigningOutHidesTheServiceButtons()
	{
		string dir = Play.Start();
		Race.RunToGameover(900);
		Assert.Contains("record_gymkhana", MGEncryptor.decrypt(Social.cloudSave));
		Assert.Contains("game services: leaderboard " + (string)Data.leaderboard.best_gym, Ui.Tap("gIconGameOverLeaderboard"));
		Ui.TapWait("gIconGameOverHome");
		Ui.TapWait("gIconPlay");
		long best = MGGameServices.GetAllTimeBest((DLeaderboard)Data.leaderboard.best_gym);
		string s = Host.ScreenText();
		Assert.True(best > 0);
		Assert.True(Regex.Matches(s, "text \"" + best.ToString("n0") + "\"").Count >= 2, s);
		Assert.Contains("text \"Player\"", s);

		Ui.TapWait("gIconBack");
		Ui.TapWait("gIconGameServices");
		Ui.Tap("gBtnGameSocial");
		Host.Frames(60);
		s = Host.ScreenText();
		Assert.DoesNotContain("Achievements", s);
		Assert.DoesNotContain("Leaderboards", s);
		Assert.Contains("text \"Login\"", s);

		// Signed out by hand: no sign-in at the next start until the player logs in again.
		PlayerPrefs.SetString("CrossPromoTime", System.DateTime.UtcNow.ToString());
		PlayerPrefs.Save();
		Play.Start(dir);
		Assert.False(MGGameServices.isReady);
		Ui.TapWait("gIconGameServices");
		Ui.Tap("gBtnGameSocial");
		Host.Frames(60);
		Assert.Contains("text \"Logout\"", Host.ScreenText());
		Assert.Contains("game services: achievements", Ui.Tap("Achievements"));
	}

	// The boards hold the distance as the game shows it (795 raw is 80), and level select opened again within
	// a minute of the last refresh shows the bests already loaded.
	[Fact]
	public void TheBoardsShowTheDistanceAsShownAlsoOnReopening()
	{
		Play.Start();
		Race.FromMenu().setDistanceRecord(795);
		GE_Main.instance.closeGame(true, true);
		Host.Frames(60);
		Assert.Equal(3, Regex.Matches(Host.ScreenText(), "text \"80\"").Count);
		Ui.TapWait("gIconBack");
		Ui.TapWait("gIconPlay");
		Assert.Equal(3, Regex.Matches(Host.ScreenText(), "text \"80\"").Count);
	}

	[Fact]
	public void AboutOpensEachLinkAndSetsTheCreditsAchievement()
	{
		Play.Start();
		Ui.TapWait("gIconAbout");
		foreach (string logo in new[] {"gLogoYT", "gLogoFB", "gLogoTwitter", "gLogoCALVAVEXSite"})
			Assert.Contains("open URL: http", Ui.Tap(logo));
		Ui.TapWait("gIconBack");
		Ui.TapWait("gIconGameServices");
		Assert.Contains((string)Data.achievement.view_credits, Ui.Tap("Achievements"));
	}
}
