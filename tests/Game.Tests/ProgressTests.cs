/*
 * Checks that the first mission pays its 25 coins only once, and that the mission number, coins,
 * deaths, distance and selected car come back after a restart on the same data folder.
 */
using System.IO;
using Xunit;

public class ProgressTests
{
	// Coins lie on the track only while the network is verified.
	public ProgressTests() { Server.Start(Server.ReadServerURL()); }

	[Fact]
	public void AMissionPaysOnceAndProgressIsReadInTheNextStart()
	{
		string dir = Play.Start();
		Race.RunToGameover(900);
		Assert.Equal(1, GE_GameSettings.getMissionNum());
		Ui.TapWait("gBtnplayBase");
		Host.Drag(360, 900, 400, 900, 2);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.True(Play.RunUntil(() => GE_GameSettings.getMissionNum() == 2, 1500));
		Assert.Equal(25, e.getNumCoinsFromMission());
		// More frames later, the mission reward has not been paid a second time.
		Host.Frames(120);
		Assert.Equal(25, e.getNumCoinsFromMission());
		Race.Crash();
		Race.ToGameover();

		int coins = GE_GameSettings.numCoins, deaths = GE_GameSettings.totalDeaths;
		long dist = GE_GameSettings.totalDistance;
		Assert.True(coins >= 25 && deaths == 2 && dist > 0);
		// The coin count is not stored under its plain name in save.dat.
		Assert.DoesNotContain("numCoins", File.ReadAllText(Path.Combine(dir, "save.dat")));

		// A launch on a fresh folder comes first, so the values checked next must be read back
		// from dir.
		Play.Start();
		Play.Start(dir);
		Assert.Equal(2, GE_GameSettings.getMissionNum());
		Assert.Equal(coins, GE_GameSettings.numCoins);
		Assert.Equal(deaths, GE_GameSettings.totalDeaths);
		Assert.Equal(dist, GE_GameSettings.totalDistance);
		Assert.Equal("classic", GE_GameSettings.selectedCar);
	}
}
