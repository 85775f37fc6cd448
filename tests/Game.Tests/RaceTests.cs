using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A race on each track, its steering, coins, pause and focus rules, the track-side props, the web demo.
public class RaceTests
{
	// A race started from level select with every track open (desert: key D there), run into gameplay
	// (at most that many frames).
	static GE_GameEngine race(string banner = "gGKBanner", int frames = 600)
	{
		return Race.FromMenu(banner, frames, "forest", "city", "ice");
	}

	[Theory]
	[InlineData("gGKBanner", LEVEL_TYPE.gymkhana, "gymkhana_")]
	[InlineData("gForestBanner", LEVEL_TYPE.forest, "forest_")]
	[InlineData("gCityBanner", LEVEL_TYPE.city, "city_")]
	[InlineData("gIceBanner", LEVEL_TYPE.ice, "ice_")]
	[InlineData(null, LEVEL_TYPE.desert, "desert_")]
	public void ARaceRunsOnEachTrack(string banner, LEVEL_TYPE type, string pieces)
	{
		Play.Start();
		GE_GameEngine e = race(banner);
		Assert.Equal(type, e.levelType);
		Assert.Equal(ENGINE_MODE.gameplay, e.engineMode);
		Assert.Equal(e.currentLevel.musicID, MGSoundManager.instance.currentMusic);
		GE_TrackPiece[] before = Object.FindObjectsOfType<GE_TrackPiece>();
		Assert.All(before, p => Assert.StartsWith(pieces, p.name));
		float ahead = before.Max(p => p.forwardExit.transform.position.z), z = e.activeCar.z;
		int dist = e.getDisplayPlayerDist();

		Host.Frames(400);
		Assert.True(e.carAlive);
		Assert.True(e.activeCar.z > z + 200f);
		Assert.True(e.getDisplayPlayerDist() > dist + 20);
		Assert.Contains(before, p => p == null);
		Assert.Contains(Object.FindObjectsOfType<GE_TrackPiece>(), p => p.forwardExit.transform.position.z > ahead);
		Assert.Contains("text \"" + e.getDisplayPlayerDist() + "\"", Host.ScreenText());
	}

	// A drag in the lower half steers (mirrored by the flip-controls setting), a tap in the upper half
	// does not; the left arrow turns left, into the barrier.
	[Fact]
	public void TouchAndKeysSteer()
	{
		float[] headings = new float[2];
		for (int flip = 0; flip < 2; flip++) {
			Play.Start();
			MGLocalStorage.setInt("invertSteer", 1 - flip);
			GE_GameEngine e = race();
			Host.Tap(360, 1000);
			Host.Frames(5);
			Assert.Equal(0f, e.activeCar.transform.eulerAngles.y);
			Host.Drag(360, 300, 340, 300, 5);
			headings[flip] = Mathf.DeltaAngle(0f, e.activeCar.transform.eulerAngles.y);
			Assert.True(e.carAlive);
		}
		Assert.True(headings[0] > 1f && headings[1] < -1f, headings[0] + " " + headings[1]);

		Play.Start();
		GE_GameEngine e2 = race();
		Host.Key(KeyCode.LeftArrow, 5);
		Assert.InRange(Mathf.DeltaAngle(0f, e2.activeCar.transform.eulerAngles.y), -90f, -5f);
		Host.Key(KeyCode.LeftArrow, 30);
		Assert.False(e2.carAlive);
	}

	// Coins are placed only while the network is verified: driving through them counts them, quick
	// pickups show a combo.
	[Fact]
	public void CoinsNeedTheServerAndCountWithACombo()
	{
		Server.Stop();
		Play.Start();
		race();
		Host.Frames(300);
		Assert.Empty(Object.FindObjectsOfType<GE_Coin>());

		Assert.True(Server.Start(Server.ReadServerURL()));
		Play.Start();
		GE_GameEngine e = race();
		Assert.True(NetChecker.Instance.isNetVerified());
		bool combo = false;
		for (int i = 0; i < 600 && !combo; i++) {
			Host.Frames(1);
			combo = Host.ScreenText().Contains("text \"x2\"");
		}
		Assert.True(combo);
		Assert.Contains("text \"" + e.getNumCoinsCollected() + "\"", Host.ScreenText());
	}

