/*
 * Checks, against a test server, that a reachable server verifies the network and the timer, and
 * that the cross-promotion banner stays shut on a first launch and opens on the next launch in the
 * same data directory. It also checks how the banner goes away: through its cross, through a tap
 * on the banner itself, or when a race starts. Each test relaunches with the directory returned by
 * its first Play.Start, so later launches see the PlayerPrefs stored by earlier ones.
 */
using UnityEngine;
using Xunit;

public class ServerTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test begins with the server running.
	/// </summary>
	public ServerTests() { Server.Start(Server.ReadServerURL()); }

	[Fact]
	public void ServerUpVerifiesTheNetworkAndTheBannerOpensOnASecondLaunchAndClosesThroughTheCross()
	{
		string dir = Play.Start();
		Host.Frames(40);
		Assert.True(NetChecker.Instance.isNetVerified());
		Assert.True(GE_Timer.instance.statusOk());
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);

		Play.Start(dir);
		Host.Frames(40);
		Assert.True(CALVAVEX_CrossPromotion.IsBannerOpen);
		// While the banner is open the game is paused with a timeScale of 0; closing it brings the
		// timeScale back to 1.
		Assert.Equal(0f, Time.timeScale);
		// The cross closes the banner without opening its link, so the tap's output must not
		// mention opening a URL.
		Assert.DoesNotContain("open URL", Ui.Tap("cross"));
		Host.Frames(30);
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		Assert.Equal(1f, Time.timeScale);

		// A view time an hour old still falls inside the cooldown, so this third launch must show
		// no banner.
		string viewed = System.DateTime.UtcNow.AddHours(-1).ToString();
		PlayerPrefs.SetString("CrossPromoTime", viewed);
		Play.Start(dir);
		Host.Frames(40);
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		Assert.Equal(viewed, PlayerPrefs.GetString("CrossPromoTime"));	// a launch inside the cooldown doesn't restart it
	}

	[Fact]
	public void ServerDownLeavesTheNetworkUnverifiedAndShowsNoBanner()
	{
		Server.Stop();
		// The finally block starts the server again even when an assertion fails, so a failure
		// here does not leave later tests without it.
		try {
			string dir = Play.Start();
			Play.Start(dir);
			Host.Frames(40);
			Assert.False(NetChecker.Instance.isNetVerified());
			Assert.False(GE_Timer.instance.statusOk());
			Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		} finally {
			Server.Start(Server.ReadServerURL());
		}
	}

	// A tap inside the banner, off the cross, opens the link and closes it; a race started under it, or under its download, aborts it.
	[Fact]
	public void TappingTheBannerOpensTheLinkAndARaceAbortsIt()
	{
		string dir = Play.Start();
		Play.Start(dir);
		Host.Frames(40);
		Assert.Contains("open URL: https://", Ui.Tap("banner"));
		Host.Frames(30);
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);

		// Clearing the stored view time removes the cooldown, so the next launch opens the banner
		// again.
		PlayerPrefs.DeleteKey("CrossPromoTime");
		Play.Start(dir);
		Host.Frames(40);
		Assert.True(CALVAVEX_CrossPromotion.IsBannerOpen);
		GE_Main.instance.startLevel(LEVEL_TYPE.gymkhana);
		Host.Frames(30);
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		Assert.Equal(1f, Time.timeScale);

		// A race started while the image is still downloading: no banner opens over it.
		PlayerPrefs.DeleteKey("CrossPromoTime");
		// Deleting the log means the wait below matches only this launch's "Checking for cross
		// promotions" line, so the race starts right after the check begins and before any banner
		// has opened.
		System.IO.File.Delete(System.IO.Path.Combine(dir, "log.txt"));
		Host.Start(dir);
		Assert.True(Play.RunUntil(() => System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "log.txt")).Contains("Checking for cross promotions"), 40));
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		GE_Main.instance.startLevel(LEVEL_TYPE.gymkhana);
		Host.Frames(30);
		Assert.False(CALVAVEX_CrossPromotion.IsBannerOpen);
		Assert.Equal(1f, Time.timeScale);
	}
}
