using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void ARunReachesTheLeaderboardAndSigningOutHidesTheServiceButtons()
	{
		string dir = Play.Start();
		ProgressTests.StartRace();
		ProgressTests.Crash();
		ServerTests.TapAt("gIconGameOverHome");
		Host.Frames(30);
		ServerTests.TapAt("gIconPlay");
		Host.Frames(30);
		long best = MGGameServices.GetAllTimeBest((DLeaderboard)Data.leaderboard.best_gym);
		string s = Host.ScreenText();
		Assert.True(best > 0);
		Assert.True(Regex.Matches(s, "text \"" + best.ToString("n0") + "\"").Count >= 2, s);
		Assert.Contains("text \"Player\"", s);

		ServerTests.TapAt("gIconBack");
		Host.Frames(30);
		ServerTests.TapAt("gIconGameServices");
		Host.Frames(30);
		ServerTests.TapAt("gBtnGameSocial");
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
		ServerTests.TapAt("gIconGameServices");
		Host.Frames(30);
		ServerTests.TapAt("gBtnGameSocial");
		Host.Frames(60);
		Assert.Contains("text \"Logout\"", Host.ScreenText());
		Assert.Contains("game services: achievements", ServerTests.TapAt("text \"Achievements\""));
	}

	[Fact]
	public void AboutOpensEachLinkAndSetsTheCreditsAchievement()
	{
		Play.Start();
		ServerTests.TapAt("gIconAbout");
		Host.Frames(30);
		foreach (string logo in new[] {"gLogoYT", "gLogoFB", "gLogoTwitter", "gLogoCALVAVEXSite"})
			Assert.Contains("open URL: http", ServerTests.TapAt(logo));
		IAchievement[] got = null;
		Social.LoadAchievements(a => got = a);
		Assert.Contains(got, a => a.id == (string)Data.achievement.view_credits && a.completed);
	}
}
