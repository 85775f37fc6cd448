using Xunit;

// The main menu's buttons, level select's banners and the race they start.
public class MenuTests
{
	[Fact]
	public void EachMainMenuButtonOpensItsScreenAndBackReturns()
	{
		Play.Start();
		string[,] buttons = {{"gIconPlay", "UI_Screen_LevelSelect"}, {"gIconSettings", "UI_Screen_Settings"},
			{"gIconAbout", "UI_Screen_About"}, {"gIconGameServices", "UI_Screen_GameSocial"}};
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Assert.Equal("UI_Screen_MainMenu", Play.Screen());
			Ui.TapWait(buttons[i, 0]);
			Assert.Equal(buttons[i, 1], Play.Screen());
			Ui.TapWait("gIconBack");
		}
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
	}

	[Fact]
	public void GymkhanaBannerStartsARaceLockedBannerNothing()
	{
		Play.Start();
		Race.LevelSelect();
		// The first launch recorded the intro car as the first car, selected and owned: level select shows it.
		Assert.Equal("classic", MGLocalStorage.getString("firstCar", ""));
		Assert.True(GE_GameSettings.isCarOwned(GE_GameSettings.selectedCar));
		string screen = Host.ScreenText();
		Assert.Contains("text \"Classic\"", screen);
		Assert.Contains("text \"0 / 1,000\"", screen);
		Assert.Contains("text \"0 / 6,000\"", screen);

		Assert.False(Ui.Tappable("gForestBanner"));
		Ui.Tap("gGKBanner");
		Assert.True(GE_GameEngine.instance == null);
		Assert.Equal("UI_Screen_LevelLoad", Play.Screen());
		Host.Frames(2);
		Assert.Equal("UI_Screen_Gameplay", Play.Screen());
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.Equal(ENGINE_MODE.intro, e.engineMode);
		Assert.Equal(LEVEL_TYPE.gymkhana, e.levelType);
		Assert.Equal(LEVEL_TYPE.gymkhana, GE_Main.instance.currentLevelType);
		float z = e.activeCar.z;
		Assert.InRange(z, -250f, -240f);
		Host.Frames(10);
		Assert.True(e.activeCar.z > z);
	}

	// A track opens on the total distance (display units) or on its secret flag; the others stay locked.
	[Fact]
	public void DistanceOrSecretFlagOpensATrack()
	{
		Server.Stop();	// offline: no cross-promotion banner over the menus on the later launches
		string dir = Play.Start();
		GE_GameSettings.addToTotalDistance(GE_GameSettings.distanceRequiredForForest * 10 - 10);
		Play.Start(dir);
		Race.LevelSelect();
		Assert.DoesNotMatch(@"sprite gForestBanner \S+ tap", Host.ScreenText());

		GE_GameSettings.addToTotalDistance(10);
		Play.Start(dir);
		Race.LevelSelect("ice");
		string screen = Host.ScreenText();
		Assert.Matches(@"sprite gForestBanner \S+ tap", screen);
		Assert.Contains("text \"1,000 / 3,000\"", screen);
		Assert.DoesNotContain("/ 6,000", screen);
		Ui.Tap("gIceBanner");
		Host.Frames(2);
		Assert.Equal(LEVEL_TYPE.ice, GE_GameEngine.instance.levelType);
	}
}
