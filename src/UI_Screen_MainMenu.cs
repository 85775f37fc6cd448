using UnityEngine;

/// <summary>
/// Main menu: the hub. Four icon buttons open level select (play), settings, about and game
/// services; those screens' back buttons return here. Menu music is started by the base.
/// </summary>
public class UI_Screen_MainMenu : UI_Screen_Thumbdrift_Base
{
	// The first screen: the back key stays here.
	public override void init()
	{
		base.init();
		_handleBackButton = false;
	}

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		MGButton playBtn = createButtonSprite("gIconPlay", handlePlay, string.Empty);
		playBtn.y = 150f;

		// The three smaller buttons sit in a row below play, at the left, centre and right.
		float rowY = playBtn.y - playBtn.h2 - 220f;

		MGButton settingsBtn = createButtonSprite("gIconSettings", handleSettings, string.Empty);
		settingsBtn.x = leftBorder / 2f;
		settingsBtn.y = rowY;

		MGButton servicesBtn = createButtonSprite("gIconGameServices", handleGameServices, string.Empty);
		servicesBtn.y = rowY;

		MGButton aboutBtn = createButtonSprite("gIconAbout", handleAbout, string.Empty);
		aboutBtn.x = rightBorder / 2f;
		aboutBtn.y = rowY;
	}

	void handlePlay(MGUIInteraction uii)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>(string.Empty);
	}

	void handleSettings(MGUIInteraction uii)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>(string.Empty);
	}

	void handleGameServices(MGUIInteraction uii)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_GameSocial>(string.Empty);
	}

	void handleAbout(MGUIInteraction uii)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_About>(string.Empty);
	}
}
