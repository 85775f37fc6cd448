/*
 * Checks that a fresh launch starts the tutorial race, and that with hasPlayedTutorial set a
 * relaunch opens the main menu without a game engine.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstLaunchRunsTheTutorialThenTheMainMenu()
	{
		string dir = Play.Start(fresh: true);
		Assert.Equal("UI_Screen_Gameplay", Play.Screen());
		Assert.Equal(LEVEL_TYPE.tutorial, GE_GameEngine.instance.levelType);
		Assert.NotNull(GE_GameEngine.instance.activeCar);

		GE_GameSettings.hasPlayedTutorial = true;
		Play.Start(dir);
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
		Assert.True(GE_GameEngine.instance == null);
	}
}
