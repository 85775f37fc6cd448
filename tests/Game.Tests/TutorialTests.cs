using UnityEngine;
using Xunit;

public class TutorialTests
{
	[Fact]
	public void StayingOnTheRoadPassesTheTutorialAndSavesIt()
	{
		string dir = Play.Start(fresh: true);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.Equal(12, e.tutorialSecondsRemaining);
		Assert.True(Play.RunUntil(() => e.engineMode == ENGINE_MODE.gameplay, 900));
		int left = e.tutorialSecondsRemaining;
		Assert.InRange(left, 1, 11);
		Assert.Contains("text \"" + left + "\"", Host.ScreenText());
		Assert.True(Play.RunUntil(() => Play.Screen() == "UI_Screen_LevelSelect", 1000));
		Assert.True(GE_GameSettings.hasPlayedTutorial);
		// Back opens the main menu, the first screen: the back key stays there.
		Ui.TapWait("gIconBack");
		Host.Key(KeyCode.Escape);
		Host.Frames(30);
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());

		Play.Start(dir, fresh: true);
		Assert.Equal("UI_Screen_MainMenu", Play.Screen());
	}

	// Off the road the count starts over; with fewer than 6 s left, 6 s are asked; a crash restarts it.
	[Fact]
	public void LeavingTheRoadResetsTheCountAndACrashRestartsIt()
	{
		Play.Start(fresh: true);
		GE_GameEngine e = GE_GameEngine.instance;
		Assert.True(Play.RunUntil(() => e.tutorialSecondsRemaining <= 5, 1300));
		Input.SetKey(KeyCode.RightArrow, true);
		Assert.True(Play.RunUntil(() => !e.isOnTrack, 120));
		Input.SetKey(KeyCode.RightArrow, false);
		Host.Frames(1);
		Assert.Equal(6, e.tutorialSecondsRemaining);

		Assert.True(Play.RunUntil(() => (object)GE_GameEngine.instance != e && GE_GameEngine.instance != null, 600));
		Assert.Equal(LEVEL_TYPE.tutorial, GE_GameEngine.instance.levelType);
		Assert.Equal(ENGINE_MODE.intro, GE_GameEngine.instance.engineMode);
		Assert.False(GE_GameSettings.hasPlayedTutorial);
	}
}
