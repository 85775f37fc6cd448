using UnityEngine;

/// <summary>
/// A notice between a run and its game over (a newly unlocked track): banner, title, subtitle and
/// a continue button. Continuing runs the engine's game-over flow again; the notice's own flag is
/// already stored, so the flow goes on to the double-coins offer, the replay offer or the game over.
/// </summary>
public class UI_Screen_Notification : UI_Screen_Thumbdrift_Base
{
	public static UI_Screen_Notification instance;

	bool _continueToGameover = true;

	public override void init()
	{
		base.init();
		instance = this;
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}

	protected override void createScreenArrangement()
	{
		_useBG = false;
		base.createScreenArrangement();
	}

	/// <summary>
	/// Called right after the screen is opened. The third argument is unused.
	/// </summary>
	public void createNotification(string title, string subtitle, object unused = null, bool continueToGameover = true, string bannerSprite = "")
	{
		_continueToGameover = continueToGameover;

		float y = 300f;
		if (bannerSprite != string.Empty)
		{
			MGBaseObject banner = createSprite(bannerSprite);
			banner.s = rightBorder * 2f / banner.w;
			banner.y = y;
			setObjectInteraction(banner, handleBack);
			y = banner.y - banner.h2;
		}

		MGTextField titleText = createText(title, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.font_DINAlternateBold, 64);
		titleText.y = y - titleText.h2 - 40f;

		MGTextField subtitleText = createText(subtitle, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.font_DINAlternateBold, 48);
		subtitleText.y = titleText.y - titleText.h2 - subtitleText.h2 - 20f;

		MGButton continueBtn = createButtonSprite("gIconNext", handleBack, string.Empty);
		continueBtn.y = subtitleText.y - subtitleText.h2 - continueBtn.h2 - 60f;
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		if (_continueToGameover)
			GE_GameEngine.instance.setGameoverUI();
		else
			base.handleBack(uii);
	}
}
