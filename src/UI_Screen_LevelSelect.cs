/*
 * Builds and runs the level select screen, which shows the selected car, a play area over it, a
 * countdown to a free car, and a stacked banner for each track with leaderboard scores.
 * createScreenArrangement does the layout: it places the car and a camera, then calls
 * createTrackBanner once per track, which either wires the banner to start a level or adds lock
 * text. addLevelInfo records the score text fields in dictionaries keyed by the leaderboard name.
 * DisplayScores later fills those fields, either straight away from openScreen or when the
 * leaderboard-loaded event fires. Update ticks the free-car countdown each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System;



public class UI_Screen_LevelSelect  : UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Banner objects keyed by the track ID string ("gk", "forest", …); cleared before the banners
	/// are rebuilt, so the Add in createTrackBanner does not meet a duplicate key.
	/// </summary>
	private MGBaseObject _selectedTrack 						= null;
	private Dictionary<string, MGBaseObject> _levelButtons 		= new Dictionary<string, MGBaseObject>();

	/// <summary>
	/// Trophy icons and record texts made by addLevelInfo; the next createScreenArrangement
	/// destructs them before it rebuilds the screen.
	/// </summary>
	private List<MGBaseObject> _subButtonsCurrent 				= new List<MGBaseObject>();


	private MGBaseObject _carCam 								= null;

	private MGTextField _newCarDisplay							= null;
	private MGTextField _timeDisplay							= null;

	/// <summary>
	/// Each of these six maps goes from leaderboard.ToString() to the text field for that track;
	/// addLevelInfo fills them only when game services are ready, and DisplayScores reads them.
	/// </summary>
	private Dictionary<string, MGTextField> _allTimeBestTitle 	= new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _allTimeBest   		= new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _allTimeBestName 	= new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _dailyBestTitle 	= new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _dailyBest 			= new Dictionary<string, MGTextField>();
	private Dictionary<string, MGTextField> _dailyBestName 	= new Dictionary<string, MGTextField>();

	/// <summary>
	/// Y position of the next banner: set to topBorder - 550 before the first banner, and lowered
	/// by each banner's height.
	/// </summary>
	private float _bannerYStack									= 0f;

	/// <summary>
	/// Every track colour is white; addLevelInfo and createTrackBanner index this map directly, so
	/// any LEVEL_TYPE missing from it would throw.
	/// </summary>
	private Dictionary<LEVEL_TYPE, Color> levelColours			= new Dictionary<LEVEL_TYPE, Color> {{LEVEL_TYPE.gymkhana, Color.white}, {LEVEL_TYPE.forest, Color.white}, {LEVEL_TYPE.city, Color.white}, {LEVEL_TYPE.ice, Color.white}, {LEVEL_TYPE.desert, Color.white} };

	public override void init()
	{
		base.init();
	}


	
	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		// Removes the previous arrangement's score sub-objects before new ones are made.
		for (int i = 0; i < _subButtonsCurrent.Count; i++)
		{
			if (_subButtonsCurrent[i] != null)
			{
				_subButtonsCurrent[i].destruct();
			}
		}


		/////// car display //////

		Transform targetCar = null;

		// Looks for the selected car first, then the car ID stored under "firstCar"; if neither is
		// loaded, the screen hands off to car select.
		if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
		{
			targetCar = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
		}
		else
		{
			Debug.LogError("### selected car does not exist > GE_GameSettings.selectedCar: " + GE_GameSettings.selectedCar);

			if (GE_Assets.instance.loadedCars.ContainsKey(MGLocalStorage.getString("firstCar", string.Empty)))
			{
				targetCar = GE_Assets.instance.loadedCars[MGLocalStorage.getString("firstCar", string.Empty)].transform;
			}
		}

		if (targetCar == null)
		{
			Debug.LogError("### selected car could not be found, returning to car selector");
			MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(string.Empty);
			// Returning here skips the back button and all track banners, since the screen is
			// being replaced.
			return;
		}

		GE_PlayerCar playerCar = this.createObj<GE_PlayerCar>(targetCar);


		// turn off collider
		MGTools.recursiveLayerChange(playerCar.transform, "carUI");

		GE_InvisCollider carCollider = playerCar.gameObject.GetComponent<GE_InvisCollider>();
		// Removes the invisible collider from the copied car, which is only for display here.
		GameObject.Destroy(carCollider);


		playerCar.isInUI = true; // required

		playerCar.x = leftBorder + 120f + playerCar.uiNameShiftInLS * 0.25f;
		playerCar.y = topBorder - 295f;
		playerCar.z = -210f;
		playerCar.s = 47f;
		playerCar.ry = 2.3f;
		playerCar.rx = 0.01f;

		playerCar.basePivot.transform.localPosition = Vector3.zero;



		// Camera distance. On a landscape screen it is scaled by height/width, e.g. 1920x1080
		// gives 0.5625, so -1130 becomes about -635.6 and the camera sits closer.
		float camSetback = -1130f;

		if (Screen.width > Screen.height)
		{
			// screen is relatively wide
			float screenRatio = (float)Screen.height / (float)Screen.width;
			camSetback *= screenRatio;
		}


		_carCam 			= createObj(GE_Assets.instance.carCam);
		_carCam.z 			= camSetback;
		_carCam.y 			= topBorder - 100f;
		// This first LookAt at the car is later replaced by the LookAt at the origin below.
		_carCam.transform.LookAt(playerCar.transform);
		Camera carCamera 	= _carCam.gameObject.GetComponent<Camera>();
		carCamera.fieldOfView = 60f;



		// A fully transparent play sprite laid over the car (colour alpha 0 and max alpha 0)
		// serves as the hit area that opens car select.
		MGBaseObject carPlayBtn = createSprite("gBtnPlay");
		carPlayBtn.s = 1.5f;
		carPlayBtn.x = playerCar.x;
		carPlayBtn.y = playerCar.y;
		carPlayBtn.z += 25f;
		MGMeshUtil.setMeshColor(carPlayBtn, new Color(1f, 0f, 0f, 0f), false, false);
		changeMaxAlphaOnObj(carPlayBtn, 0f);

		setObjectInteraction( carPlayBtn, handleCarPress, MGUIInteraction.interactionPhase.all, 1.4f);



		////// car name text //////

		MGTextField carName 			= createText(playerCar.carDisplayName, MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 42);
		// The name text is placed from the car position before the camera is moved, pushed along
		// slantForward by 220 plus the car's own name shift.
		carName.transform.position 		= playerCar.transform.position + new Vector3(0f, -65f, 0f) + (slantForward * (220f + playerCar.uiNameShiftInLS) );


		_carCam.y -= 50f;
		_carCam.transform.LookAt(Vector3.zero);
		_carCam.x -= 135f;
		_carCam.y += 60f;


		//  shift car right now that camera has been shifted
		Vector3 carScreenPos = carCamera.WorldToScreenPoint(playerCar.transform.position);
		// Pushes the car along slantForward by how far its screen x lies under 100 px, capped at
		// 100. Screen x 40 gives clamp(-60) → a shift of 60; x ≥ 100 gives 0; x ≤ 0 gives 100.
		playerCar.transform.position += slantForward * Mathf.Abs( Mathf.Clamp(carScreenPos.x - 100f, -100f, 0f) );





		//////  free car timer  //////

		if (GE_Assets.instance.getNumNormalLockedCars() > 0 && GE_Timer.instance.statusOk())
		{
			_newCarDisplay 				= createText(GE_CopyDeck.FreeCar, MGTextField.hAlign.center, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.font_DINAlternateBold, 24);
			_newCarDisplay.transform.rotation = Quaternion.identity;
			_newCarDisplay.y 			= topBorder - _newCarDisplay.h2 - 16f;

			_timeDisplay 				= createText(GE_CopyDeck.Available, MGTextField.hAlign.center, MGTextField.vAlign.center, null, GE_Assets.instance.font_DINAlternateBold, 24);
			_timeDisplay.transform.rotation = Quaternion.identity;
			_timeDisplay.y 				= _newCarDisplay.y;
			_timeDisplay.x 				= rightBorder - _timeDisplay.w2 - 16f;

			// The label is right-aligned against the time text, with a 5-unit gap between them.
			_newCarDisplay.x = _timeDisplay.x - _timeDisplay.w2 - _newCarDisplay.w2 - 5f;
		}



		_subButtonsCurrent.Clear();
		_levelButtons.Clear();
		_subButtonsCurrent.Clear();

		createBackBtn();


		// Banners stack downward from here in the order of the calls below: gymkhana, forest,
		// city, ice.
		_bannerYStack = topBorder - 550f;




		// Gymkhana passes 0 as its distance requirement, so createTrackBanner always unlocks it.
		createTrackBanner("gk", LEVEL_TYPE.gymkhana, "gGKBanner", GE_CopyDeck.TrackTitleGymkhana, 0, Data.leaderboard.best_gym);


		createTrackBanner("forest", LEVEL_TYPE.forest, "gForestBanner", GE_CopyDeck.TrackTitleForestRoad, GE_GameSettings.distanceRequiredForForest, Data.leaderboard.best_forest);

		createTrackBanner("city", LEVEL_TYPE.city, "gCityBanner", GE_CopyDeck.TrackTitleCity, GE_GameSettings.distanceRequiredForCity, Data.leaderboard.best_city);

		createTrackBanner("ice", LEVEL_TYPE.ice, "gIceBanner", GE_CopyDeck.TrackTitleIce, GE_GameSettings.distanceRequiredForIce, Data.leaderboard.best_ice);
	}


	/// <summary>
	/// Adds one track banner at _bannerYStack, scaled to 1.5× the screen width with its vertical
	/// scale capped at 0.6. It adds the title, then either the level-start interaction and score
	/// info or the lock text. Afterwards it moves the stack down and records the banner under
	/// baseID.
	/// </summary>
	private void createTrackBanner(string baseID, LEVEL_TYPE levelType, string sprite, string lvlTitleString, int distRequired, DataTypes.Leaderboard leaderboardID)
	{
		float maxYScale								= 0.6f;
		MGBaseObject trackBanner 					= addHorizontalSlamItem(sprite, new Vector3(0f, _bannerYStack, 0f), -1f);
		trackBanner.s 								= (rightBorder * 2f / trackBanner.w) * 1.5f;

		if (trackBanner.sy > maxYScale)
		{
			trackBanner.sy 							= maxYScale;
		}

		MGTextField levelTitle 						= createText(lvlTitleString, MGTextField.hAlign.left, MGTextField.vAlign.center, levelColours[levelType], null, 0, rightBorder);

		float titleHeight							= levelTitle.h * 2.5f;

		levelTitle.uText.alignment					= TextAnchor.MiddleLeft;
		levelTitle.transform.SetParent(trackBanner.transform);
		levelTitle.lx 								= leftBorder;
		levelTitle.ly								= 60f;
		levelTitle.lz 								= -250f;

		containTextInFrame(levelTitle, rightBorder * 1.35f, titleHeight);

		// The title is parented to the banner, so this undoes the banner's uneven scale. With sx
		// 1.2 and sy 0.6 the ratio is 0.5, so the title's sy is doubled.
		levelTitle.sy /= (trackBanner.sy/trackBanner.sx);
		Shadow shade = levelTitle.gameObject.AddComponent<Shadow>();
		shade.effectColor = new Color(0f, 0f, 0f, 0.5f);
		shade.effectDistance = new Vector2(2.5f, -4f);


		Debug.Log("baseID: " + baseID + " distRequired: " + distRequired + " GE_GameSettings.totalDistanceAdjusted: " + GE_GameSettings.totalDistanceAdjusted);

		// Unlocked when no distance is required, when total adjusted distance reaches the
		// requirement, or when local storage has "specialUnlock_<baseID>" set to 1.
		if (distRequired == 0 || GE_GameSettings.totalDistanceAdjusted >= distRequired || MGLocalStorage.getInt("specialUnlock_"+baseID, 0) == 1)
		{
			setObjectInteraction( trackBanner, handleLevelStart, MGUIInteraction.interactionPhase.all, 1f, baseID);
			addLevelInfo(trackBanner, levelType, leaderboardID, levelTitle);
		}
		else
		{
			createDistanceRequiredLockText(trackBanner.transform, _bannerYStack, levelTitle, distRequired);
			// Locked banners are darkened through the shader's _Overexpose value and taken out of
			// the overexposure list.
			trackBanner.GetComponent<Renderer>().material.SetFloat("_Overexpose", -0.75f);
			removeFromOverexposureList(trackBanner);
		}

		_bannerYStack 								-= trackBanner.h;

		_levelButtons.Add(baseID, trackBanner);
	}



	/// <summary>
	/// Adds a lock icon, a grey "distance required" label and a gold "current / required" distance.
	/// Each is laid along slantForward after the one before it, and all are parented to the banner.
	/// </summary>
	private void createDistanceRequiredLockText(Transform trackBanner, float yStack, MGTextField levelTitle, int dist)
	{
		MGBaseObject distRequiredIcon 				= createSprite("gLockIcon");
		distRequiredIcon.transform.SetParent(trackBanner);
		distRequiredIcon.s 							= 0.33f;
		distRequiredIcon.y 							= yStack - 20f;
		distRequiredIcon.lx 						= levelTitle.lx;

		MGTextField distRequiredText				= createText(GE_CopyDeck.DistanceRequired, MGTextField.hAlign.left, MGTextField.vAlign.center, new Color(0.6f, 0.6f, 0.6f, 0.6f), null, 24);
		distRequiredText.uText.alignment 			= TextAnchor.MiddleLeft;
		distRequiredText.y 							= yStack - 20f;

		// Positions are set from world positions of earlier items before those items are parented,
		// so the chain of slantForward offsets keeps its spacing.
		distRequiredText.transform.position 		= distRequiredIcon.transform.position + slantForward * (distRequiredIcon.w + 10f);

		// The required distance uses "n0" grouping, e.g. 25000 shows as "25,000" in an English
		// culture.
		MGTextField distanceText = createText(GE_GameSettings.totalDistanceDisplay + " / " + dist.ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, GE_Assets.instance.color_UI_gold, GE_Assets.instance.englishFont, 24);

		distanceText.uText.alignment 				= TextAnchor.MiddleLeft;
		distanceText.y 								= yStack - 20f;

		distanceText.transform.position 			= distRequiredText.transform.position + slantForward * (distRequiredText.w + 15f);
		distanceText.transform.SetParent(trackBanner);

		distRequiredText.transform.SetParent(trackBanner);
	}


	public override void openScreen()
    {
        base.openScreen();

		// Subscribed here and removed in closeScreen; keeping the two paired stops DisplayScores
		// being attached more than once.
		MGGameServices.OnLeaderboardsLoaded += DisplayScores;
        try
        {
            // Refreshes only when the last refresh was over 60 seconds ago; otherwise it shows the
            // cached scores at once. Any exception is logged and the screen stays open.
            if (MGGameServices.TimeSinceLeaderboardRefresh > 60)
                MGGameServices.RefreshAllLeaderboards();
            else
            {
                Debug.Log("Leaderboards Refreshed in last 60 seconds, so cancelling refresh.");
                DisplayScores();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

    }

    public override void closeScreen()
    {
        base.closeScreen();
		MGGameServices.OnLeaderboardsLoaded -= DisplayScores;
    }

    protected override void handleBack(MGUIInteraction uii)
    {
        MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>(string.Empty);
    }

	private void handleCarPress(MGUIInteraction uii)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(string.Empty);
	}



	/// <summary>
	/// Adds a trophy icon and the local distance record under the banner's title. When game
	/// services are ready, it also adds empty daily and all-time label, score and name fields, and
	/// registers them for DisplayScores to fill.
	/// </summary>
	private void addLevelInfo (MGBaseObject parentObj, LEVEL_TYPE levelType, DataTypes.Leaderboard leaderboard, MGBaseObject pinObj)
	{
		Color tColor = levelColours[levelType];

		MGBaseObject iconTrophy 				= createSprite("gIconTrophy");
		iconTrophy.transform.SetParent(parentObj.transform);
		iconTrophy.s 							= 0.3f;
		iconTrophy.lx 							= pinObj.lx + iconTrophy.w2;
		iconTrophy.ly 							= pinObj.ly - pinObj.h2 - 70f;
		iconTrophy.z 							-= 10f;

		_subButtonsCurrent.Add(iconTrophy);



		// The record is divided by 10, rounded, and grouped. 12346 gives 1234.6, which becomes
		// 1235 and shows as "1,235".
		MGTextField allTimeTitle 				= createText("" + (Mathf.Round(GE_GameSettings.getDistanceRecord(levelType) / 10f)).ToString("n0"), MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, GE_Assets.instance.englishFont, 58);
		allTimeTitle.transform.SetParent(parentObj.transform);
		allTimeTitle.uText.alignment 			= TextAnchor.MiddleLeft;
		allTimeTitle.lx 						= pinObj.lx + 80f;
		allTimeTitle.ly 						= pinObj.ly - pinObj.h2 - allTimeTitle.h2 - 15f;
		allTimeTitle.lz 						-= 60f;

		Shadow shade 							= allTimeTitle.gameObject.AddComponent<Shadow>();
		shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
		shade.effectDistance 					= new Vector2(2.5f, -4f);

		_subButtonsCurrent.Add(allTimeTitle);

		if (MGGameServices.isReady)
		{
			MGTextField dailyLabel				= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, null, 34);
			dailyLabel.transform.SetParent(parentObj.transform);
			dailyLabel.uText.alignment 			= TextAnchor.MiddleLeft;
			dailyLabel.lx 						= 120f;
			dailyLabel.ly 						= 51f;
			dailyLabel.lz 						= -63f;

			// Label widths are capped at a share of rightBorder: 0.42 for the daily label and 0.63
			// for all-time.
			containTextInFrame(dailyLabel, rightBorder * 0.42f, dailyLabel.h );

			shade 									= dailyLabel.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);

			MGTextField daily 					= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, GE_Assets.instance.englishFont, 36);
			daily.transform.SetParent(parentObj.transform);
			daily.uText.alignment 				= TextAnchor.MiddleLeft;
			daily.lx 								= 120f;
			daily.ly 								= -14f;
			daily.lz 								= -63f;

			shade 									= daily.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);


			MGTextField dailyName 						= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, GE_Assets.instance.englishFont, 24);
			dailyName.transform.SetParent(parentObj.transform);
			dailyName.uText.alignment 					= TextAnchor.MiddleLeft;
			dailyName.lx 								= 110f;
			dailyName.ly 								= -82f;
			dailyName.lz 								= -63f;

			shade 									= dailyName.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);

			MGTextField allTimeLabel 					= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, null, 34);
			allTimeLabel.transform.SetParent(parentObj.transform);
			allTimeLabel.uText.alignment 				= TextAnchor.MiddleLeft;
			allTimeLabel.lx 							= 400f;
			allTimeLabel.ly 							= 51f;
			allTimeLabel.lz 							= -63f;

			containTextInFrame(allTimeLabel, rightBorder * 0.63f, allTimeLabel.h );

			shade 									= allTimeLabel.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);

			MGTextField allTime 						= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, GE_Assets.instance.englishFont, 36);
			allTime.transform.SetParent(parentObj.transform);
			allTime.uText.alignment 					= TextAnchor.MiddleLeft;
			allTime.lx 								= 400f;
			allTime.ly 								= -14f;
			allTime.lz 								= -63f;

			shade 									= allTime.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);


			MGTextField allTimeName 					= createText("", MGTextField.hAlign.left, MGTextField.vAlign.center, tColor, GE_Assets.instance.englishFont, 24);
			allTimeName.transform.SetParent(parentObj.transform);
			allTimeName.uText.alignment 				= TextAnchor.MiddleLeft;
			allTimeName.lx 							= 390f;
			allTimeName.ly 							= -82f;
			allTimeName.lz 							= -63f;

			shade 									= allTimeName.gameObject.AddComponent<Shadow>();
			shade.effectColor 						= new Color(0f, 0f, 0f, 0.5f);
			shade.effectDistance 					= new Vector2(2.5f, -4f);

			// The keys are shared by all six maps, so the entries for one leaderboard always come
			// from the same banner.
			RepopulateTextEntry(_allTimeBestTitle, leaderboard, allTimeLabel);
			RepopulateTextEntry(_allTimeBest, leaderboard, allTime);
			RepopulateTextEntry(_allTimeBestName, leaderboard, allTimeName);
			RepopulateTextEntry(_dailyBestTitle, leaderboard, dailyLabel);
			RepopulateTextEntry(_dailyBest, leaderboard, daily);
			RepopulateTextEntry(_dailyBestName, leaderboard, dailyName);
		}
	}

	/// <summary>
	/// Adds the field, or replaces the earlier one, so after a rebuild the map points at the new
	/// fields and not the destructed ones.
	/// </summary>
	void RepopulateTextEntry(Dictionary<string, MGTextField> dictEntry, DataTypes.Leaderboard leaderboard, MGTextField textField)
	{
		if (!dictEntry.ContainsKey(leaderboard.ToString()))
		{
			dictEntry.Add(leaderboard.ToString(), textField);
		}
		else
			dictEntry[leaderboard.ToString()] = textField;
	}

	private void handleSecretUnlock(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			GE_GameSettings.addToTotalDistance(1000000000);
			closeScreen();
			openScreen();
		}
	}

	/// <summary>
	/// Runs only on the release phase. It maps the banner's track ID to a pending level type and
	/// opens the load screen; an unknown ID only logs, and the load screen still opens.
	/// </summary>
	private void handleLevelStart(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			switch(uii.stringVal)
	        {
		        case "forest":
		        	GE_Main.instance.pendingLevelType = LEVEL_TYPE.forest;
		            break;

		        case "gk":
		        	GE_Main.instance.pendingLevelType = LEVEL_TYPE.gymkhana;
		            break;

		        case "city":
		        	GE_Main.instance.pendingLevelType = LEVEL_TYPE.city;
		            break;

		        case "ice":
		        	GE_Main.instance.pendingLevelType = LEVEL_TYPE.ice;
		            break;

		        case "desert":
		        	GE_Main.instance.pendingLevelType = LEVEL_TYPE.desert;
		            break;

		        default:
		        	
		            Debug.LogError("### bad level ID");
		            break;
	        }



	        MGMenuSystem.instance.openUIScreen<UI_Screen_LevelLoad>(string.Empty);
		}
	}

	public override void Update ()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.T))
		{
			GE_Main.instance.startLevel(LEVEL_TYPE.tutorial);
		}

		if (Input.GetKeyDown(KeyCode.D))
		{
			GE_Main.instance.startLevel(LEVEL_TYPE.desert);
		}

		if (_timeDisplay != null)
		{
			// Each component is padded to two digits, e.g. 1 h 5 m 9 s shows "01:05:09"; at zero
			// or below, the available text is shown instead.
			TimeSpan timeSpan = GE_GameSettings.timeTilFreebie;

			if (timeSpan.TotalSeconds > 0)
			{
				string hours = timeSpan.Hours.ToString();

				if (hours.Length < 2)
				{
					hours = "0" + hours;
				}

				string mins = timeSpan.Minutes.ToString();

				if (mins.Length < 2)
				{
					mins = "0" + mins;
				}

				string secs = timeSpan.Seconds.ToString();

				if (secs.Length < 2)
				{
					secs = "0" + secs;
				}

				_timeDisplay.setString(hours + ":" + mins + ":" + secs);
			}
			else
			{
				_timeDisplay.setString(GE_CopyDeck.Available);
			}
		}
	}

	/// <summary>
	/// For each leaderboard except none that has registered fields, fills the all-time and daily
	/// name, score and title. This happens only while the name field is still empty and the fetched
	/// name differs from it, so a name, once shown, is not changed by later calls.
	/// </summary>
	public void DisplayScores()
	{
		foreach (DataTypes.Leaderboard levelID in Data.leaderboard)
		{
			if (levelID == Data.leaderboard.none)
			{
				continue;
			}

			string id = levelID.ToString();

			if (_allTimeBest.ContainsKey(id))
			{
				string bestNameText = _allTimeBestName[id].uText.text;
				string bestName = MGGameServices.GetAllTimeBestPlayer((string)(DLeaderboard)levelID);
				Debug.Log("BEST: _" + bestName + "_");
				// Since bestNameText must be empty and differ from bestName, this branch needs a
				// non-empty fetched name, so the else branch that clears the score and title does
				// not run from here.
				if (bestNameText != bestName && bestNameText == string.Empty)
				{
					_allTimeBestName[id].uText.text = bestName;
					Debug.Log(bestName);
					if (_allTimeBestName[id].uText.text != string.Empty)
					{
						_allTimeBest[id].uText.text = "" +
							MGGameServices.GetAllTimeBest((string)(DLeaderboard)levelID).ToString("n0");
						_allTimeBestTitle[id].uText.text = GE_CopyDeck.AllTime;
					}
					else
					{
						_allTimeBest[id].uText.text = string.Empty;
						_allTimeBestTitle[id].uText.text = string.Empty;
					}
				}
			}

			if (_dailyBest.ContainsKey(id))
			{
				string dailyNameText = _dailyBestName[id].uText.text;
				// Double quotes in the daily player name are replaced with spaces, both here and
				// when it is stored below.
				string dailyName = string.Empty + MGGameServices.GetDailyBestPlayer((string)(DLeaderboard)levelID).Replace('"',' ');
				Debug.Log("BEST: _" + dailyName + "_");
				if (dailyNameText != dailyName && dailyNameText == string.Empty)
				{
					_dailyBestName[id].uText.text = string.Empty +
						MGGameServices.GetDailyBestPlayer((string)(DLeaderboard)levelID).Replace('"',' ');
					// An empty stored name clears the score and title, so a "Today" label never
					// appears without a player.
					if (_dailyBestName[id].uText.text != string.Empty)
					{
						_dailyBest[id].uText.text = "" +
							MGGameServices.GetDailyBest((string)(DLeaderboard)levelID).ToString("n0");
						_dailyBestTitle[id].uText.text = GE_CopyDeck.Today;
					}
					else
					{
						_dailyBest[id].uText.text = string.Empty;
						_dailyBestTitle[id].uText.text = string.Empty;
					}
				}
			}
		}
	}
}