	[Fact]
	public void BackPausesThePauseGraphicResumesHomeLeaves()
	{
		Play.Start();
		GE_GameEngine e = race();
		Ui.Tap("gIconBack");
		Vector3 at = e.activeCar.transform.position;
		Host.Frames(60);
		Assert.Equal(ENGINE_MODE.paused, e.engineMode);
		Assert.Equal(at, e.activeCar.transform.position);

		Ui.Tap("gPauseGraphic");
		Host.Frames(10);
		Assert.Equal(ENGINE_MODE.gameplay, e.engineMode);
		Assert.True(e.activeCar.z > at.z + 5f);

		Ui.Tap("gIconBack");
		Ui.Tap("gIconGameOverHome");
		Host.Frames(2);
		Assert.Equal("UI_Screen_LevelSelect", Play.Screen());
		Assert.True(GE_GameEngine.instance == null);
	}

	// Focus regained during a race: the world all but stops for the 3-2-1-DRIVE count-in, then runs again.
	[Fact]
	public void FocusRegainedCountsIn()
	{
		Play.Start();
		GE_GameEngine e = race();
		Host.Focus(false);
		Host.Focus(true);
		Assert.Contains("text \"3\"", Host.ScreenText());
		float z = e.activeCar.z;
		Host.Frames(60);
		Assert.Contains("text \"2\"", Host.ScreenText());
		Assert.InRange(e.activeCar.z - z, 0f, 1f);
		bool drive = false;
		for (int i = 0; i < 70 && !drive; i++) {
			Host.Frames(1);
			drive = Host.ScreenText().Contains("text \"DRIVE\"");
		}
		Assert.True(drive);
		Host.Frames(140);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(e.activeCar.z > z + 50f);
	}

	// A saved trailer camera mode (1 to 5) keeps the race in its intro; past 5 the chase camera takes it into gameplay.
	[Fact]
	public void SavedCameraModeIsUsed()
	{
		Play.Start();
		MGLocalStorage.setInt("cameraMode", 4);
		Assert.Equal(ENGINE_MODE.intro, race().engineMode);
		Play.Start();
		MGLocalStorage.setInt("cameraMode", 7);
		Assert.Equal(ENGINE_MODE.gameplay, race().engineMode);
	}

	// The nearest prop of that kind ahead of the car, driving on until a piece with one comes up.
	static T Ahead<T>(GE_GameEngine e, float margin) where T : Component
	{
		for (int i = 0; i < 300; i++) {
			T t = Object.FindObjectsOfType<T>().Where(g => g.transform.position.z > e.activeCar.z + margin).OrderBy(g => g.transform.position.z).FirstOrDefault();
			if (t != null) return t;
			Host.Frames(10);
		}
		return null;
	}

	// The boom gate lifts as the car comes within 50 along z; the ice-cream blob splats harmlessly along its flight; the car stays shown.
	[Fact]
	public void CityGateLiftsAndBlobSplats()
	{
		Play.Start();
		GE_GameEngine e = race("gCityBanner", 2);
		GE_BoomGate gate = Ahead<GE_BoomGate>(e, 60f);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, gate.transform.eulerAngles.z), 1);
		while (e.activeCar.z < gate.transform.position.z) Host.Frames(1);
		Assert.True(Mathf.DeltaAngle(0f, gate.transform.eulerAngles.z) < -80f);

		GE_IceCreamCarticle blob = Ahead<GE_IceCreamCarticle>(e, 5f);
		blob.GetComponent<Rigidbody>().velocity = Vector3.right * 3f;
		while (e.activeCar.z < blob.transform.position.z + 5f) Host.Frames(1);
		Assert.True(blob.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(blob.GetComponent<MeshRenderer>().enabled);
		Assert.True(blob.transform.GetChild(0).forward.x > 0.99f);	// the splat lies along the blob's flight
		Assert.True(e.carAlive);
		Assert.True(e.activeCar.visible);
	}

	// The web demo: straight into a race on the ground with no track, steerable, analytics off.
	[Fact]
	public void WebDemoStartsSteerableWithoutTrackOrAnalytics()
	{
		string dir = Play.NewDir();
		Host.Start(dir, true);
		Host.Frames(60);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.Equal("UI_Screen_Gameplay", Play.Screen());
		Assert.Equal(LEVEL_TYPE.gymkhana, e.levelType);
		Assert.Empty(Object.FindObjectsOfType<GE_TrackPiece>());
		Host.Key(KeyCode.RightArrow, 10);
		Host.Frames(20);
		Assert.True(e.activeCar.x > 1f);
		Assert.Equal(0, e.getDisplayPlayerDist());
		Assert.DoesNotContain("analytics", File.ReadAllText(Path.Combine(dir, "log.txt")));
	}
}
