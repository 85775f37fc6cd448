using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

// The scene's main object: starts the services, loads the data, opens the first screen and owns the race engine.
public class GE_Main : MonoBehaviour
{
	public static GE_Main instance;

	// Scene fields
	public GoogleAnalyticsV4 analytics;
	public string[] adAppIDs;
	public string[] admobInterstitialIDs;
	public string appLovinSdkKey;
	public bool autoWebDemo;
	public bool useSmoke = true;
	public string vnum = "1.0";

	public LEVEL_TYPE currentLevelType;
	public LEVEL_TYPE pendingLevelType;
	public float deadTimerAdjustPerSession = 0f;
	public bool easterEgg_tinyCars = false;
	public bool easterEgg_massiveCars = false;
	// Seconds of play since launch (ads may show once it passes the first-ad minimum) and since the last interstitial.
	public float timeTilFirstAd = 0f;
	public float timeSinceLastAd = 0f;

	private bool _saveRequired;
	private bool _lostFocus;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GE_Assets assets = GetComponent<GE_Assets>();
		assets.init();
		assets.loadMainAssets();

		GE_Analytics.init(analytics);
		if (autoWebDemo)
			GE_Analytics.disable();
		GE_Advertising.init(adAppIDs, admobInterstitialIDs);
		AppLovinConfig.Instance.setSdkKey(appLovinSdkKey);
		CALVAVEXWrappersCore.CreateComponentInstance<NetChecker>();
		MGGameServices.init(GE_GameSettings.autoLoginGooglePlay);
		GE_GameSettings.coinsPreAddition = GE_GameSettings.numCoins;	// the first game over counts up from here

		MGSoundManager.instance.ChangeMusicVolume(MGLocalStorage.getInt("musicOn", 1) > 0 ? 0.6f : 0f);
		MGSoundManager.instance.ChangeVolume(MGLocalStorage.getInt("sfxOn", 1) > 0 ? 1 : 0);

		CALVAVEX_CrossPromotion.CrossPromotionPanelAllowedToOpen = crossPromotionAllowed;
		CALVAVEX_CrossPromotion.CrossPromotionPanelActive = delegate(bool active) {
			// The menus take no taps while the banner covers them.
			if (MGMenuSystem.instance != null) MGMenuSystem.instance.enabled = !active;
		};

