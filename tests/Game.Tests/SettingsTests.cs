// Every settings switch is kept across launches and reaches what it drives; language, support,
// codes and remove ads.
using UnityEngine;
using Xunit;

public class SettingsTests
{
	// Offline, so that a second launch shows no cross-promotion panel over the menus.
	static string openSettings(string dir = null)
	{
		Server.Stop();
		// Passing back the directory from an earlier call relaunches over the same saved data,
		// which is how the tests check that a switch is kept.
		dir = Play.Start(dir);
		Ui.TapWait("gIconSettings");
		Assert.Equal("UI_Screen_Settings", Play.Screen());
		return dir;
	}

	static void race()
	{
		// Back leaves settings for the menu, which is where Race.FromMenu starts a race.
		Ui.TapWait("gIconBack");
		Race.FromMenu();
		Assert.NotNull(GE_GameEngine.instance.activeCar);
	}

	[Fact]
	public void MusicOffIsKeptAndAppliedAtTheNextStart()
	{
		string dir = openSettings();
		Assert.Equal("td_menuloop", MGSoundManager.instance.currentMusic);
		// The index picks one of the gToggleBtn switches; as the labels checked here show, 0 is
		// Music, 2 Flip Controls, 3 Graphics Quality and 4 Language.
		Ui.TapWait("gToggleBtn", 0);
		Assert.Equal("Off", Ui.After("Music"));
		Assert.Null(MGSoundManager.instance.currentMusic);

		openSettings(dir);
		Assert.Equal("Off", Ui.After("Music"));
		// After the relaunch the stored Off shows as a music volume of 0, and no track plays.
		Assert.Equal(0f, MGSoundManager.instance._audioMusicVolume);
		Assert.Null(MGSoundManager.instance.currentMusic);
	}

	[Fact]
	public void FlipControlsIsKeptAndFlipsTheSteering()
	{
		string dir = openSettings();
		Ui.TapWait("gToggleBtn", 2);
		Assert.Equal("On", Ui.After("Flip Controls"));
		openSettings(dir);
		Assert.Equal("On", Ui.After("Flip Controls"));
		race();
		// An axisFlip of -1 makes the race invert the steering input.
		Assert.Equal(-1f, GE_GameEngine.instance.axisFlip);
	}

	[Fact]
	public void QualityCyclesIsKeptAndReachesTheRace()
	{
		string dir = openSettings();
		Assert.Equal("High", Ui.After("Graphics Quality"));
		// Quality cycles through High, Med and Low, so five taps starting from High end on Low.
		foreach (string q in new[] {"Med", "Low", "High", "Med", "Low"}) {
			Ui.TapWait("gToggleBtn", 3);
			Assert.Equal(q, Ui.After("Graphics Quality"));
		}
		openSettings(dir);
		Assert.Equal("Low", Ui.After("Graphics Quality"));
		race();
		// Low quality reaches the race as a far clip plane of 180 on the game camera.
		Assert.Equal(180f, GE_GameEngine.instance.gameCamera.farClipPlane);
	}

	[Fact]
	public void TheSliderIsKeptAndTheNextRacesCarSteersWithIt()
	{
		string dir = openSettings();
		Vector3 h = Ui.Pixel("gSliderHandle");
		// Dragging the handle along its own row to x 700 takes it to the right end, shown as Max,
		// and the drag back to x 20 takes it to Min.
		Host.Run("drag " + h.x + " " + h.y + " 700 " + h.y + " 20");
		Assert.True(Ui.Shows("Steer Sensitivity: Max"));
		h = Ui.Pixel("gSliderHandle");
		Host.Run("drag " + h.x + " " + h.y + " 20 " + h.y + " 20");
		Assert.True(Ui.Shows("Steer Sensitivity: Min"));
		// Min is saved as 0.25; the fallback of 0 would fail the assert if the key had not been
		// written.
		Assert.Equal(0.25f, MGLocalStorage.getFloat("steerSensitivity", 0f));

		openSettings(dir);
		Assert.True(Ui.Shows("Steer Sensitivity: Min"));
		race();
		// The next race's car takes the saved value as its steerSensitivty.
		Assert.Equal(0.25f, GE_GameEngine.instance.activeCar.steerSensitivty);
	}

	[Fact]
	public void TheChosenLanguageIsKeptAndSettingsTextsFollowIt()
	{
		string dir = openSettings();
		Ui.TapWait("gToggleBtn", 4);
		Assert.Equal("UI_Screen_Languages", Play.Screen());
		Ui.TapWait("Deutsch");
		Assert.Equal("UI_Screen_Settings", Play.Screen());
		Assert.Equal("Deutsch", Ui.After("Language"));
		Assert.Equal(DTranslation.eLanguage.de, GE_GameSettings.chosenLanguage);

		openSettings(dir);
		Assert.Equal("Deutsch", Ui.After("Language"));
		Assert.Equal("On", Ui.After("Music")); // no German text: English
	}

	[Fact]
	public void SupportMailsAndTheResetCodeBringsBackTheDefaults()
	{
		openSettings();
		// Support opens a mailto link.
		Assert.Contains("open URL: mailto:", Ui.TapWait("Support"));
		Ui.TapWait("gToggleBtn", 0);
		Ui.TapWait("gToggleBtn", 2);
		Assert.Equal("Off", Ui.After("Music"));
		Assert.Equal("On", Ui.After("Flip Controls"));

		Ui.TapWait("Enter Code");
		// Typing resetdata into the code entry puts Music back On and Flip Controls Off, and
		// clears hasPlayedTutorial.
		Host.Run("type resetdata");
		Assert.Equal("On", Ui.After("Music"));
		Assert.Equal("Off", Ui.After("Flip Controls"));
		Assert.False(GE_GameSettings.hasPlayedTutorial);
	}

	// Unpaid online: the purchase failure; once the server is gone (the next check, 30 s on): the start failure.
	[Fact]
	public void RemoveAdsFailsUnpaidOnlineAndCannotStartOffline()
	{
		// Unlike openSettings, this test needs the server; the finally block stops it again
		// afterwards.
		Server.Start(Server.ReadServerURL());
		try {
			Play.Start();
			Host.Frames(60);
			Ui.TapWait("gIconSettings");
			Assert.Contains("dialog: Purchase Failed", Ui.TapWait("Remove Ads"));
			Host.Run("dialog ok");

			Server.Stop();
			// The 1900 frames let the next server check run after the stop, so the game sees the
			// server gone.
			Host.Frames(1900);
			// Now the dialog title comes from GE_CopyDeck.StartPurchaseFailTitle instead of
			// Purchase Failed.
			Assert.Contains("dialog: " + GE_CopyDeck.StartPurchaseFailTitle, Ui.TapWait("Remove Ads"));
			Host.Run("dialog ok");
		} finally {
			Server.Stop();
		}
	}
}
