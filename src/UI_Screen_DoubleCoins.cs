using UnityEngine;

/// <summary>
/// Offered after a run with 5 or more coins when a reward video is ready: watch the video to double
/// the run's coins, or skip. Either way the game over follows, and it banks the coins.
/// </summary>
public class UI_Screen_DoubleCoins : UI_Screen_Thumbdrift_Base
{
	public override void init()
	{
		base.init();
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}

	protected override void createScreenArrangement()
	{
		_useBG = false;
		base.createScreenArrangement();

		MGTextField coinsText = createText(GE_GameEngine.instance.getNumCoinsTotal().ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 200);
		coinsText.y = 300f;

		MGBaseObject coinIcon = createSprite("gCoinIcon");
		coinIcon.s = 0.6f;
		coinIcon.x = coinsText.x - coinsText.w2 - coinIcon.w2 - 20f;
		coinIcon.y = coinsText.y;

		MGTextField timesTwo = createText("x2", MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 120);
		timesTwo.y = coinsText.y - coinsText.h2 - timesTwo.h2;

		MGButton watchBtn = createButtonSprite("gIconWatchAd", handleWatch, string.Empty);
		watchBtn.y = timesTwo.y - timesTwo.h2 - watchBtn.h2 - 60f;

		MGButton skipBtn = createButtonSprite("gIconClose", handleBack, string.Empty);
		skipBtn.s = 0.75f;
		skipBtn.y = bottomBorder + skipBtn.h2 + 60f;
	}

	// The ad events are raised without a null check, so all three are subscribed while the screen
	// is open, and removed again on close.
	public override void openScreen()
	{
		base.openScreen();
		GE_Advertising.OnRewardAdOpened += onAdOpened;
		GE_Advertising.OnRewardAdRewarded += onAdRewarded;
		GE_Advertising.OnRewardAdFinished += onAdFinished;
	}

	public override void closeScreen()
	{
		base.closeScreen();
		GE_Advertising.OnRewardAdOpened -= onAdOpened;
		GE_Advertising.OnRewardAdRewarded -= onAdRewarded;
		GE_Advertising.OnRewardAdFinished -= onAdFinished;
	}

	void handleWatch(MGUIInteraction uii)
	{
		GE_Advertising.ShowRewardVideo();
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		GE_Analytics.SkipCoinDoubler(GE_GameEngine.instance.getNumCoinsTotal(), GE_GameSettings.numCoins, GE_GameSettings.numCarsOwned);
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
	}

	void onAdOpened()
	{
	}

	void onAdRewarded()
	{
		GE_GameEngine.instance.coinMultiplier = 2;
		GE_Analytics.DoubleCoins(GE_GameEngine.instance.getNumCoinsTotal(), GE_GameSettings.numCoins, GE_GameSettings.numCarsOwned);
	}

	// The game over opens when the video closes, after the reward (if any) has set the multiplier.
	void onAdFinished()
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
	}
}
