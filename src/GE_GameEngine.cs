/*
 * Runs one drifting-car session in Unity. init builds the player car, its collider, a pooled set
 * of smoke particles and the follow camera, and setLevelType attaches the level subsystem. Each
 * Update advances timers and shake, turns touch or key input into _inputTurn, steers the car along
 * a velocity that is blended toward its facing, and checks for road underneath. It also records a
 * rolling buffer of frame snapshots and drives one of several camera routines. After setCarIsDead,
 * a dead timer leads to setGameoverUI, which picks the next screen and decides whether restart
 * shows an interstitial; setReplayPoint replays the recorded frames on a separate replay car. Most
 * members share the static instance, the _playerCar reference (once it is null, Update switches to
 * the crash camera), the coin counters and _distanceReached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// In this class only intro, gameplay, paused and replay are ever assigned to the current mode;
/// Update and the input code branch on gameplay, intro and paused.
/// </summary>
public enum ENGINE_MODE {intro, gameplay, crashed, challenge, replay, rewind, paused};

/// <summary>
/// Hooks into the framework's lifecycle through init, destruct, destructObjects and Update, and
/// receives touch input through the handle* overrides, each of which returns false.
/// </summary>
public class GE_GameEngine : MGCoreSystem
{
    /// <summary>
    /// Assigned in init and exposed through instance, so the most recently initialised engine is
    /// the one other code reaches.
    /// </summary>
    private static GE_GameEngine 		_instance;

    public Camera						gameCamera;
    public Camera                       skyboxCamera;

    /// <summary>
    /// Starts in gameplay; setIntroMode switches to intro, and Update returns to gameplay once the
    /// car passes z 45.
    /// </summary>
    private ENGINE_MODE 				_currentMode = ENGINE_MODE.gameplay;
    private GE_BaseGameLevel 			_currentGameLevel;
    /// <summary>
    /// -1 means no touch has been chosen yet. Update resets it at the end of every frame, so
    /// handleMoved picks the steering touch afresh each frame when several fingers are down.
    /// </summary>
    private int							_activeTouchID = -1;

    /// <summary>
    /// Keyboard or axis steering. Each frame Update adds three times this value to _inputTurn and
    /// then multiplies it by 0.9, so a key tap fades out over a few frames.
    /// </summary>
    private float						_keySteer;

    /// <summary>
    /// Set by setIntroMode and cleared by setAsRespawn; while it is true, doMissions returns false,
    /// so the intro drive never counts toward missions.
    /// </summary>
    private bool 						_firstRaceOnTrack = false;

    /// <summary>
    /// Start and end tuning for speed, grip and slowdown. Update interpolates each pair by
    /// speedRatio, so a ratio of 0 uses the _begin value and 1 uses the _end value.
    /// </summary>
    public static float                 speed_begin;
    public static float                 grip_begin;
    public static float                 slowdown_begin;
    public static float                 speed_end;
    public static float                 grip_end;
    public static float                 slowdown_end;

    /// <summary>
    /// Rolling buffer of at most _snapshotCount entries, oldest at index 0 and newest last. Once
    /// full, the oldest object is moved to the end and overwritten instead of a new one being
    /// allocated.
    /// </summary>
    private List<FrameSnapshot>			_frameSnapshots = new List<FrameSnapshot>();

    /// <summary>
    /// setReplayPoint stores the scrub fraction times 3 here, and getReplayTime returns it.
    /// </summary>
    private float						_replayTime = 0f;
    /// <summary>
    /// Set by setReplayPoint and cleared by setAsRespawn. While it is set, Update skips both the
    /// live follow camera and the crash camera so the replay camera is left alone.
    /// </summary>
    private bool 						_replayMode = false;
    /// <summary>
    /// Replay camera controls, eased toward their targets on each setReplayPoint call. The orbit
    /// value is multiplied by 360 degrees of yaw, the height value by 10 units of vertical offset,
    /// and the zoom value by 35 degrees of field-of-view reduction.
    /// </summary>
    public float						replayOrbitAdjust = 0f;
    public float						replayOrbitAdjustTarget = 0f;
    public float						replayCamHeightAdjust = -0.42f;
    public float						replayCamHeightAdjustTarget = -0.42f;
    public float						replayCamZoomAdjust = 0f;
    /// <summary>
    /// Empty pivot that the camera is briefly parented to in setReplayPoint, so rotating the pivot
    /// swings the camera around the replay car.
    /// </summary>
    private GameObject					_replayCameraOrbitParent;

    /// <summary>
    /// Shake amplitude and phase. Update multiplies the amplitude by 0.925 each frame and advances
    /// the phase in proportion to it, so the shake dies away on its own.
    /// </summary>
    private float 						_camShakeAmp = 0f;
    private float 						_camShakeSin = 0;

    /// <summary>
    /// Vertical shake. Update advances the phase by _camShakeVerticalFreq each frame, multiplies
    /// the amplitude by 0.7 and zeroes it below 0.05; the phase wraps to 0 past 100000 to keep the
    /// float precise.
    /// </summary>
    private float 						_camShakeVerticalAmp = 0f;
    private float 						_camShakeVerticalSin = 0;
    private float 						_camShakeVerticalFreq = 0.9f;

    /// <summary>
    /// Largest squared movement seen among touches this frame. handleMoved uses it to pick the
    /// fastest-moving finger, and Update zeroes it each frame.
    /// </summary>
    private float						_tIDMagComp = 0f;

    /// <summary>
    /// Set to Screen.height / Screen.width by calculateFOVAndFollowDist and used as 60 + 24 ×
    /// modifier for the follow field of view. A 1080×1920 portrait screen gives 1.778, or about
    /// 102.7 degrees.
    /// </summary>
    private float						_camFOVMOdifier = 1f;

    /// <summary>
    /// Dot product of the camera's forward with world +Z, refreshed every Update: 1 when looking
    /// straight down +Z and -1 when looking the opposite way.
    /// </summary>
    public float						forwardCamDP;

    [HideInInspector]
    public string currentCarName = string.Empty;
    public string currentCarLogo = string.Empty;

    public LEVEL_TYPE					levelType;
    /// <summary>
    /// Multiplies the touch steering target. init sets it to -1 when the stored "invertSteer" value
    /// is below 1.
    /// </summary>
    public float						axisFlip = 1f;
    public int 						coinMultiplier = 1;

    /// <summary>
    /// Incremented every Update and wrapped to 0 above ten million. setAsRespawn zeroes it, and
    /// replay compares it with skid starting frame IDs.
    /// </summary>
    private int							_frameID = 0;

    /// <summary>
    /// Camera orbit angle around the car on the XZ plane. updateCamera moves it 20% per call toward
    /// the direction behind the car and adds a pull toward the drift direction.
    /// </summary>
    private float						camRadianCurrent;
    /// <summary>
    /// Car position at the previous camera update. The difference from it, times 6, is the motion
    /// vector that updateCamera smooths into _camTargetDiffSmooth.
    /// </summary>
    private Vector3 					_camTargetLast = Vector3.zero;
    private Vector3 					_camTargetDiff = Vector3.zero;
    private Vector3 					_camTargetDiffSmooth = Vector3.zero;

    [HideInInspector]
    public GameObject					mechanicalGibs;

    /// <summary>
    /// Live car. Once it is null, carAlive is false and Update runs the crash camera instead of
    /// steering.
    /// </summary>
    private GE_PlayerCar 				_playerCar;
    /// <summary>
    /// Separate car created lazily by setReplayPoint and flagged replayMode, so replay does not
    /// reuse the live car.
    /// </summary>
    private GE_PlayerCar 				_replayCar;
    public bool							isOnTrack = true;

    /// <summary>
    /// Touch steering state. The anchor is the x where the drag began and current is the latest x;
    /// their difference becomes positionTurn in Update.
    /// </summary>
    public bool 						touchEngaged = false;
    private float						_inputTurn = 0f;
    private float						_inputTurnLatent = 0f;
    private float						_steerPointAnchor = 0f;
    private float						_steerPointCurrent = 0f;

    /// <summary>
    /// Seconds of continuous on-track driving that pass tutorial phase 0. Update lowers it to 6
    /// when the car leaves the road with fewer than 6 seconds left.
    /// </summary>
    private float						_tutorial_onTrackTimeMax = 12f;

    /// <summary>
    /// Grows through addDistanceReached. _distanceBonusMod holds the last multiple of 5000 already
    /// rewarded, so each 5000 units pays its 50-coin bonus once.
    /// </summary>
    private float						_distanceReached = 0f;
    private float						_distanceBonusMod = 0f;

    private Vector3						_camLoc;
    private float						_camTilt = 30f;

    /// <summary>
    /// Fraction of the previous _inputTurn kept each frame when moving toward the touch target. At
    /// 0.5 the turn closes half the gap per frame.
    /// </summary>
    public float 						inputEase = 0.5f;

    /// <summary>
    /// Eases toward 1 by MGTime.delta10 each steering frame. It scales both the camera's drift pull
    /// and the rate at which velocity follows the new direction.
    /// </summary>
    private float						_easedSpeed = 0f;
    private Vector3						_camSideVec = Vector3.zero;
    private float						_camSide = 0f;

    /// <summary>
    /// When true, in camera mode 0 during gameplay, the car's yaw is snapped to the camera's yaw
    /// before each steering step.
    /// </summary>
    private bool 						_conformCarToCameraRotation = true;

    private float						_timeSpentDrifting = 0f;

    /// <summary>
    /// Skid lines handed over through giveSkids and reparented to this object. setReplayPoint
    /// shows, hides or rebuilds them to match the scrubbed frame.
    /// </summary>
    private List<GE_SkidLine>           _inheritedSkids = new List<GE_SkidLine>();

    /// <summary>
    /// Three coin sources, summed by getNumCoinsTotal. Only _numCoinsCollected drives the per-run
    /// coin achievements.
    /// </summary>
    private int							_numCoinsCollected = 0;
    private int							_numCoinsFromMission = 0;
    private int							_numCoinsFromDrift = 0;

    /// <summary>
    /// Each coin raises the combo and resets the timer to 1.05 seconds. Update counts the timer
    /// down and zeroes the combo once it goes below 0.
    /// </summary>
    private int							_coinCombo;
    private float						_comboTimer;

    private bool                        _firstTouch = false;

    /// <summary>
    /// Tutorial progress. incrementTutorial stores the phase in local storage and sets a 3.5-second
    /// success timer before the next check can pass.
    /// </summary>
    public float						tutorialSuccessTimer = 0f;
    public int							tutorialPhase = 0;
    private float						_onTrackTimer = 0f;
    private float						_tutorialEndTimer = 0f;

    /// <summary>
    /// Height passed to updateCamera. It is 0.5 for the intro, and outside intro mode it eases
    /// toward 6.
    /// </summary>
    private float						_baseCamHeight = 4f;

    /// <summary>
    /// Blend from the intro camera (0) to the follow camera (1). It is squared before being used as
    /// the follow camera's percentageAffect, so the handover starts slowly.
    /// </summary>
    private float						_transitionSwapoverP = 1f;

    private float						_easedTilt = 0f;
    private float						_camRumbleSin = 0f;

    /// <summary>
    /// Camera position captured before each live camera update. At the crash, its difference from
    /// the current position gives _camEaseOutVec, which Update keeps applying at 75% while
    /// multiplying it by 0.95 each frame.
    /// </summary>
    private Vector3						_lastCameraPos;
    private Vector3						_camEaseOutVec;

    /// <summary>
    /// Car position at the crash, which the crash camera turns toward.
    /// </summary>
    private Vector3						_crashPosition;
    private bool 						_carIsDead = false;
    private bool 						_setGameoverUI = false;
    /// <summary>
    /// Counts up after a crash until it passes 3 seconds and setGameoverUI runs. It starts at the
    /// session adjustment, and handleUp adds 0.5 per touch release.
    /// </summary>
    private float						_deadTimer = 0f;

    /// <summary>
    /// Holds _snapshotCount + 20 smoke particles, with snapshots enabled for _snapshotCount frames,
    /// so replay can restore the smoke state.
    /// </summary>
    private MGObjectPool 				_smokePool;

    /// <summary>
    /// Length in unscaled seconds of the 3-2-1 countdown after focus loss.
    /// </summary>
    private float						_restoreDuation = 2f;

    /// <summary>
    /// Both timers run only after the first touch. setAsRespawn zeroes the race timer but not the
    /// general timer, so totalLevelSeconds spans respawns.
    /// </summary>
    private float						_generalGameTimer;
    private float						_raceTimer;

    /// <summary>
    /// Target/current pairs for camera modifiers. The drift adjustment moves its target 0.01 per
    /// frame toward the clamped drift; the track-piece targets follow the closest piece's camera
    /// mods, and each current value eases toward its target.
    /// </summary>
    private float						_cameraHeightAdjustTarget;
    private float						_cameraHeightAdjustCurrent;
    private float						_cameraHeightTrackModTarget;
    private float						_cameraHeightTrackModCurrent;
    private float						_cameraRearTrackModTarget;
    private float						_cameraRearTrackModCurrent;
    private float						_cameraFOVTrackModTarget;
    private float						_cameraFOVTrackModCurrent;

    private GE_TrackPiece				_lastTrackPiece;
    /// <summary>
    /// Frame ID captured by resetReplayParams. setReplayPoint treats it as the frame of the newest
    /// snapshot when matching skid lines.
    /// </summary>
    private int							_crashFrameID;
    private float						_carSpeed;

    /// <summary>
    /// Focus-loss countdown state. _displayedRestoreIndex holds the step already on screen, so the
    /// countdown text is only rebuilt when the step changes.
    /// </summary>
    private bool						_restoringFromLostFocus;
    private float						_restoreFocusTimer;
    private int							_displayedRestoreIndex = -1;

    /// <summary>
    /// Engine sound exists only if sound volume was above 0 at init. The backup trigger plays music
    /// one second after the first touch following a respawn.
    /// </summary>
    private AudioSource					_engineAudio;
    private bool						_musicRestartBackupTrigger;
    private float						_musicRestartTimer;

    /// <summary>
    /// Allows one automatic quality drop per run; setFirstTouch resets it.
    /// </summary>
    public bool							qualitySwitched;

    /// <summary>
    /// Frames of history kept for replay, both in _frameSnapshots and in the smoke pool.
    /// </summary>
    private int							_snapshotCount = 180;

    /// <summary>
    /// Prepares the run. Update relies on the car, smoke pool and orbit pivot created here. If
    /// neither the selected car nor the stored "firstCar" is loaded, it closes the game and returns
    /// early, leaving everything after that point unset.
    /// </summary>
    public override void init()
    {
        base.init();
        _instance = this;
        coinMultiplier = 1;

        // Restores the camera mode saved by the cameraMode setter; 0 is the default follow camera.
        _cameraMode = MGLocalStorage.getInt("cameraMode", 0);
        mechanicalGibs = new GameObject("mechanicalGibs");
        mechanicalGibs.transform.parent = this.transform;

        _replayCameraOrbitParent = new GameObject("replayCamOrbit");
        _replayCameraOrbitParent.transform.parent = this.transform;

        _generalGameTimer = 0f;
        _raceTimer = 0f;

        inputEase = 0.5f;
        tutorialPhase = 0;

        Transform carTransform = null;
        // Falls back to the car saved under "firstCar" when the selected ID is not among the
        // loaded cars.
        if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
        {
            carTransform = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
        }
        else
        {
            Debug.LogError("### selected car does not exist > GE_GameSettings.selectedCar: "+GE_GameSettings.selectedCar);
            if (GE_Assets.instance.loadedCars.ContainsKey(MGLocalStorage.getString("firstCar", String.Empty)))
            {
                carTransform = GE_Assets.instance.loadedCars[MGLocalStorage.getString("firstCar", String.Empty)].transform;
            }
        }
        if (carTransform == null)
        {
            Debug.LogError("### selected car could not be found, returning to car selector");
            // Returns right after closing, so the car, audio, camera reset and smoke pool below
            // are skipped.
            GE_Main.instance.closeGame(true, true);
            return;
        }
        _playerCar = createObj<GE_PlayerCar>(carTransform);
        // Base scale of 1.25. The easter-egg flags below replace it with 0.1 or 2.5, and the
        // massive-cars check runs last, so it wins if both are set.
        _playerCar.s = 1.25f;

        // The engine sound is parented to the car so it follows it. With sound muted, _engineAudio
        // stays null and Update skips the fade.
        if (MGSoundManager.instance._audioSoundVolume > 0f)
        {
            MGBaseObject engineObj = createObj(GE_Assets.instance.engineSound);
            engineObj.transform.parent = _playerCar.transform;
            _engineAudio = engineObj.GetComponent<AudioSource>();
        }

        BoxCollider carCollider = _playerCar.gameObject.GetComponentInChildren<BoxCollider>();
        if (carCollider != null)
        {
            // Enlarges the hit box. Every axis is scaled by 1.33, then x again by 1.25, so width
            // grows about 1.66 times in total; the box is then shifted 0.5 units toward world -Z.
            carCollider.size *= 1.33f;
            carCollider.size = new Vector3(carCollider.size.x * 1.25f, carCollider.size.y, carCollider.size.z);
            carCollider.gameObject.transform.position = new Vector3(carCollider.gameObject.transform.position.x, carCollider.gameObject.transform.position.y, carCollider.gameObject.transform.position.z - 0.5f);  
        }

        if (GE_Main.instance.easterEgg_tinyCars)
            _playerCar.s = 0.1f;

        if (GE_Main.instance.easterEgg_massiveCars)
            _playerCar.s = 2.5f;

        // y 0.05 matches the height Update pins the car to on every moving frame.
        _playerCar.transform.position = new Vector3(0f, 0.05f, 0f);

        _camTargetDiffSmooth = Vector3.zero;
        _camTargetDiff = Vector3.zero;

        currentCarName = _playerCar.carDisplayName;
        currentCarLogo = _playerCar.sponsorLogo;

        // reset camera
        camRadianCurrent = MathLib.getXZVec3DiffRadians(_playerCar.transform.position, _playerCar.transform.position - (_playerCar.transform.forward * 50f));
        _camEaseOutVec = Vector3.zero;
        Vector3 camRearVec = MathLib.radiansToXZVector3(camRadianCurrent, 10f)+new Vector3(0f, 5.9f, 0f);
        _camLoc = _playerCar.transform.position+camRearVec+_camSideVec;
        gameCamera.transform.position = _camLoc;
        _camSideVec = Vector3.zero;
        gameCamera.transform.LookAt(_playerCar.transform.position + new Vector3(0f, 1.6f, 0f));
        // Uses the current modifier, which is 1 until calculateFOVAndFollowDist runs, giving 88
        // degrees.
        gameCamera.fieldOfView = 88f * _camFOVMOdifier;
        _camTargetLast = _playerCar.transform.position;
        // done

        if (MGLocalStorage.getInt("invertSteer", 1) < 1)
            axisFlip = -1f;

        _numCoinsCollected = 0;

        _smokePool = createObjectPool("smokePool");
        // Twenty more particles than snapshot frames. Each particle's prefab is picked at random
        // from the car's custom smoke list when it has one, otherwise from the shared drift smoke.
        for (int i=0; i<_snapshotCount + 20; i++)
        {
            GE_TrackSmokeParticle smoke = createObj<GE_TrackSmokeParticle>(MGTools.getRandomElementFromList<Transform>(_playerCar != null && _playerCar.customSmoke.Count > 0 ? _playerCar.customSmoke : GE_Assets.instance.driftSmoke));
            _smokePool.addObjectToPool( smoke );
        }
        // Must follow filling the pool, so snapshots cover every particle in it.
        _smokePool.enableSnapshots(_snapshotCount);
    }

    /// <summary>
    /// Stops the tyre screech on the live or the replay car before the base teardown.
    /// </summary>
    public override void destruct() {
        if (activeCar != null) {
            activeCar.StopScreech();
        }
        base.destruct();
    }

    /// <summary>
    /// Arms the countdown handled in Update, which only runs while the mode is gameplay.
    /// </summary>
    public void setFocusLossRestore()
    {
        _restoringFromLostFocus = true;
        _restoreFocusTimer = 0f;
    }

    public static GE_GameEngine instance {
        get {
            return _instance;
        }
    }
    public ENGINE_MODE engineMode {
        get {
            return _currentMode;
        }
    }
    public GE_BaseGameLevel currentLevel {
        get {
            return _currentGameLevel;
        }
    }
    public bool isPaused {
        get {
            return _currentMode == ENGINE_MODE.paused;
        }
    }

    /// <summary>
    /// Toggles pause. It does nothing when the back button is missing or the mode is neither
    /// gameplay nor paused. Pausing sets Time.timeScale to 0 and adds a pause graphic whose tap
    /// calls this method again to resume, plus a home button placed at the back button, offset 20
    /// right and 20 down.
    /// </summary>
    public void pauseGame(MGUIInteraction uii = null)
    {
        if (_currentMode == ENGINE_MODE.gameplay) {
            if (UI_Screen_Gameplay.instance.backBtn == null) {return;}
            Time.timeScale = 0f;
            _currentMode = ENGINE_MODE.paused;
            if (UI_Screen_Gameplay.instance.pauseGraphic != null) {UI_Screen_Gameplay.instance.pauseGraphic.destruct();}
            if (UI_Screen_Gameplay.instance.btnHome != null) {UI_Screen_Gameplay.instance.btnHome.destruct();}
            UI_Screen_Gameplay.instance.pauseGraphic = UI_Screen_Gameplay.instance.createButtonSprite("gPauseGraphic", pauseGame);
            UI_Screen_Gameplay.instance.btnHome = UI_Screen_Gameplay.instance.createButtonSprite("gIconGameOverHome", ExitToMenu);
            UI_Screen_Gameplay.instance.btnHome.s = 0.75f;
            UI_Screen_Gameplay.instance.btnHome.transform.position = UI_Screen_Gameplay.instance.backBtn.transform.position;
            UI_Screen_Gameplay.instance.btnHome.x += 20f;
            UI_Screen_Gameplay.instance.btnHome.y -= 20f;
            UI_Screen_Gameplay.instance.backBtn.visible = false; 
        } else if (_currentMode == ENGINE_MODE.paused) {
            Time.timeScale = 1f;
            _currentMode = ENGINE_MODE.gameplay;
            if (UI_Screen_Gameplay.instance.pauseGraphic != null) {UI_Screen_Gameplay.instance.pauseGraphic.destruct();}
            if (UI_Screen_Gameplay.instance.btnHome != null) {UI_Screen_Gameplay.instance.btnHome.destruct();}
            UI_Screen_Gameplay.instance.backBtn.visible = true; 
        }
    }

    /// <summary>
    /// Closes the game first, then reports the quit with the whole-second level time.
    /// </summary>
    public void ExitToMenu(MGUIInteraction uii = null) {
        GE_Main.instance.closeGame(true, true);
        GE_Analytics.QuitLevel(GE_Main.instance.currentLevelType.ToString(), instance.totalLevelSeconds);
    }

    /// <summary>
    /// Starts the intro drive: the car is placed 250 units behind the origin and, because
    /// setFirstTouch is called, moves without any input. Update switches to gameplay and starts
    /// music once the car passes z 45.
    /// </summary>
    public void setIntroMode() {
        _firstRaceOnTrack = true;
        MGSoundManager.instance.stopMusic();
        _currentMode = ENGINE_MODE.intro;
        _playerCar.transform.position = new Vector3(0f, 0.5f, -250f);
        _baseCamHeight = 0.5f;
        _transitionSwapoverP = 0f;
        setFirstTouch();
    }

    public float carSpeed {
        get {
            return _carSpeed;
        }
    }
    /// <summary>
    /// Angle in degrees between the camera's rotation and a rotation looking down world +Z.
    /// </summary>
    public float sunAngle {
        get {
            return Quaternion.Angle(gameCamera.transform.rotation, Quaternion.LookRotation(new Vector3(0f,0f,1f)));
        }
    }

    private int _cameraMode = 0;
    /// <summary>
    /// Persisted on every set. Update resets any value above 5 to 0 before choosing a camera
    /// routine.
    /// </summary>
    public int cameraMode {
        get {
            return _cameraMode;
        }
        set {
            _cameraMode = value;
            MGLocalStorage.setInt("cameraMode", value);
        }
    }

    /// <summary>
    /// Compares exact types, so a subclass of GE_Tutorial does not count. With no level it returns
    /// false.
    /// </summary>
    public bool isTutorial {
        get {
            if (_currentGameLevel != null)
                return _currentGameLevel.GetType() == typeof(GE_Tutorial);

            return false;
        }
    }

    public bool carAlive {
        get {
            return _playerCar != null;
        }
    }

    /// <summary>
    /// Missions are off in the tutorial and during the intro drive before the first respawn.
    /// </summary>
    public bool doMissions {
        get {
            if (isTutorial) {
                return false;
            }
            if (_firstRaceOnTrack) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Empties the smoke pool before the base class destroys its objects.
    /// </summary>
    public override void destructObjects()
    {
        _smokePool.clearPool();
        base.destructObjects();
    }

    public bool firstTouch {
        get {
            return _firstTouch;
        }
    }

    /// <summary>
    /// Takes ownership of skid lines by reparenting them here; null entries are skipped.
    /// </summary>
    public void giveSkids(List<GE_SkidLine> inSkids) {
        foreach(GE_SkidLine skid in inSkids) {
            if (skid != null) {
                skid.transform.parent = this.transform;
                _inheritedSkids.Add(skid);
            }
        }
    }
    
    /// <summary>
    /// Records the current frame as the end of the replay window, and setReplayPoint maps snapshot
    /// indices to frame IDs relative to it.
    /// </summary>
    public void resetReplayParams()
    {
        _crashFrameID = _frameID;
    }

    /// <summary>
    /// Runs a gymkhana level in demo mode and turns on the camera's audio listener.
    /// </summary>
    public void doWebDemo() {
        _currentGameLevel = addSubSystem<GE_Gymkhana>();
        _currentGameLevel.demoInit();
        gameCamera.GetComponent<AudioListener>().enabled = true;
    }

    /// <summary>
    /// Replaces the live car with the given car ID, falling back to the default car. Unlike init,
    /// it does not rescale the car, enlarge its collider or attach engine audio.
    /// </summary>
    public void swapCar(string carDataID)
    {
        Debug.Log("swap car > carDataID: "+carDataID);
        _playerCar.destruct();
        GE_GameSettings.selectedCar = carDataID;
        Transform carTransform = null;
        if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
        {
            carTransform = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
        }
        if (!carTransform)
        {
            carTransform = GE_Assets.instance.defaultCar;
        }
        _playerCar = createObj<GE_PlayerCar>(carTransform);
    }

    /// <summary>
    /// Recomputes the field-of-view modifier for the current screen, removes any previous level
    /// subsystem, then adds and initialises the one for this type. It also resets the drift time
    /// and logs the level start.
    /// </summary>
    public void setLevelType(LEVEL_TYPE inType)
    {
        calculateFOVAndFollowDist();
        levelType = inType;
        _timeSpentDrifting = 0f;
        GE_Analytics.LevelStart(levelType.ToString());
        if (_currentGameLevel != null)
        {
            removeSubSystem(_currentGameLevel);
        }
        switch (levelType)
        {

            case LEVEL_TYPE.forest:
                _currentGameLevel = addSubSystem<GE_ForestRoad>();
                break;
            case LEVEL_TYPE.city:
                _currentGameLevel = addSubSystem<GE_City>();
                break;
            case LEVEL_TYPE.gymkhana:
                _currentGameLevel = addSubSystem<GE_Gymkhana>();
                break;
            case LEVEL_TYPE.ice:
                _currentGameLevel = addSubSystem<GE_Iceroad>();
                break;
            case LEVEL_TYPE.desert:
                _currentGameLevel = addSubSystem<GE_Desert>();
                break;
            case LEVEL_TYPE.tutorial:
                _currentGameLevel = addSubSystem<GE_Tutorial>();
                break;
            default:
                break;
        }
        _currentGameLevel.initLevel();
    }

    /// <summary>
    /// Three tiers: level 2 clips at 180 units, level 1 at 310, anything else at 750. Every tier
    /// removes the skybox layer from the game camera, turns on the skybox camera and, when the
    /// level's big-ground first child has a mesh renderer, uses that material's fog colour as both
    /// cameras' background.
    /// </summary>
    public void SetQualitySettings() {
        if (GE_GameSettings.performanceLevel == 1 || GE_GameSettings.performanceLevel == 2) { // improve performance
            if (GE_GameSettings.performanceLevel == 2)
                gameCamera.farClipPlane = 180f; // reduce farClipPlane
            else
                gameCamera.farClipPlane = 310f;
            // improve performance: reduce culling mask to fit cubemap
            // The mask & 31 keeps the shift in range. NameToLayer returns -1 for an unknown name,
            // and -1 & 31 is 31.
            gameCamera.cullingMask = gameCamera.cullingMask & ~(1 << (LayerMask.NameToLayer("skybox") & 31));

            skyboxCamera.gameObject.SetActive(true);

            if (currentLevel._bigGround != null && currentLevel._bigGround.transform.childCount > 0 && currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>() != null){
                Color fogColor = currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetColor("_FogColor");
                gameCamera.backgroundColor = fogColor;
                skyboxCamera.backgroundColor = fogColor;
            }
        } else {
            // reset bigdistance far clip plane
            gameCamera.farClipPlane = 750f;
            gameCamera.cullingMask = gameCamera.cullingMask & ~(1 << (LayerMask.NameToLayer("skybox") & 31));

            skyboxCamera.gameObject.SetActive(true);

            if (currentLevel._bigGround != null  && currentLevel._bigGround.transform.childCount > 0 && currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>() != null){
                Color fogColor = currentLevel._bigGround.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial.GetColor("_FogColor");
                gameCamera.backgroundColor = fogColor;
                skyboxCamera.backgroundColor = fogColor;
            }
        }
    }

    /// <summary>
    /// The level's track is set only when "musicOn" is stored above 0; resumeMusic is called either
    /// way.
    /// </summary>
    public void playMusic() {
        if (MGLocalStorage.getInt("musicOn", 1) > 0)
        {
            MGSoundManager.instance.ChangeMusicVolume(1f);
            MGSoundManager.instance.setMusic( _currentGameLevel.musicID, true );
        }
        MGSoundManager.instance.resumeMusic();
    }

    public int frameID {
        get {
            return _frameID;
        }
    }
    public float inputTurn {
        get {
            return _inputTurn;
        }
    }

    public void addDistanceReached(float amount) {
        _distanceReached += amount;
    }

    public float comboTimer {
        get {
            return _comboTimer;
        }
    }

    /// <summary>
    /// A doubler counts as two coins. The combo achievement fires when the combo equals 20 exactly,
    /// so it is checked once per combo rather than on every later coin.
    /// </summary>
    public void collectCoin(bool doubler = false)
    {
        _numCoinsCollected++;
        if (doubler)
        {
            _numCoinsCollected++;
        }
        MGSoundManager.instance.playSoundByName("coinCollect");

        _coinCombo++;
        _comboTimer = 1.05f;
        if (_coinCombo == 20)
        {
            MGGameServices.SetAchievement(Data.achievement.multi_20, true);
        }

        if (doMissions) {
            GE_GameSettings.checkMissionParams_coinCombo(_coinCombo);
            GE_GameSettings.checkMissionParams_coinCollected(_numCoinsCollected);
        }
    }

    /// <summary>
    /// Truncated to whole seconds: 59.9 seconds gives 59.
    /// </summary>
    public int totalLevelSeconds {
        get {
            return (int)_generalGameTimer;
        }
    }

    public int currentRaceSeconds {
        get {
            return (int)_raceTimer;
        }
    }

    public void addMissionCoins(int inVal) {
        _numCoinsFromMission += inVal;
    }

    /// <summary>
    /// Rounds to the nearest unit. The display version divides by 10 first, so 1234.6 shows as 123.
    /// </summary>
    public float getPlayerDist() {
        return Mathf.Round(_distanceReached);
    }
    public int getDisplayPlayerDist() {
        // metre/10
        return (int)Mathf.Round(_distanceReached/10f);
    }
    public int getNumCoinsCollected() {
        return _numCoinsCollected;
    }
    public int getNumCoinsFromMission() {
        return _numCoinsFromMission;
    }
    public int getNumCoinsFromDrift() {
        return _numCoinsFromDrift;
    }
    public int getNumCoinsTotal() {
        return _numCoinsCollected + _numCoinsFromMission + _numCoinsFromDrift;
    }

    public void resetCoinsToZero() {
        _numCoinsCollected = 0;
        _numCoinsFromMission = 0;
        _numCoinsFromDrift = 0;
    }

    public GE_TrackSmokeParticle getSmokeParticle()
    {
        return _smokePool.getAvailableObject<GE_TrackSmokeParticle>();
    }

    /// <summary>
    /// Landscape 1920×1080 gives 0.5625, which becomes a follow field of view of 60 + 24 × 0.5625 =
    /// 73.5, then 66.15 after the landscape factor of 0.9.
    /// </summary>
    public void calculateFOVAndFollowDist() {
        _camFOVMOdifier = (float)Screen.height / (float)Screen.width;
    }

    /// <summary>
    /// Casts the screen point against the "groundPlane" layer out to 10000 units. On a miss, wc is
    /// zero and the result is false.
    /// </summary>
    public bool getGroundCoordinateFromScreenInput(Vector3 inInput, out Vector3 wc)
    {
        Ray wRay = gameCamera.ScreenPointToRay(inInput);
        RaycastHit rayHit;
        int layerMask = 1 << LayerMask.NameToLayer("groundPlane");

        if (Physics.Raycast(wRay, out rayHit, 10000f, layerMask)) {
            wc = rayHit.point;
            return true;
        }
        wc = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Records a finished run. Deaths are incremented before AchievementsEndRun, so the crash
    /// achievements see this run. The per-car and leaderboard values use inDist, while the car
    /// stats use _distanceReached/10.
    /// </summary>
    public void setDistanceRecord(int inDist, bool forceOverride=false) {
        GE_Main.instance.flagCloudSaveRequired();
        GE_GameSettings.setDistanceRecord(inDist, GE_Main.instance.currentLevelType);
        GE_GameSettings.addToTotalDistance(inDist);
        GE_GameSettings.addToTotalDeatths(1);

        AchievementsEndRun(inDist);

        if (_playerCar != null) {
            GE_GameSettings.addCarDistance(_playerCar.carDataID, inDist);
        }
        // Scores are submitted only for levels that have a leaderboard, after being converted by
        // divideDistanceValue.
        if (_currentGameLevel.leaderboardID != Data.leaderboard.none)
        {
            Debug.Log("SUBMIT SCORE to "+(string)_currentGameLevel.leaderboardID);
            MGGameServices.SubmitScore(GE_GameSettings.divideDistanceValue(inDist), _currentGameLevel.leaderboardID);
        }

        int playerDistCounter = (int)Mathf.Round(_distanceReached/10f);
        GE_Main.instance.addCarStatsData(_playerCar.carDataID, playerDistCounter);
    }

    /// <summary>
    /// Adds whole seconds only; the fraction is dropped.
    /// </summary>
    public void AddTimeDrifting() {
        GE_GameSettings.timeDriftingAllTime += (int)_timeSpentDrifting;
    }

    /// <summary>
    /// Uses integer tenths of the distance. Each threshold is checked on its own, so 1200 units
    /// (120) unlocks dist_100 only, while 100 coins unlocks the 25, 50 and 100 coin achievements
    /// together.
    /// </summary>
    public void AchievementsEndRun(int inDist) {
        int playerDistCounter = inDist/10;

        if (_numCoinsCollected >= 100) {
            MGGameServices.SetAchievement(Data.achievement.coin_run_100, true);
        }
        if (_numCoinsCollected >= 50) {
            MGGameServices.SetAchievement(Data.achievement.coin_run_50, true);
        }
        if (_numCoinsCollected >= 25) {
            MGGameServices.SetAchievement(Data.achievement.coin_run_25, true);
        }
        if (_numCoinsCollected == 1) {
            MGGameServices.SetAchievement(Data.achievement.coin_1, true);
        }
        // A coinless run extends the dry-spell streak and any coin clears it; runs of 30 or less
        // extend the short-run streak in the same way.
        if (_numCoinsCollected == 0) {
            GE_GameSettings.addToDrySpell(1);
        } else {
            GE_GameSettings.clearDrySpell();
        }
        if (playerDistCounter <= 30) {
            GE_GameSettings.addToUnder30Runs(1);
        } else {
            GE_GameSettings.clearUnder30Runs();
        }
        if (GE_GameSettings.totalDeaths >= 1000) {
            MGGameServices.SetAchievement(Data.achievement.crash_1000, true);
        }
        if (GE_GameSettings.totalDeaths >= 100) {
            MGGameServices.SetAchievement(Data.achievement.crash_100, true);
        }
        if (playerDistCounter >= 2500) {
            MGGameServices.SetAchievement(Data.achievement.dist_2500, true);
        }
        if (playerDistCounter >= 1000) {
            MGGameServices.SetAchievement(Data.achievement.dist_1000, true);
        }
        if (playerDistCounter >= 500) {
            MGGameServices.SetAchievement(Data.achievement.dist_500, true);
        }
        if (playerDistCounter >= 250) {
            MGGameServices.SetAchievement(Data.achievement.dist_250, true);
        }
        if (playerDistCounter >= 100) {
            MGGameServices.SetAchievement(Data.achievement.dist_100, true);
        }
    }

    /// <summary>
    /// Called at the crash. It adds this run's drift time to the lifetime total before checking the
    /// drift achievements, then sets up the crash camera and the dead timer.
    /// </summary>
    public void setCarIsDead()
    {
        GE_Analytics.CrashCar(GE_Main.instance.currentLevelType.ToString(), (int)Mathf.Round(_distanceReached/10f), _numCoinsCollected);
        GE_GameSettings.addToTotalDriftingTime(_timeSpentDrifting);
        if (GE_GameSettings.totalDriftingTime > 5000f) {
            MGGameServices.SetAchievement(Data.achievement.drift_5000, true);
        }
        if (GE_GameSettings.totalDriftingTime > 1000f) {
            MGGameServices.SetAchievement(Data.achievement.drift_1000, true);
        }

        // Last frame's camera motion plus a small lift. It is pulled 25% toward a 3-unit vector
        // pointing from the car to the closest track piece, so the camera drifts back toward the
        // road.
        _camEaseOutVec = gameCamera.transform.position - _lastCameraPos;
        _camEaseOutVec.y += 0.1f;
        if (_playerCar != null)
        {
            _crashPosition = _playerCar.transform.position;
            if (_currentGameLevel.closestTrackPiece != null)
                _camEaseOutVec += ((((_currentGameLevel.closestTrackPiece.transform.position - _playerCar.transform.position).normalized * 3f) - _camEaseOutVec) * 0.25f);
        }

        _carIsDead = true;
        // The timer starts at the session adjustment, which then grows by 0.04 per crash up to
        // 0.75. Later crashes therefore reach the 3-second threshold sooner, waiting at least 2.25
        // seconds.
        _deadTimer = 0f + GE_Main.instance.deadTimerAdjustPerSession;
        GE_Main.instance.deadTimerAdjustPerSession += 0.04f;
        if (GE_Main.instance.deadTimerAdjustPerSession > 0.75f)
        {
            GE_Main.instance.deadTimerAdjustPerSession = 0.75f;
        }
    }

    public void setFirstTouch()
    {
        _firstTouch = true;
        qualitySwitched = false;
    }

    /// <summary>
    /// Prefers the live car and falls back to the replay car, so callers still reach a car after a
    /// crash.
    /// </summary>
    public GE_PlayerCar activeCar {
        get {
            if (_playerCar != null) {return _playerCar;}
            if (_replayCar != null) {return _replayCar;}
            return null;
        }
    }

    /// <summary>
    /// Touches whose y is above half the screen height are ignored. Others set both anchor and
    /// current to the touch x, so steering starts at zero.
    /// </summary>
    public override bool handleDown(int tID, Vector3 tPosition)
    {
        base.handleDown(tID, tPosition);
        if (tPosition.y > Screen.height / 2)
        {
            return false;
        }
        _steerPointAnchor = tPosition.x;
        _steerPointCurrent = _steerPointAnchor;
        touchEngaged = true;
        return false;
    }

    public override bool handleMoved(Vector3 tVec, int tID, Vector3 tPosition)
    {
        base.handleMoved(tVec, tID, tPosition);

        // With several fingers down, the steering finger becomes whichever moves fastest this
        // frame: it must move more than 1 unit squared, or no finger may be chosen yet. Switching
        // fingers re-anchors steering at the new finger's x.
        if (Input.touchCount>1) {
            if (tID != _activeTouchID) {
                float mags = tVec.sqrMagnitude;
                if (mags > 1f || _activeTouchID == -1) {
                    if (mags > _tIDMagComp) {
                        _tIDMagComp = mags;
                        _activeTouchID = tID;
                        _steerPointAnchor = tPosition.x;
                        _steerPointCurrent = _steerPointAnchor;
                    }
                }
            }else {
                _tIDMagComp = tVec.sqrMagnitude;
            }
        }else {
            _activeTouchID = tID;
        }

        if (tID == _activeTouchID)
        {
            // A horizontal drag of more than 10 units also engages steering and counts as the
            // first touch, which covers drags that began in the ignored upper half.
            if (!touchEngaged && Mathf.Abs(tVec.x)>10f)
            {
                _firstTouch = true;
                touchEngaged = true;
                _steerPointAnchor = tPosition.x;
                _steerPointCurrent = _steerPointAnchor;
            }
            _steerPointCurrent = tPosition.x;
        }

        return false;
    }

    public override bool handleUp(int tID, Vector3 tPosition)
    {
        base.handleUp(tID, tPosition);
        // Any release stops touch steering; Update then eases _inputTurn back toward 0.
        touchEngaged = false;

        // While dead, each release adds half a second, which brings the game-over screen sooner.
        if (_carIsDead == true) {
            _deadTimer += 0.5f;
        }

        return false;
    }

    /// <summary>
    /// Shows an interstitial first when the game-over flow asked for one; otherwise it checks
    /// connectivity and restarts at once.
    /// </summary>
    public void restart()
    {
        if (_showAdOnRestart) {
            // show interstitial
            TryInterstitialAd(restartAfterInterstitial);
        }else {
            GE_Advertising.CheckIfOnline();
            restartAfterInterstitial();
        }
    }

    /// <summary>
    /// Closes the current game and starts a new one on the same level type.
    /// </summary>
    public void restartAfterInterstitial() {
        GE_Main.instance.closeGame(false, false);
        GE_Main.instance.startGame(GE_Assets.instance.engineTransform, levelType, true);
    }

    /// <summary>
    /// Resets per-run state for a new attempt. It snaps the camera behind the car, clears the
    /// replay buffer, skids and gibs, zeroes coins and death state, and arms the backup that plays
    /// music one second after the first touch.
    /// </summary>
    public void setAsRespawn()
    {
        _camTargetDiff = new Vector3(0f, 1f, -1f);
        
        _musicRestartTimer = 0f;
        Debug.Log("restart >> _musicRestartBackupTrigger to true");
        _musicRestartBackupTrigger = true;

        _firstRaceOnTrack = false;
        // Uses snap, so the camera jumps straight to its target; the car and current level must
        // already exist.
        updateCamera(7f, _baseCamHeight, 1f, true, 1f);
        _frameID = 0;

        _raceTimer = 0f;
        GE_GameSettings.generateMission();

        _frameSnapshots.Clear();
        _replayMode = false;
        _inheritedSkids.Clear();
        if (mechanicalGibs != null)
        {
            Destroy(mechanicalGibs);
        }
        mechanicalGibs = new GameObject("mechanicalGibs");
        mechanicalGibs.transform.parent = this.transform;
        resetCoinsToZero();
        _carIsDead = false;
        _setGameoverUI = false;
        _deadTimer = 0f;

        coinMultiplier = 1;
    }

    /// <summary>
    /// Pinch and wheel input is accepted but has no effect.
    /// </summary>
    public override bool handlePinchClose(float mag, float ratio, Vector3 centroid)
    {
        return false;
    }

    public override bool handlePinchOpen(float mag, float ratio, Vector3 centroid)
    {
        return false;
    }
    
    public override bool handleMouseWheel(float wDelta, Vector3 mousePosition)
    {
        if (wDelta > 0f) {}
        if (wDelta < 0f) {}
        return false;
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Places the follow camera. Drift and the closest track piece adjust height and rear distance,
    /// the orbit angle chases the direction behind the car plus a drift pull, and the camera looks
    /// a little ahead of the car. percentageAffect blends position and rotation from where the
    /// camera is, where 1 means full, and snap jumps all eased state to its target.
    /// </summary>
    private void updateCamera(float rearDist, float camHeight, float lookHeight, bool snap = false, float percentageAffect = 1)
    {
        // Drift of 10 or more counts as full. The target moves only 0.01 per frame, so a sudden
        // drift of 10 takes 100 frames to reach 1 even before the current value eases toward it.
        float carDrift101 = Mathf.Clamp(_playerCar.drift/10f, 0f, 1f);
        if (carDrift101 > _cameraHeightAdjustTarget)
        {
            _cameraHeightAdjustTarget += 0.01f;
        }
        if (carDrift101 < _cameraHeightAdjustTarget)
        {
            _cameraHeightAdjustTarget -= 0.01f;
        }
        _cameraHeightAdjustCurrent += (_cameraHeightAdjustTarget-_cameraHeightAdjustCurrent)*MGTime.delta10*0.05f;

        // Without a track piece the targets decay by 5% a frame toward 0 instead of following
        // piece values.
        if (_currentGameLevel.closestTrackPiece != null)
        {
            _cameraHeightTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraHeightMod)-_cameraHeightTrackModTarget)*MGTime.delta10*0.5f;
            _cameraRearTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraRearMod)-_cameraRearTrackModTarget)*MGTime.delta10*0.5f;
            _cameraFOVTrackModTarget += ((_currentGameLevel.closestTrackPiece.cameraFOVMod)-_cameraFOVTrackModTarget)*MGTime.delta10*0.5f;
        }else
        {
            _cameraHeightTrackModTarget *= 0.95f;
            _cameraRearTrackModTarget *= 0.95f;
            _cameraFOVTrackModTarget *= 0.95f;
        }
        _cameraHeightTrackModCurrent += (_cameraHeightTrackModTarget-_cameraHeightTrackModCurrent)*MGTime.delta10*0.1f;
        _cameraRearTrackModCurrent += (_cameraRearTrackModTarget-_cameraRearTrackModCurrent)*MGTime.delta10*0.1f;
        _cameraFOVTrackModCurrent += (_cameraFOVTrackModTarget-_cameraFOVTrackModCurrent)*MGTime.delta10*0.1f;
        // At full drift adjustment the camera sits 0.5 lower and 1.25 further back; track mods add
        // a quarter of the height mod and half of the rear mod.
        camHeight -= (_cameraHeightAdjustCurrent*0.5f);
        camHeight += (_cameraHeightTrackModCurrent*0.25f);
        rearDist += (_cameraRearTrackModCurrent*0.5f);
        rearDist += (_cameraHeightAdjustCurrent*1.25f);

        // Random rumble scaled by drift, plus the decaying vertical shake.
        _camRumbleSin += (0.5f+UnityEngine.Random.value*UnityEngine.Random.value*UnityEngine.Random.value*3.5f);
        Vector3 camRumbleVec = new Vector3(MathLib.rsplit*0.005f, (MathLib.rsplit*0.005f)+Mathf.Sin(_camRumbleSin*0.75f)*0.05f*carDrift101, MathLib.rsplit*0.005f)*MGTime.deltaP;
        camRumbleVec *= 0.2f;
        camRumbleVec.y += Mathf.Sin(_camShakeVerticalSin)*_camShakeVerticalAmp;

        // _camSide only feeds the roll tilt below, because the side vector is zeroed on every
        // call.
        _camSide += (_inputTurn-_camSide)*MGTime.delta10*0.5f;
        if (snap == true) {
            _camSide = 0f;
        }
        _camSideVec = Vector3.zero;

        // Angle toward a point 50 units behind the car, that is, the camera position directly
        // behind it.
        float towardsVelocityRads = MathLib.getXZVec3DiffRadians(_playerCar.transform.position, _playerCar.transform.position -  (_playerCar.transform.forward * 50f));
        float towardsDriftRads = MathLib.getXZVec3DiffRadians(_camTargetDiff, Vector3.zero);
        float towardsDriftStrength = _camTargetDiffSmooth.magnitude/2f;
        if (snap == true) {
            camRadianCurrent = towardsVelocityRads;
        }

        // Landscape screens move the camera a third further back, and below lower it 0.75 while
        // raising the look point by 0.75.
        if (Screen.width > Screen.height) {
            rearDist *= 1.33f;
        }
        Vector3 camRearVec = MathLib.radiansToXZVector3(camRadianCurrent, rearDist)+new Vector3(0f, camHeight, 0f);
    
        if (_camShakeAmp > 0.25f) {
            _easedTilt += (Mathf.Sin(_camShakeSin)*4f);
        }
        Vector3 tempShake = new Vector3(Mathf.Sin(_camShakeSin)*_camShakeAmp*0.2f, Mathf.Sin(_camShakeSin)*_camShakeAmp, Mathf.Sin(_camShakeSin)*_camShakeAmp*0.2f);
        _camLoc = _playerCar.transform.position+camRearVec+_camSideVec+(tempShake*0.5f);
        if (Screen.width > Screen.height) {
            _camLoc.y -= 0.75f;
            lookHeight += 0.75f;
        }

        // Car motion since the last call times 6; its direction supplies the drift pull and its
        // smoothed length supplies the pull strength.
        _camTargetDiff = (_playerCar.transform.position-_camTargetLast)*6f;
        _camTargetDiffSmooth += (_camTargetDiff-_camTargetDiffSmooth)*MGTime.deltaP;
        if (snap == true) {
            _camTargetDiffSmooth = _camTargetDiff;
        }
        // The strength is squared and capped at 0.5. A smoothed motion length of 1.2 gives 0.6,
        // then 0.36.
        towardsDriftStrength *= towardsDriftStrength;
        if (towardsDriftStrength > 0.5f) {
            towardsDriftStrength = 0.5f;
        }
        // Each call closes 20% of the shortest angle to the direction behind the car, plus a drift
        // pull scaled by strength and eased speed.
        camRadianCurrent -= (MathLib.getShortestAngleDiff(camRadianCurrent, towardsDriftRads)*0.2f*towardsDriftStrength*_easedSpeed);
        camRadianCurrent -= (MathLib.getShortestAngleDiff(camRadianCurrent, towardsVelocityRads)*0.2f);

        // Before the first touch, drift and rumble are zeroed so the waiting camera stays still.
        if (!_firstTouch)
        {
            _playerCar.drift = 0f;
            camRumbleVec = Vector3.zero;
        }
        gameCamera.transform.position += (_camLoc+(camRumbleVec*0.25f*(_playerCar.drift/10f))-gameCamera.transform.position)*percentageAffect;

        Quaternion oldCamQ = gameCamera.transform.rotation;
        gameCamera.transform.LookAt(_playerCar.transform.position + new Vector3(0f, lookHeight, 0f)+_camSideVec+(camRumbleVec*0.25f*(_playerCar.drift/10f))+(_playerCar.transform.forward*2.5f));
        Quaternion newCamQ = gameCamera.transform.rotation;
        // Rotation turns by the same fraction of the remaining angle that the position moved.
        gameCamera.transform.rotation = Quaternion.RotateTowards(oldCamQ, newCamQ, Quaternion.Angle(newCamQ, oldCamQ)*percentageAffect);
        // Roll eases 20% toward camSide × 30 × 0.25. With _inputTurn at its clamp of 3.4, that is
        // 25.5 degrees.
        _easedTilt += (((_camSide*_camTilt*0.25f)-_easedTilt)*0.2f);
        if (snap == true) {
            _easedTilt = 0;
        }
        gameCamera.transform.localRotation = Quaternion.Euler(new Vector3(gameCamera.transform.localRotation.eulerAngles.x, gameCamera.transform.localRotation.eulerAngles.y, gameCamera.transform.localRotation.eulerAngles.z+_easedTilt));

        if (snap == true) {
            Debug.Log("snap camera");
            gameCamera.transform.localRotation = newCamQ;
            gameCamera.transform.position = _camLoc;
        }

        // Set from the screen-ratio modifier on every call and then reduced by 10% on landscape
        // screens.
        gameCamera.fieldOfView = 60f+24f*_camFOVMOdifier;
        if (Screen.width>Screen.height) {
            gameCamera.fieldOfView *= 0.9f;
        }
        _camTargetLast = _playerCar.transform.position;
    }

    /// <summary>
    /// Fixed intro camera at x -5. As the car goes from z -250 to 0, its height rises from 0.75 to
    /// 1.75; at z -125 it is 1.25. _baseCamHeight is raised to at least that value so the follow
    /// camera starts from a matching height.
    /// </summary>
    private void updateCameraIntro()
    {
        float percentageTo_panOutPoint = Mathf.Clamp((_playerCar.z+250f)/250f, 0f, 1f);
        if (_baseCamHeight < 0.75f+(1f*percentageTo_panOutPoint))
        {
            _baseCamHeight = 0.75f+(1f*percentageTo_panOutPoint);
        }
        float camShake = Mathf.Sin(_camShakeVerticalSin)*_camShakeVerticalAmp;
        gameCamera.transform.position = new Vector3(-5f, 0.75f+(1f*percentageTo_panOutPoint) + camShake, 0f);
        gameCamera.transform.LookAt(_playerCar.transform.position+new Vector3(0f, 0.5f*percentageTo_panOutPoint, 0f));

        MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.75f);
        gameCamera.fieldOfView = 60f+24f*_camFOVMOdifier;
    }

    /// <summary>
    /// Camera modes 1 to 5 below place the camera at fixed offsets around the car, some shifted by
    /// drift or velocity, and aim it at the car partly or fully.
    /// </summary>
    private void updateCameraTrailer1()
    {
        gameCamera.transform.position = _playerCar.transform.position
                - (_playerCar.transform.right*2.3f)
                + new Vector3(0f, 0.45f, 0f)
                - (_playerCar.transform.forward*3.1f);
        gameCamera.transform.rotation = _playerCar.transform.rotation;
        MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.75f);
        gameCamera.fieldOfView = 60f;
    }

    private void updateCameraTrailer2()
    {
        float carDrift101 = Mathf.Clamp(_playerCar.drift/40f, 0f, 1f);
        gameCamera.transform.position = _playerCar.transform.position
                - (_playerCar.transform.right*3.5f)
                + new Vector3(0f, 0.45f, 0f)
                + (_playerCar.transform.forward*6.1f)
                + (_playerCar.velocity*(2.5f-carDrift101));
        gameCamera.transform.rotation = _playerCar.transform.rotation;
        MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.9f);
        gameCamera.fieldOfView = 71f;
    }

    private void updateCameraTrailer3()
    {
        float carDrift101 = Mathf.Clamp(_playerCar.drift/40f, 0f, 1f);
        gameCamera.transform.position = _playerCar.transform.position
                + (_playerCar.transform.right*10f)
                + new Vector3(0f, 10f-carDrift101*3f, 0f)
                + (_playerCar.transform.forward*10f);
        gameCamera.transform.LookAt(_playerCar.transform.position);
        gameCamera.fieldOfView = 45f;
    }

    private void updateCameraTrailer4()
    {
        float carDrift101 = Mathf.Clamp(_playerCar.drift/40f, 0f, 1f);
        gameCamera.transform.position = _playerCar.transform.position
                + (_playerCar.transform.right*(4f-carDrift101*1.25f))
                + new Vector3(0f, 2f, 0f)
                - (_playerCar.transform.forward*2.5f);
        gameCamera.transform.rotation = _playerCar.transform.rotation;
        MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.94f);
        gameCamera.fieldOfView = 60f;
    }

    private void updateCameraTrailer5()
    {
        gameCamera.transform.position = _playerCar.transform.position
                + new Vector3(0f, 0.75f, 0f)
                + (_playerCar.transform.forward*2f)
                + (_playerCar.velocity*4f);
        MGTools.rotateObjTowardsObj(gameCamera.gameObject, _playerCar.gameObject, 0.2f);
        gameCamera.fieldOfView = 60f;
    }

    /// <summary>
    /// Moves to the next tutorial phase, restarts the on-track timer and saves the phase.
    /// </summary>
    private void incrementTutorial()
    {
        tutorialSuccessTimer = 3.5f;
        tutorialPhase ++;
        _onTrackTimer = 0f;
        MGLocalStorage.setInt("tutorialPhase", tutorialPhase);
    }

    public void skipFirstTouch() {
        _firstTouch = true;
    }

    /// <summary>
    /// Truncated: 12 minus 7.4 seconds on track gives 4.
    /// </summary>
    public int tutorialSecondsRemaining {
        get {
            return (int)(_tutorial_onTrackTimeMax-_onTrackTimer);
        }
    }

    public float getReplayTime()
    {
        return _replayTime;
    }

    /// <summary>
    /// Shows the recorded frame at fraction inP of the buffer and needs at least one snapshot. With
    /// 180 snapshots and inP 0.5, the index is floor(179 × 0.5) = 89, which maps to frame ID
    /// _crashFrameID − 91.
    /// </summary>
    public void setReplayPoint(float inP)
    {
        _replayTime = inP * 3;
        _currentMode = ENGINE_MODE.replay;
        _replayMode = true;
        if (mechanicalGibs != null)
        {
            Destroy(mechanicalGibs);
        }

        if (_replayCar == null)
        {
            Transform carTransform = null;
            if (GE_Assets.instance.loadedCars.ContainsKey(GE_GameSettings.selectedCar))
            {
                carTransform = GE_Assets.instance.loadedCars[GE_GameSettings.selectedCar].transform;
            }
            if (!carTransform)
            {
                carTransform = GE_Assets.instance.defaultCar;
            }
            _replayCar = createObj<GE_PlayerCar>(carTransform);
            _replayCar.replayMode = true;
        }

        int frameIndex = (int)Mathf.Floor((_frameSnapshots.Count-1)*inP);
        if (frameIndex < 0)
            frameIndex = 0;
        if (frameIndex > _frameSnapshots.Count - 1)
            frameIndex = _frameSnapshots.Count - 1;

        int frameIDEquiv = _crashFrameID - (_frameSnapshots.Count - frameIndex);

        // A skid that starts after the shown frame is hidden. One that started 120 frames before
        // the crash shows at index 29 and is rebuilt with 30 points, if it has more than 29.
        foreach(GE_SkidLine skid in _inheritedSkids) {
            if (skid != null) {
                int skidFrameIndex = frameIDEquiv - skid.startingFrameID;
                if (skidFrameIndex < 0) {
                    skid.gameObject.SetActive(false);
                }else {
                    skid.gameObject.SetActive(true);
                    if (skid.numPoints > skidFrameIndex) {
                        skid.rebuild(skidFrameIndex+1);
                    }
                }
            }
        }
        _smokePool.restoreSnapshotState(inP);
        _replayCar.inerPivot.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, _frameSnapshots[frameIndex].carLean));

        _replayCar.transform.position = _frameSnapshots[frameIndex].carPosition;
        _replayCar.transform.rotation = _frameSnapshots[frameIndex].carRotation;
        replayOrbitAdjust += (replayOrbitAdjustTarget-replayOrbitAdjust)*MGTime.delta10;
        replayCamHeightAdjust += (replayCamHeightAdjustTarget-replayCamHeightAdjust)*MGTime.delta10;
        _replayCameraOrbitParent.transform.position = _replayCar.transform.position;
        gameCamera.fieldOfView = 80f-(replayCamZoomAdjust*35f)-(Screen.width>Screen.height ? 12f : 0f);
        // Starts from the recorded camera position raised by the height adjustment. It is nudged
        // 1.5 along the car's forward, then pushed back out to the original distance, so only the
        // viewing direction changes; the camera is then kept at least 0.5 above the ground.
        gameCamera.transform.position = _frameSnapshots[frameIndex].camPosition+new Vector3(0f, replayCamHeightAdjust*10f, 0f);
        float currentPosDist = (gameCamera.transform.position - _replayCar.transform.position).magnitude;
        gameCamera.transform.position += (_replayCar.transform.forward*1.5f);
        gameCamera.transform.position = _replayCar.transform.position + ((gameCamera.transform.position-_replayCar.transform.position).normalized*currentPosDist);
        if (gameCamera.transform.position.y < 0.5f) {
            gameCamera.transform.position = new Vector3(gameCamera.transform.position.x, 0.5f, gameCamera.transform.position.z);
        }
        // Parenting to the pivot at identity and then rotating the pivot swings the camera around
        // the replay car by orbit × 360 degrees. Reparenting to this object keeps that world
        // position.
        _replayCameraOrbitParent.transform.rotation = Quaternion.identity;
        gameCamera.transform.parent = _replayCameraOrbitParent.transform;
        _replayCameraOrbitParent.transform.rotation = Quaternion.Euler(new Vector3(0f, replayOrbitAdjust*360f, 0f));
        gameCamera.transform.parent = this.transform;

        gameCamera.transform.transform.LookAt(_frameSnapshots[frameIndex].camLookPoint+new Vector3(0f, 0.15f-(replayCamHeightAdjust*1.5f), 0f));
        // Only one front-wheel rotation is recorded, so both wheels receive it.
        _replayCar.w_model_fl.transform.rotation = _frameSnapshots[frameIndex].fWheelRotation;
        _replayCar.w_model_fr.transform.rotation = _frameSnapshots[frameIndex].fWheelRotation;
    }

    /// <summary>
    /// Read by restart. When true, restart goes through TryInterstitialAd, which still re-checks
    /// the ad conditions.
    /// </summary>
    private bool _showAdOnRestart = false;

    /// <summary>
    /// Picks one post-crash screen, in this order: the first newly reached track-unlock notice,
    /// which returns at once and leaves the ad flag unchanged; a double-coins offer; a replay
    /// offer; then game over. Finally, the interstitial conditions can still turn on the ad before
    /// the next restart.
    /// </summary>
    public void setGameoverUI()
    {
        if (MGLocalStorage.getInt("didNotifyTrackAvailable_forest", 0) == 0) {
            // Total distance is compared with ten times the requirement, the same scale as the
            // displayed distance.
            if (GE_GameSettings.totalDistance >= GE_GameSettings.distanceRequiredForForest * 10) {
                MGLocalStorage.setInt("didNotifyTrackAvailable_forest", 1);
                MGMenuSystem.instance.openUIScreen<UI_Screen_Notification>();
                UI_Screen_Notification.instance.createNotification(GE_CopyDeck.NewTrackUnlocked,
                                                                   GE_CopyDeck.TrackTitleForestRoad,
                                                                   null, true, "gForestBanner");
                GE_Analytics.UnlockedLevel(GE_CopyDeck.TrackTitleForestRoad);
                return;
            }
        }
        if (MGLocalStorage.getInt("didNotifyTrackAvailable_city", 0) == 0) {
            if (GE_GameSettings.totalDistance >= GE_GameSettings.distanceRequiredForCity * 10) {
                MGLocalStorage.setInt("didNotifyTrackAvailable_city", 1);
                MGMenuSystem.instance.openUIScreen<UI_Screen_Notification>();
                UI_Screen_Notification.instance.createNotification(GE_CopyDeck.NewTrackUnlocked,
                                                                   GE_CopyDeck.TrackTitleCity,
                                                                   null, true, "gCityBanner");
                GE_Analytics.UnlockedLevel(GE_CopyDeck.TrackTitleCity);
                return;
            }
        }
        if (MGLocalStorage.getInt("didNotifyTrackAvailable_ice", 0) == 0) {
            if (GE_GameSettings.totalDistance >= GE_GameSettings.distanceRequiredForIce * 10) {
                MGLocalStorage.setInt("didNotifyTrackAvailable_ice", 1);
                MGMenuSystem.instance.openUIScreen<UI_Screen_Notification>();
                UI_Screen_Notification.instance.createNotification(GE_CopyDeck.NewTrackUnlocked,
                                                                   GE_CopyDeck.TrackTitleIce,
                                                                   null, true, "gIceBanner");
                GE_Analytics.UnlockedLevel(GE_CopyDeck.TrackTitleIce);
                return;
            }
        }
        
        bool overrideAdvertConditions = false; // OVERRIDE FOR TESTING
        Debug.Log("Adverts conditions: "+GE_Advertising.canShowRewardVideo+" / "+NetChecker.Instance.isNetVerified()+" / "+overrideAdvertConditions+" / "+(getNumCoinsTotal() >= 5));
        bool offeredDoubleCoins = false;
        // The double-coins offer needs a reward video, a verified connection and at least 5 coins
        // in total; taking it clears the ad flag for restart.
        if ((GE_Advertising.canShowRewardVideo && NetChecker.Instance.isNetVerified()) || overrideAdvertConditions) {
            if (getNumCoinsTotal() >= 5) {
                // 2X REWARD AD
                MGMenuSystem.instance.openUIScreen<UI_Screen_DoubleCoins>();
                GE_GameSettings.runsBetweenDoubleCoinOffer = 0;
                _showAdOnRestart = false;
                offeredDoubleCoins = true;
            }
        }
        if (!offeredDoubleCoins) {
            GE_GameSettings.runsBetweenDoubleCoinOffer ++;
            GE_GameSettings.currentNumAdlessRaces ++;

            // OFFER TO WATCH REPLAY, AT END
            if (_distanceReached > 1500f && MGLocalStorage.getInt("hasUsedReplay", 0) == 0) {
                int numRacesWithoutSharing = MGLocalStorage.getInt("numRacesWithoutSharing", 0);
                if (numRacesWithoutSharing > 2) {
                    MGMenuSystem.instance.openUIScreen<UI_Screen_Replay>();
                    _showAdOnRestart = true;
                    return;			// note: return early to stop _showAdOnRestart from being dispatched as false in the next section
                } else {
                    MGLocalStorage.setInt("numRacesWithoutSharing", numRacesWithoutSharing+1);
                }
            }

            // GAMEOVER
            MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
            GE_GameSettings.runsBetweenDoubleCoinOffer ++;
            _showAdOnRestart = true;
        }
        if (CheckConditionsForInterstitial() || overrideAdvertConditions) {
            _showAdOnRestart = true;
        }
    }
        
    /// <summary>
    /// Per frame: counters and shake, timers, engine fade, then either the focus-loss countdown or
    /// time-scale recovery. Next come distance bonus and dead timer, snapshot recording, combo, the
    /// tutorial, steering and movement, then the camera, debug keys, shake decay, touch reset and
    /// base.Update.
    /// </summary>
    public override void Update()
    {
        // Right bracket fills the on-track timer, which passes the tutorial's on-track condition
        // at once.
        if (Input.GetKeyDown(KeyCode.RightBracket))
        {
            _onTrackTimer = 50000f;
        }
        _frameID ++;
        if (_frameID > 10000000)
            _frameID = 0;

        _camShakeVerticalSin += _camShakeVerticalFreq;
        if (_camShakeVerticalSin > 100000f)
        {
            _camShakeVerticalSin = 0f;
        }
        _camShakeVerticalAmp *= 0.7f;
        if (_camShakeVerticalAmp < 0.05f)
        {
            _camShakeVerticalAmp = 0f;
        }

        if (_firstTouch)
        {
            _generalGameTimer += MGTime.deltaTime;
        }
        if (_firstTouch) {
            _raceTimer += MGTime.deltaTime;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            setDistanceRecord(0, true);
        }

        // In gameplay the engine sound loses 0.01 volume per frame and stops once quieter than
        // 0.05.
        if (engineMode == ENGINE_MODE.gameplay && _engineAudio != null)
        {
            _engineAudio.volume -= 0.01f;
            if (_engineAudio.volume < 0.05f && _engineAudio.isPlaying)
            {
                _engineAudio.Stop();
            }
        }

        // The game is nearly frozen at timeScale 0.001 while the countdown runs on unscaled time.
        // Over 2 seconds the step is timer / 2 × 3, so "3" shows until about 0.67 seconds, "2"
        // until 1.33, "1" until 2, and then "DRIVE".
        if (_restoringFromLostFocus && engineMode == ENGINE_MODE.gameplay) {
            if (_playerCar != null) {
                Time.timeScale = 0.001f;
            }
            _restoreFocusTimer += MGTime.deltaTimeUnscaled;
            int restoreFocusTimerIndex = (int)((_restoreFocusTimer != 0f ? _restoreFocusTimer/_restoreDuation : 0f)*3f);  // index 0 = 3rd, index 1 = 2nd, ... index 3 = Go
            // The text is rebuilt only when the step changes and the gameplay screen is current;
            // new-object animation is turned off while it is created.
            if (_displayedRestoreIndex != restoreFocusTimerIndex && MGMenuSystem.instance.getCurrentScreen() == UI_Screen_Gameplay.instance) {
                if (UI_Screen_Gameplay.instance.restoreFocusCountInTimer != null) {
                    UI_Screen_Gameplay.instance.restoreFocusCountInTimer.destruct();
                }
                UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = false;
                switch(restoreFocusTimerIndex) {
                    case 0:
                        UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("3", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.font_DINAlternateBold, 164);
                        break;
                    case 1:
                        UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("2", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.font_DINAlternateBold, 164);
                        break;
                    case 2:
                        UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("1", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.font_DINAlternateBold, 164);
                        break;
                    default:
                        UI_Screen_Gameplay.instance.restoreFocusCountInTimer = UI_Screen_Gameplay.instance.createText("DRIVE", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.font_DINAlternateBold, 164);
                        break;
                }
                UI_Screen_Thumbdrift_Base.animatedUIEnabledOnNewObjects = true;
                UI_Screen_Gameplay.instance.restoreFocusCountInTimer.x = 0f;
                UI_Screen_Gameplay.instance.restoreFocusCountInTimer.y = 1f*100f;
                _displayedRestoreIndex = restoreFocusTimerIndex;
            }
            // Once the countdown passes its duration, the else branch begins restoring time scale
            // from the next frame.
            if (_restoreFocusTimer > _restoreDuation) {
                _restoringFromLostFocus = false;
                _restoreFocusTimer = 0f;   
            }
        }else {
            if (UI_Screen_Gameplay.instance.restoreFocusCountInTimer != null) {
                UI_Screen_Gameplay.instance.restoreFocusCountInTimer.destruct();
            }
            // Closes 5% of the gap to normal time per frame, so 0.001 becomes about 0.051 after
            // one frame; above 0.99 it snaps to 1.
            float rta = 1f-Time.timeScale;
            rta *= 0.05f;
            Time.timeScale += rta;
            if (Time.timeScale > 0.99f) {
                Time.timeScale = 1f;
            }
        }

        forwardCamDP = Vector3.Dot(gameCamera.transform.forward, Vector3.forward);

        if (doMissions) {
            GE_GameSettings.checkMissionParams_distance(_distanceReached);
        }

        // Every 5000 units pays 50 coins. At most one bonus is paid per frame, so a larger jump
        // pays out over the following frames.
        if (_distanceReached - _distanceBonusMod > 5000f) {
            _distanceBonusMod += 5000f;
            _numCoinsCollected += 50;
            UI_Screen_Gameplay.instance.showDistanceBonus((int)_distanceReached, 50);
        }

        if (_carIsDead == true && _setGameoverUI == false) {
            _deadTimer += MGTime.deltaTime;
            if (_deadTimer > 3f) {
                // A crash in the tutorial restarts the tutorial instead of showing game over.
                if (currentLevel.GetType() == typeof(GE_Tutorial)) {
                    GE_Main.instance.closeGame(false, true);
                    GE_Main.instance.startLevel(LEVEL_TYPE.tutorial);
                    return;
                }else {
                    setGameoverUI();
                    _setGameoverUI = true;
                }
            }
        }

        if  (_playerCar != null)
        {
            // Snapshots are taken only while the live car exists, so the buffer ends at the crash
            // frame.
            _smokePool.addSnapshot();

            if (_frameSnapshots.Count < _snapshotCount) {
                _frameSnapshots.Add(new FrameSnapshot());
            }else {
                FrameSnapshot currentFS = _frameSnapshots[0];
                _frameSnapshots.RemoveAt(0);
                _frameSnapshots.Add(currentFS);
            }

            if (_frameSnapshots.Count > 0)
            {
                FrameSnapshot currentFS = _frameSnapshots[_frameSnapshots.Count - 1];
                currentFS.carPosition = _playerCar.transform.position;
                currentFS.carLean = _playerCar.inerPivot.transform.localRotation.eulerAngles.z;
                currentFS.carRotation = _playerCar.transform.rotation;
                currentFS.camPosition = gameCamera.transform.position;
                currentFS.camLookPoint = _playerCar.transform.position;
                currentFS.fWheelRotation = _playerCar.w_model_fl.transform.rotation;
            }
        }

        // The combo resets once the 1.05-second timer set by the last coin runs out.
        _comboTimer -= MGTime.deltaTime;
        if (_comboTimer < 0f) {
            _coinCombo = 0;
        }
        if (_coinCombo > 1) {
            UI_Screen_Gameplay.instance.showCoinCombo(_coinCombo);
        }

        if (_playerCar != null)
        {
            _replayCameraOrbitParent.transform.position = _playerCar.transform.position;
            // Feeds the car's x to shaders as a global sun offset.
            Shader.SetGlobalFloat ("_SUN_OFFSET_X", _playerCar.x);
            
            if (_musicRestartBackupTrigger == true)
            {
                if (_firstTouch) {
                    _musicRestartTimer += MGTime.deltaTime;
                    if (_musicRestartTimer > 1f)
                    {
                        _musicRestartBackupTrigger = false;
                        Debug.Log("backup music trigger");
                        playMusic();
                    }
                }
            }
            // Time spent off the road or while suspended resets the on-track timer. If fewer than
            // 6 seconds were left, the tutorial goal drops to 6; for example, 7 of 12 seconds done
            // leaves 5, so the goal becomes 6.
            if (isOnTrack && !_playerCar.suspended)
            {
                _onTrackTimer += MGTime.deltaTime;
                if (doMissions) {
                    GE_GameSettings.checkMissionParams_onTrackTime(_onTrackTimer);
                }
            }else
            {
                if (tutorialSecondsRemaining < 6)
                {
                    _tutorial_onTrackTimeMax = 6f;
                }
                _onTrackTimer = 0f;
            }

            if (isTutorial)
            {
                tutorialSuccessTimer -= MGTime.deltaTime;
                // Phase 0 passes after the success timer runs out and enough on-track time builds
                // up. Any later phase shows the win, makes the car invincible and closes the game
                // after 3 seconds.
                switch(tutorialPhase) {
                    case 0:
                        if (tutorialSuccessTimer < 0f && _onTrackTimer > _tutorial_onTrackTimeMax) {
                            incrementTutorial();
                        }
                        break;
                    default:
                        UI_Screen_Gameplay.instance.tutorialWon();
                        _playerCar.invincible = true;
                        _tutorialEndTimer += MGTime.deltaTime;
                        if (_tutorialEndTimer > 3f) {
                            _playerCar.StopScreech();
                            Debug.Log("SETTING QUALITY FOR GAMEPLAY: Resolution["+Screen.currentResolution.width+"x"+Screen.currentResolution.height+"]");
                            // Raises quality back to the high level only when the resolution is at
                            // least 720 wide and 1280 high.
                            if (Screen.currentResolution.width >= 720) { // If Resolution >= 720p
                                if (Screen.currentResolution.height >= 1280) { // If Resolution >= 16:9 (720x1280)
                                    Debug.Log("AUTO_SWITCH QUALITY BACK UP TO HIGH");
                                    GE_GameSettings.AutoSwitchPerformance(0);
                                }
                            }
                            GE_GameSettings.runsSinceAutoSwitch = -1;  // STOP AUTO SWITCH for first full run out of tutorial
                            GE_Analytics.BeatTutorial((int)_generalGameTimer);
                            GE_GameSettings.hasPlayedTutorial = true;
                            GE_Main.instance.closeGame(true, true);
                        }
                        break;
                }
            }

            if (engineMode != ENGINE_MODE.paused) {
                if (touchEngaged || (_keySteer!=0f))
                {
                    // Outside gameplay, for example during the intro, steering input is dropped.
                    if (engineMode != ENGINE_MODE.gameplay) {
                        _inputTurn = 0f;
                    }
                    if (cameraMode == 0 && _conformCarToCameraRotation == true && engineMode == ENGINE_MODE.gameplay) {
                        _playerCar.transform.rotation = Quaternion.Euler(new Vector3(0f, gameCamera.transform.eulerAngles.y, 0f));
                    }
                    // Steering is damped by the car's speed modifier. A modifier of 0.5 scales the
                    // turn by 0.75.
                    _inputTurn *= (_playerCar.speedModifier + ((1f-_playerCar.speedModifier)*0.5f));
                    // Yaw in degrees per frame is turn × 8.5 × (0.95 × timeScale + 0.05), so
                    // during the near-frozen countdown the car still turns at about 5% of the
                    // normal rate.
                    _playerCar.transform.Rotate(new Vector3( 0f, _inputTurn*8.5f*((Time.timeScale*0.95f)+0.05f), 0f ) );
                    _playerCar.inerPivot.transform.localRotation = Quaternion.Euler(new Vector3( 0f, 0f, _inputTurn*2.8f*_playerCar.bodyLean ));

                    // Drift above 4 (0.1 after dividing by 40) counts as drifting time.
                    float carDrift101 = Mathf.Clamp(_playerCar.drift/40f, 0f, 1f);
                    if (carDrift101 > 0.1f) {
                        _timeSpentDrifting += MGTime.deltaTime;

                        if (doMissions) {
                            GE_GameSettings.checkMissionParams_timeSpentDrifting(_timeSpentDrifting);
                        }
                    }
                    float camShake = (MathLib.rsplit*0.005f)+Mathf.Sin(_camRumbleSin*2f)*0.005f*(0.5f+(carDrift101*0.25f));
                    _playerCar.inerPivot.transform.localPosition = new Vector3(0f, Mathf.Abs(_inputTurn)*(-0.025f*_playerCar.bodyLean)+camShake, 0f);
                }else
                {
                    // With no input, the turn decays toward 0 and both steer points reset, so the
                    // next touch starts fresh.
                    _inputTurn += (0f-_inputTurn)*MGTime.delta25;
                    _steerPointCurrent = 0f;
                    _steerPointAnchor = 0f;
                }
                _playerCar.visible = true;
                // Raw drag distance, divided by the device form-factor difference when that is
                // non-zero.
                float positionTurn = _steerPointCurrent-_steerPointAnchor;
                if (MGDeviceData.differenceFromNormalFormFactor != 0f) {
                    positionTurn /= MGDeviceData.differenceFromNormalFormFactor;
                }
                if (engineMode != ENGINE_MODE.gameplay) {
                    positionTurn = 0f;
                }

                // Pressing the opposite arrow first zeroes the opposite sign, then adds 0.1 each
                // frame held.
                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    if (_keySteer > 0f) {
                        _keySteer = 0f;
                    }
                    _keySteer -= 0.1f;
                }
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    if (_keySteer < 0f) {
                        _keySteer = 0f;
                    }
                    _keySteer += 0.1f;
                }

                if (Input.GetAxis("Horizontal") != 0f)
                {
                    if (_keySteer < 0f) {
                        _keySteer = 0f;
                    }
                    _keySteer = Input.GetAxis("Horizontal")*1f;
                }

                _inputTurn += (_keySteer*3f);
                _keySteer *= 0.9f;

                // AUTOSWITCH TO LOW QUALITY - do once per run
                if (qualitySwitched == false && _carIsDead == false && MGTime.fps < 45f) {
                    if (GE_GameSettings.performanceLevel == 0) {
                        qualitySwitched = true;
                        if (GE_GameSettings.AutoSwitchPerformance(1)) {
                            Debug.LogWarning("SWITCHED QUALITY DOWN");
                            GE_GameSettings.runsSinceAutoSwitch = 0;
                        }
                    } else if (GE_GameSettings.performanceLevel == 1) {
                        qualitySwitched = true;
                    }
                }

                positionTurn *= MGDeviceData.uiScale;
                // The drag is normalised against 100 / steerSensitivty units. With sensitivity 2,
                // a 25-unit drag gives 0.5 and a target turn of 2; at inputEase 0.5, _inputTurn
                // closes half the gap to −2 × axisFlip each frame, clamped to ±3.4.
                float normalizedTurn = Mathf.Clamp(Mathf.Abs(positionTurn)/(100f/_playerCar.steerSensitivty), 0f, 1f); 
                if (positionTurn < 0f) {
                    normalizedTurn *= -1f;
                }
                float targetTurn = normalizedTurn*4f;

                _inputTurn += ((-targetTurn*axisFlip)-_inputTurn)*(1f-inputEase);
                _inputTurn = Mathf.Clamp(_inputTurn, -3.4f, 3.4f);

                // Slow average of the turn. Its size adds grip through the level's
                // latentGripBoost.
                _inputTurnLatent += ( (_inputTurn-_inputTurnLatent) * MGTime.delta10)*0.04f;

                _easedSpeed +=(1f-_easedSpeed)*MGTime.delta10;

                // Speed, grip and slowdown rise with race time up to
                // GE_GameSettings.timeTilMaxSpeed. A distance record of 7500 adds 0.5 to the
                // ratio, and the total is capped at 1.
                float speedRatio = Mathf.Clamp(_raceTimer/GE_GameSettings.timeTilMaxSpeed, 0f, 1f);
                float recordBonus = Mathf.Clamp((GE_GameSettings.getDistanceRecord(GE_Main.instance.currentLevelType)-2500) / 10000f, 0f, 1f);  // added 10/23/15 for level balancing
                speedRatio += recordBonus;
                if (speedRatio > 1f)
                    speedRatio = 1f;
                    
                float speedCurrent = speed_begin + (speed_end-speed_begin)*speedRatio;
                float gripCurrent = grip_begin + (grip_end-grip_begin)*speedRatio;
                float slowdownCurrent = slowdown_begin + (slowdown_end-slowdown_begin)*speedRatio;

                // The car moves only after the first touch. Speed drops with drift: 40 − 2 × 1 × 3
                // = 34, times 0.0125 = 0.425, times the speed modifier. The floor of 0.5 before
                // scaling gives a minimum of 0.00625.
                if (_firstTouch) {
                    _carSpeed = speedCurrent;
                    _carSpeed -= ( _playerCar.drift * slowdownCurrent * 3f );
                    if (_carSpeed < 0.5f) {
                        _carSpeed = 0.5f;
                    }
                    _carSpeed *= 0.0125f;
                    _carSpeed *= _playerCar.speedModifier;
                    // A zero velocity is seeded forward so that its normalised direction is
                    // defined.
                    if (_playerCar.velocity == Vector3.zero) {
                        _playerCar.velocity = new Vector3(0f, 0f, 1f);
                    }

                    // Drift lowers grip toward the facing direction. Drift 1.2 leaves 0.6 of it,
                    // and any drift of 1.8 or more leaves 0.4.
                    float driftGripAdjust = (_playerCar.drift > 0f ? _playerCar.drift / 3f : 0f);
                    if (driftGripAdjust > 0.6f)
                    {
                        driftGripAdjust = 0.6f;
                    }
                    driftGripAdjust = 1f-driftGripAdjust;

                    gripCurrent += Mathf.Abs(_inputTurnLatent)*_currentGameLevel.latentGripBoost;

                    if (gripCurrent > 0.5f) {gripCurrent = 0.5f;}

                    gripCurrent *= _playerCar.speedModifier + ((1f-_playerCar.speedModifier)*0.33f);
                    // The new direction blends the current heading with the car's forward by grip.
                    // Velocity then moves toward that direction at the computed speed, by a
                    // fraction set by grip, eased speed and frame time.
                    Vector3 newDir = (_playerCar.velocity.normalized + (_playerCar.transform.forward*gripCurrent*driftGripAdjust)).normalized;
                    _playerCar.velocity += (newDir*_carSpeed-_playerCar.velocity)*_easedSpeed*MGTime.deltaP*gripCurrent;

                    // Suspended cars keep their position, and moving cars are pinned to y 0.05.
                    if (!_playerCar.suspended)
                    {
                        _playerCar.transform.position += _playerCar.velocity*MGTime.deltaP;
                        _playerCar.y = 0.05f;
                    }
                    // Casts down from 100 units above the car against the "road" layer. Pieces
                    // without the on-track check, and suspended cars, always count as on track.
                    if (_currentGameLevel.closestTrackPiece != null && _currentGameLevel.closestTrackPiece.doOnTrackCheck && !_playerCar.suspended)
                    {
                        Ray roadRay = new Ray(_playerCar.transform.position+new Vector3(0f, 100f, 0f), -Vector3.up);
                        int roadLayerMask = 1 << LayerMask.NameToLayer("road");
                        RaycastHit roadHitInfo;
                        if (Physics.Raycast(roadRay, out roadHitInfo, 10000f, roadLayerMask))
                        {
                            isOnTrack = true;
                        }else
                        {
                            isOnTrack = false;
                        }
                    }else
                    {
                        isOnTrack = true;
                    }
                }
            }
        }

        if (_playerCar != null)
        {
            if (!_replayMode) {
                _lastCameraPos = gameCamera.transform.position;
                if (_cameraMode > 5) {
                    _cameraMode = 0;
                }
                switch (_cameraMode) {
                    case 0:
                        // During the intro, the blend runs from 0 at z -45 to 1 at z 45, and both
                        // cameras run so the follow camera is weighted in gradually.
                        float p = (_currentMode == ENGINE_MODE.intro) ? Mathf.Clamp((_playerCar.z+45f)/90f, 0f, 1f) : 1f;
                        _transitionSwapoverP += (p-_transitionSwapoverP)*MGTime.delta10;
                        if (_currentMode == ENGINE_MODE.intro) {
                            updateCameraIntro();
                            updateCamera(7f, _baseCamHeight, 1f, false, _transitionSwapoverP*_transitionSwapoverP);
                            if (_playerCar.z > 45f)
                            {
                                _currentMode = ENGINE_MODE.gameplay;
                                playMusic();
                            }
                        }else {
                            // After the intro, the base height eases toward 6, and the intro
                            // camera keeps blending until the swap reaches 0.9999.
                            _baseCamHeight += (6f-_baseCamHeight)*MGTime.delta10*0.25f;
                            if (_transitionSwapoverP < 0.9999f) {
                                updateCameraIntro();
                                updateCamera(7f, _baseCamHeight, 1f, false, _transitionSwapoverP*_transitionSwapoverP);
                            }else {
                                updateCamera(7f, _baseCamHeight, 1f, false, 1f);
                            }
                        }
                        break;
                    case 1:
                        updateCameraTrailer1();
                        break;
                    case 2:
                        updateCameraTrailer2();
                        break;
                    case 3:
                        updateCameraTrailer3();
                        break;
                    case 4:
                        updateCameraTrailer4();
                        break;
                    case 5:
                        updateCameraTrailer5();
                        break;
                }
            }
        }else if (!_replayMode) {
            // Crash camera: keeps drifting by the decaying ease-out vector, adds shake, and turns
            // a fraction of the way each frame toward a point 1.2 above the crash position.
            _camEaseOutVec *= 0.95f;
            gameCamera.transform.position += (_camEaseOutVec*0.75f);
            Vector3 tempShake = new Vector3(Mathf.Sin(_camShakeSin)*_camShakeAmp*0.2f, Mathf.Sin(_camShakeSin)*_camShakeAmp, Mathf.Sin(_camShakeSin)*_camShakeAmp*0.2f);
            gameCamera.transform.position += tempShake;

            Quaternion oldCamQ = gameCamera.transform.rotation;
            gameCamera.transform.LookAt(_crashPosition+new Vector3(0f, 1.2f, 0f));
            Quaternion newCamQ = gameCamera.transform.rotation;

            float forValue = 0.04f;
            if (_playerCar.isDead) {
                forValue = 0.5f;
            }
            gameCamera.transform.rotation = Quaternion.RotateTowards(oldCamQ, newCamQ, Quaternion.Angle(newCamQ, oldCamQ)*forValue);
        }

        // Keys: P toggles pause, C adds a coin, M logs the music volume, and N plays music.
        if (Input.GetKeyDown(KeyCode.P))
        {
            pauseGame();
        }else if (Input.GetKeyDown(KeyCode.C))
        {
            collectCoin();
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            Debug.Log("MGSoundManager.instance._audioMusicVolume: "+MGSoundManager.instance._audioMusicVolume);
        }
        if (Input.GetKeyDown(KeyCode.N))
        {
            playMusic();
        }

        _camShakeAmp *= 0.925f;
        _camShakeSin += (0.4f+UnityEngine.Random.value*0.4f)*_camShakeAmp;

        // Cleared every frame so that handleMoved chooses the steering finger anew from this
        // frame's movement.
        _activeTouchID = -1;
        _tIDMagComp = 0f;

        // Keeps the skybox camera's field of view matched to the game camera so the sky lines up.
        skyboxCamera.fieldOfView = gameCamera.fieldOfView;
        base.Update();
    }

    /// <summary>
    /// Shows an ad only when the interstitial conditions pass, the ad campaign allows it and the
    /// premium purchase is absent. Showing one resets the adless-race count and the time since the
    /// last ad and counts the ad; without an ad, the action runs at once.
    /// </summary>
    void TryInterstitialAd(Action actionAfterInterstitialComplete) {
        if (CheckConditionsForInterstitial() &&             // PLAYER
            GE_Advertising.canShowInterstitial &&           // CONTROLLABLE AD CAMPAIGNS
            !GE_GameSettings.hasPurchasediAP("gopremium"))   // DON'T SHOW AD TO THOSE WHO HAVE IAP UPGRADED TO FULLVERSION
        {   // Show interstitial
            _showAdOnRestart = false;

            GE_GameSettings.currentNumAdlessRaces = 0;

            int numInvoluntaryAdsSeen = MGLocalStorage.getInt("numInvoluntaryAdsSeen", 0);
            GE_Analytics.SeeAdInvoluntary((int)GE_Main.instance.timeSinceLastAd, numInvoluntaryAdsSeen);
            GE_Main.instance.timeSinceLastAd = 0f;
            numInvoluntaryAdsSeen ++;
            MGLocalStorage.setInt("numInvoluntaryAdsSeen", numInvoluntaryAdsSeen);

            GE_Advertising.ShowInterstitial(actionAfterInterstitialComplete);
        }else {
            // Just execute action (no interstitial)
            Debug.LogWarning("WON'T SHOW INTERSTITIAL " + CheckConditionsForInterstitial() + " " + GE_Advertising.canShowInterstitial + " " + !GE_GameSettings.hasPurchasediAP("gopremium"));
            actionAfterInterstitialComplete();
        }
    }

    /// <summary>
    /// Premium returns false first. Minimum time before the first ad, time between ads, races
    /// between ads and the useAds flag can each veto. Reaching the maximum adless races after the
    /// first-ad time overrides those vetoes, and the minimum run distance is checked last, so
    /// nothing overrides it.
    /// </summary>
    public bool CheckConditionsForInterstitial() {
        bool doInterstitial = true;

        if (GE_GameSettings.hasPurchasediAP("gopremium")) {
            return false;
        }
        if (GE_Main.instance.timeTilFirstAd < GE_GameSettings.minimumMinutesToShowFirstAd*60f)
        {
            doInterstitial = false;
        }
        // Minutes are converted to seconds, and the bonus buffer extends the gap required between
        // ads.
        if (GE_Main.instance.timeSinceLastAd < (GE_GameSettings.minimumMinutesBetweenAds+GE_GameSettings.bonusAdFreeBuffer)*60f)
        {
            doInterstitial = false;
        }
        if (GE_GameSettings.currentNumAdlessRaces < GE_GameSettings.minimumRacesBetweenAds)
        {
            doInterstitial = false;
        }
        if (!GE_GameSettings.useAds)
        {
            doInterstitial = false;
        }

        if ((GE_GameSettings.currentNumAdlessRaces >= GE_GameSettings.maxRacesBetweenAds) &&
            (GE_Main.instance.timeTilFirstAd >= GE_GameSettings.minimumMinutesToShowFirstAd*60f)) {
            doInterstitial = true;
        }
        if (_distanceReached < GE_GameSettings.minimumDistanceToShowAd*10f)
        {
            doInterstitial = false;
        }
        return doInterstitial;
    }
}