		Data.Reload(onDataLoaded);
	}

	private void onDataLoaded()
	{
		MGServerData.serverURL = Data.GAMEDATA.settings.ServerURL;
		MGServerData.instance.OnLoaded += onServerDataLoaded;

		// First launch: the intro car is the first car, selected and owned.
		if (MGLocalStorage.getString("firstCar", string.Empty) == string.Empty) {
			GE_PlayerCar introCar = GE_Assets.instance.loadedCarsList.Find(c => c.isIntroCar);
			if (introCar != null) {
				MGLocalStorage.setString("firstCar", introCar.carDataID);
				GE_GameSettings.selectedCar = introCar.carDataID;
				GE_GameSettings.setCarOwned(introCar.carDataID);
			}
		}

		Transform menus = Instantiate(GE_Assets.instance.menuTransform);
		menus.GetComponent<MGMenuSystem>().init();

		if (autoWebDemo) {
			GE_GameEngine engine = Instantiate(GE_Assets.instance.engineTransform).GetComponent<GE_GameEngine>();
			engine.init();
			engine.doWebDemo();
			engine.skipFirstTouch();
			currentLevelType = engine.levelType = LEVEL_TYPE.gymkhana;	// the demo's level (doWebDemo adds it)
			MGMenuSystem.instance.openUIScreen<UI_Screen_Gameplay>();
		} else if (!GE_GameSettings.hasPlayedTutorial) {
			startLevel(LEVEL_TYPE.tutorial);
		} else {
			MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
		}
		GE_Analytics.MainStart((int)Time.realtimeSinceStartup);
	}

	private void onServerDataLoaded()
	{
		CALVAVEX_CrossPromotion.Initialize();
		CALVAVEX_CrossPromotion.Instance.LoadServerData();
		// Its first call only marks the first launch (no banner), so it is made during the tutorial too.
		if (crossPromotionAllowed() || PlayerPrefs.GetInt("CrossPromoTimeFirst", 0) == 0)
			CALVAVEX_CrossPromotion.CreateCrossPromotion();
	}

	// Only over a menu screen, never during a race.
	private bool crossPromotionAllowed()
	{
		return GE_GameEngine.instance == null && MGMenuSystem.instance != null && MGMenuSystem.instance.getCurrentScreen() != null;
	}

	public void startLevel(LEVEL_TYPE type)
	{
		startGame(GE_Assets.instance.engineTransform, type, false);
	}

	// restart: a respawn on the same track (no intro).
	public void startGame(Transform enginePrefab, LEVEL_TYPE type, bool restart)
	{
		CALVAVEX_CrossPromotion.Abort();
		GE_GameEngine engine = Instantiate(enginePrefab).GetComponent<GE_GameEngine>();
		engine.init();
		// init closes the game itself when there is no car to drive.
		if (!engine.carAlive)
			return;
		engine.setLevelType(type);
		engine.SetQualitySettings();
		if (restart)
			engine.setAsRespawn();
		else
			engine.setIntroMode();
		currentLevelType = engine.levelType;
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameplay>();
	}

	// Removes the engine at the end of this frame, so callers may still use it now. toMenus: open level select
	// (for callers that open no screen of their own); endRun: the run is over, save progress.
	public void closeGame(bool toMenus, bool endRun)
	{
		Time.timeScale = 1f;
		GE_GameEngine engine = GE_GameEngine.instance;
		if (engine != null) {
			if (engine.objects.Count > 0) {
				engine.destruct();
			} else {
				// Its init stopped early (no car): nothing made yet, not even the smoke pool that destruct clears.
				MGCoreSystem.systems.Remove(engine);
				Destroy(engine.gameObject);
			}
		}
		if (toMenus)
			MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>(string.Empty);
		if (endRun)
			flagCloudSaveRequired();
	}

	// Progress is written through MGLocalStorage as it changes; this asks for a cloud save, made in Update at the next safe point.
	public void flagCloudSaveRequired()
	{
		_saveRequired = true;
	}

	// Per-car distance (display units), kept as "id:distance;…".
	public List<CarStat> carStats { get {
		List<CarStat> stats = new List<CarStat>();
		foreach (string entry in MGLocalStorage.getString("carStats", string.Empty).Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries)) {
			int sep = entry.LastIndexOf(':');
			stats.Add(new CarStat {carID = entry.Substring(0, sep), distance = int.Parse(entry.Substring(sep + 1), CultureInfo.InvariantCulture)});
		}
		return stats;
	}}

	public void addCarStatsData(string carDataID, int displayDist)
	{
		List<CarStat> stats = carStats;
		CarStat stat = stats.Find(s => s.carID == carDataID);
		if (stat == null) {
			stat = new CarStat {carID = carDataID};
			stats.Add(stat);
		}
		stat.distance += displayDist;
		MGLocalStorage.setString("carStats", string.Join(";", stats.ConvertAll(s => s.carID + ":" + s.distance.ToString(CultureInfo.InvariantCulture))));
		flagCloudSaveRequired();
	}

	void Update()
	{
		timeTilFirstAd += Time.unscaledDeltaTime;
		timeSinceLastAd += Time.unscaledDeltaTime;

		// Safe point: no race running.
		if (_saveRequired && (GE_GameEngine.instance == null || !GE_GameEngine.instance.carAlive)) {
			_saveRequired = false;
			Debug.Log("Progress saved: coins " + GE_GameSettings.numCoins + ", distance " + GE_GameSettings.totalDistance);
			MGGameServices.SaveToCloud(MGLocalStorage.saveData);
		}
	}

	void OnApplicationFocus(bool focus)
	{
		if (!focus) {
			_lostFocus = true;
			return;
		}
		if (!_lostFocus)
			return;
		_lostFocus = false;
		// Back in a race: count the player back in.
		if (GE_GameEngine.instance != null && GE_GameEngine.instance.carAlive && GE_GameEngine.instance.engineMode == ENGINE_MODE.gameplay)
			GE_GameEngine.instance.setFocusLossRestore();
	}
}
