using UnityEngine;

/// <summary>
/// The race screen over the 3D view: distance, coins, the tutorial's seconds on the road, coin
/// combos and distance bonuses. The engine reads and fills its pause members (backBtn from
/// the base, pauseGraphic, btnHome) and the focus count-in (restoreFocusCountInTimer).
/// </summary>
public class UI_Screen_Gameplay : UI_Screen_Thumbdrift_Base
{
	// Set once the screen exists and kept while other screens are on top, since the engine
	// dereferences it every frame.
	public static UI_Screen_Gameplay instance;

	public MGButton pauseGraphic;
	public MGButton btnHome;
	public MGTextField restoreFocusCountInTimer;

	MGTextField _distText;
	MGTextField _coinText;
	MGTextField _tutorialText;
	MGTextField _comboText;
	MGTextField _bonusText;
	MGBaseObject _tutorialWonIcon;
	int _shownDist = -1;
	int _shownCoins = -1;
	int _shownSeconds = -1;
	int _shownCombo = -1;
	int _comboFrame = -10;
	float _bonusTimer = 0f;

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

		createBackBtn();
		pauseGraphic = null;
		btnHome = null;
		restoreFocusCountInTimer = null;
		_comboText = null;
		_bonusText = null;
		_tutorialWonIcon = null;
		_shownDist = _shownCoins = _shownSeconds = _shownCombo = -1;

		_distText = createText("0", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 96);
		_distText.rz = 0f;
		_distText.y = topBorder - 110f;

		_coinText = createCoinCount("0", rightBorder - 170f);

		_tutorialText = createText(string.Empty, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 200);
		_tutorialText.rz = 0f;
		_tutorialText.y = 250f;
		_tutorialText.visible = false;
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		GE_GameEngine.instance.pauseGame();
	}

	// A respawned race (no intro) starts at the player's first touch.
	public override bool handleDown(int tID, Vector3 tPosition)
	{
		if (GE_GameEngine.instance != null && !GE_GameEngine.instance.firstTouch)
			GE_GameEngine.instance.skipFirstTouch();
		return base.handleDown(tID, tPosition);
	}

	/// <summary>
	/// The bonus every 5000 distance: the distance reached and the coins added, shown for 2 s.
	/// </summary>
	public void showDistanceBonus(int rawDistance, int coins)
	{
		if (_bonusText != null)
			_bonusText.destruct();

		_bonusText = createText(Mathf.Round(rawDistance / 10f).ToString("n0") + "  +" + coins, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 80);
		_bonusText.rz = 0f;
		_bonusText.y = topBorder - 260f;
		_bonusTimer = 2f;
	}

	/// <summary>
	/// Called every frame while the combo is above 1: one text, changed only when the combo does,
	/// hidden once the calls stop (see Update).
	/// </summary>
	public void showCoinCombo(int combo)
	{
		if (_comboText == null)
		{
			_comboText = createText(string.Empty, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.comboFont, 120);
			_comboText.y = 380f;
			_shownCombo = -1;
		}
		if (combo != _shownCombo)
		{
			_comboText.setString("x" + combo);
			_shownCombo = combo;
		}
		_comboText.visible = true;
		_comboFrame = Time.frameCount;
	}

	/// <summary>
	/// Called every frame for the last 3 s of a passed tutorial; shows the trophy once.
	/// </summary>
	public void tutorialWon()
	{
		if (_tutorialWonIcon != null)
			return;

		_tutorialWonIcon = createSprite("gIconTrophy");
		_tutorialWonIcon.y = 250f;
	}

	public override void Update()
	{
		base.Update();

		GE_GameEngine engine = GE_GameEngine.instance;
		if (engine == null)
			return;

		if (engine.getDisplayPlayerDist() != _shownDist)
		{
			_shownDist = engine.getDisplayPlayerDist();
			_distText.setString(_shownDist.ToString("n0"));
		}

		if (engine.getNumCoinsCollected() != _shownCoins)
		{
			_shownCoins = engine.getNumCoinsCollected();
			_coinText.setString(_shownCoins.ToString("n0"));
		}

		// The tutorial's first phase counts down the seconds the car must stay on the road.
		bool showSeconds = engine.isTutorial && engine.tutorialPhase == 0;
		_tutorialText.visible = showSeconds;
		if (showSeconds && Mathf.Max(engine.tutorialSecondsRemaining, 0) != _shownSeconds)
		{
			_shownSeconds = Mathf.Max(engine.tutorialSecondsRemaining, 0);
			_tutorialText.setString(_shownSeconds.ToString());
		}

		// The combo is refreshed every frame it lasts, so one frame without a call hides it.
		if (_comboText != null && Time.frameCount - _comboFrame > 1)
			_comboText.visible = false;

		if (_bonusText != null)
		{
			_bonusTimer -= MGTime.deltaTime;
			if (_bonusTimer <= 0f)
			{
				_bonusText.destruct();
				_bonusText = null;
			}
		}
	}
}
