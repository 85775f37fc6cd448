/*
 * Runs a player car from setup to crash. init adds steering pivots for the front wheels, starts
 * the tire-screech loop and an optional music loop, and reads the saved steer sensitivity. Each
 * frame Update calls handleMovement, which derives a drift value from how far velocity points away
 * from the car's forward axis. That value steers and spins the wheels, emits smoke, sets loop
 * volumes and lays skid lines. collide and trigger receive Collision and Collider events from a
 * caller, and a collision that passes all guards ends in die. die runs once, hands skid lines to
 * the engine, throws gibs and ragdolls, reports the distance and calls destruct.
 */
using UnityEngine;
using System.Collections.Generic;

public class GE_PlayerCar:MGBaseObject{
	[HideInInspector]
	public bool paused;
	public int sortOrder;
	public string carDisplayName = string.Empty;
	public string carDataID = string.Empty;
	public bool includeInBuild = true;
	public string purchaseID = string.Empty;
	public string specialUnlockID = string.Empty;
	public GameObject bodymesh;
	public GameObject colliderObj;
	public bool androidExclusive;
	public int requiredCoinsToUnlock;
	public bool alwaysUnlocked;
	public float uiNameShiftInLS;
	public bool isIntroCar;
	/// <summary>
	/// Width given to each of the four skid lines on every frame they gain a point.
	/// </summary>
	float tireSkidWidth = 0.25f;
	public float sheenWhite = 0.15f;
	public float speedModifier = 1.0f;
	/// <summary>
	/// Set in init when the piggybank purchase is owned, and passed to collectCoin for each
	/// collectable picked up.
	/// </summary>
	bool _doubleCoins;
	public string sponsorLogo = string.Empty;
	public string sponsorURL = string.Empty;
	public string sponsorUnlockCode = string.Empty;
	public GameObject mechanicalGibs;
	public GameObject hullGibs;
	public bool unlockedViaIAP;
	[HideInInspector]
	public bool inFocus = true;
	[HideInInspector]
	public bool fanfareActive;
	[HideInInspector]
	public float fanfareTimer;
	[HideInInspector]
	public bool didEmitFanfareBlast;
	[HideInInspector]
	public GE_PlayerCar thumRef;
	[HideInInspector]
	public Dictionary<string, Material>carMaterials;
	[HideInInspector]
	public float carUIX;
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so the IAP purchase counts only when unlockedViaIAP is
	/// set; save data or the special unlock grant ownership on their own.
	/// </summary>
	public bool isOwned{
		get{
			alwaysUnlocked = false;
			return(GE_GameSettings.isCarOwned(carDataID) || unlockedViaIAP && GE_GameSettings.hasPurchasediAP(getProductID()) || GE_GameSettings.specialCarUnlocked(specialUnlockID) || alwaysUnlocked);
		}
	}
	[HideInInspector]
	public MGBaseObject selectionTick;
	[HideInInspector]
	public float turnTableSpeed;
	[HideInInspector]
	public MGBaseObject uiTickObj;
	public GameObject basePivot;
	public GameObject inerPivot;
	[HideInInspector]
	public bool isInUI;
	public float drift;
	public bool spinWheels = true;
	/// <summary>
	/// Set only by die; the guard at the top of die makes any later call return at once.
	/// </summary>
	private bool _isDead;
	public float steerSensitivty = 0.5f;
	public bool isDead{get{return _isDead;}}
	public bool suspended;
	public bool playTireScreech = true;
	public GameObject w_model_rl;
	public GameObject w_model_rr;
	public GameObject w_model_fl;
	public GameObject w_model_fr;
	public GameObject w_model_fl_parent;
	public GameObject w_model_fr_parent;
	public TrailRenderer tr_FL;
	public TrailRenderer tr_FR;
	public TrailRenderer tr_RL;
	public TrailRenderer tr_RR;
	/// <summary>
	/// Skid lines that stopped growing are kept here until die passes the whole list to the
	/// engine's giveSkids.
	/// </summary>
	private List<GE_SkidLine>_oldSkids = new List<GE_SkidLine>();
	private GE_SkidLine _skid_FL;
	private GE_SkidLine _skid_FR;
	private GE_SkidLine _skid_RL;
	private GE_SkidLine _skid_RR;
	public bool reInstanceTrails = true;
	protected Vector3 _lastPosition;
	/// <summary>
	/// Displacement between the two most recent handleMovement calls; die scales it to push gibs
	/// along the car's travel, and the Tank turret faces it.
	/// </summary>
	protected Vector3 _motionVec;
	private bool _didCollide;
	public bool invincible;
	public float bodyLean;
	public List<Material>hullMaterials = new List<Material>();
	public List<Transform>customSmoke = new List<Transform>();
	public List<Texture>textures;
	public List<string>customCrashSFX = new List<string>();
	public bool replayMode;
	/// <summary>
	/// Counts frames so that smoke spawns on every third eligible frame.
	/// </summary>
	private int _smokeTicks;
	private MGSoundObj _tireloop;
	float _tireVol;
	public float minimumLRTime;
	public GE_CarBoom customBoom;
	public GameObject alternateGibs;
	public bool useAlternateGibs;
	public List<string>customMusic = new List<string>();
	private MGSoundObj _customMusicLoop;
	public float _customMusicVolume = 1;
	float _currentMusicVol;
	/// <summary>
	/// Holds only the last ragdoll spawned by die.
	/// </summary>
	private GE_Ragdoll _ragdoll;
	public int _numberOfSpawnedRagdolls = 1;
	public float frontWheelTurnMultiplier = 1f;
	public override void init() {
		base.init();
		if (GE_GameSettings.hasPurchasediAP("piggybank")) {
			_doubleCoins = true;
		}
		// With reInstanceTrails set, the trail renderers stay hidden and only their transforms are
		// used, as the points sampled for skid lines in handleMovement.
		if (reInstanceTrails) {
			tr_FL.gameObject.SetActive(false);
			tr_FR.gameObject.SetActive(false);
			tr_RL.gameObject.SetActive(false);
			tr_RR.gameObject.SetActive(false);
		}
		// Each front wheel gets a new parent at its own local position, so steering turns the
		// parent while handleMovement rolls the wheel around its x axis; LookAt on the wheel
		// itself would overwrite that roll every frame.
		w_model_fl_parent = new GameObject("wheelParent");
		w_model_fl_parent.transform.parent = w_model_fl.transform.parent;
		w_model_fl_parent.transform.localPosition = w_model_fl.transform.localPosition;
		w_model_fl.transform.parent = w_model_fl_parent.transform;
		w_model_fr_parent = new GameObject("wheelParent");
		w_model_fr_parent.transform.parent = w_model_fr.transform.parent;
		w_model_fr_parent.transform.localPosition = w_model_fr.transform.localPosition;
		w_model_fr.transform.parent = w_model_fr_parent.transform;
		// The screech loop is fetched even when playTireScreech is off, because handleMovement and
		// die read its soundName whether it plays or not.
		_tireloop = MGSoundManager.instance.getSoundObjByName("screechloop2");
		if (playTireScreech) {
			MGSoundManager.instance.startAttachedLoop(this, _tireloop, 0);
		}
		// The saved value defaults to 0.5, and handleMovement resets anything above 1 back to 0.5.
		steerSensitivty = MGLocalStorage.getFloat("steerSensitivity", 0.5f);
		if (customMusic != null && customMusic.Count > 0) {
			// One track is picked at random from customMusic on each init.
			_customMusicLoop = MGSoundManager.instance.getSoundObjByName(customMusic[Random.Range(0,customMusic.Count)]);
			MGSoundManager.instance.startAttachedLoop(this, _customMusicLoop, 0);
		}
	}
	/// <summary>
	/// Both spellings of the piggybank purchaseID map to the same product ID; any other value logs
	/// an error and returns an empty string.
	/// </summary>
	public string getProductID(){
		switch(purchaseID){
			case "piggyBank":
				return "piggybank";
			case "piggybank":
				return "piggybank";
		}
		Debug.LogError("### could not find product ID for purchaseID: "+purchaseID);
		return string.Empty;
	}
	public void collide(Collision col){
		// These guards return without setting _didCollide, so a hit during replay, the intro, UI
		// display or invincibility is ignored and later contacts are still checked.
		if (replayMode) {
			return;
		}
		if (GE_GameEngine.instance == null) {
			return;
		}
		if (GE_GameEngine.instance.engineMode == ENGINE_MODE.intro) {
			return;
		}
		if (isInUI) {
			return;
		}
		if (invincible) {
			return;
		}
		if (_didCollide) {
			return;
		}
		// One contact on the harmless layer, on either collider, cancels the whole collision.
		foreach(ContactPoint cp in col.contacts){
			if(cp.thisCollider.gameObject.layer == LayerMask.NameToLayer("harmless") || cp.otherCollider.gameObject.layer == LayerMask.NameToLayer("harmless")){
				return;
			}
		}
		// Set before any side effect, so only the first qualifying collision is processed.
		_didCollide = true;
		// Names are matched in lower case, so a collider named "Achievement_Boulder" takes the
		// boulder branch.
		string colliderName = col.collider.gameObject.name.ToLower();
		if(colliderName.Contains("achievement")){
			Debug.Log("colliderName: "+colliderName);
			GE_Main.instance.flagCloudSaveRequired();
			if(colliderName.Contains("boulder")){
				MGGameServices.SetAchievement(Data.achievement.crash_rock, true);
				GE_GameSettings.hasHitBoulder = true;
			}else if(colliderName.Contains("snowman")){
				MGGameServices.SetAchievement(Data.achievement.crash_snowman, true);
				GE_GameSettings.hasHitSnowman = true;
			}else if(colliderName.Contains("tractortrigger")){
				Debug.Log("hit tractor trigger");
				GE_GameSettings.hasHitCowboySnowman = true;
			}else if(colliderName.Contains("purplecow")){
				MGGameServices.SetAchievement(Data.achievement.crash_cow, true);
				GE_GameSettings.hasHitPurpleCow = true;
				Debug.LogWarning("HIT PURPLE COWWWWWW");
			}else if(colliderName.Contains("cow")){
				MGGameServices.SetAchievement(Data.achievement.crash_cow, true);
				GE_GameSettings.hasHitCow = true;
			}
		}else{
			Debug.Log("colliderName: "+colliderName);
			// In the tutorial level only, the warp coin unlocks the three special areas, marks the
			// tutorial as played, closes the game and opens level select; die still runs
			// afterwards.
			if(colliderName.Contains("warpcoin") && GE_GameEngine.instance.currentLevel.GetType() == typeof(GE_Tutorial)){
				MGLocalStorage.setInt("specialUnlock_forest",1);
				MGLocalStorage.setInt("specialUnlock_city",1);
				MGLocalStorage.setInt("specialUnlock_ice",1);
				GE_GameSettings.hasPlayedTutorial = true;
				GE_Main.instance.closeGame(false, true);
				MGMenuSystem.instance.openUIScreen<UI_Screen_LevelSelect>(string.Empty);
			}
		}
		die();
	}
	void OnDrawGizmos(){
		// While carDataID is empty, it is derived from carDisplayName by removing "car_",
		// underscores, dashes, brackets and spaces and cutting the result to 16 characters, e.g.
		// "car_Big Red-2" becomes "BigRed2".
		if (carDataID == string.Empty) {
			string processedName = carDisplayName;
			processedName = processedName.Replace("car_", string.Empty);
			processedName = processedName.Replace("_", string.Empty);
			processedName = processedName.Replace("-", string.Empty);
			processedName = processedName.Replace("[", string.Empty);
			processedName = processedName.Replace("]", string.Empty);
			processedName = processedName.Replace(" ", string.Empty);
			if (processedName.Length > 16) {
				processedName = processedName.Substring(0, 16);
			}
			carDataID = processedName;
		}
	}
	public virtual void die(){
		if (_isDead) {
			return;
		}
		
		GE_GameEngine.instance.resetReplayParams();
		// Lines still growing at death are added, so the engine receives every line this car laid.
		if (_skid_FL != null) {
			_oldSkids.Add(_skid_FL);
		}
		if (_skid_FR != null) {
			_oldSkids.Add(_skid_FR);
		}
		if (_skid_RL != null) {
			_oldSkids.Add(_skid_RL);
		}
		if (_skid_RR != null) {
			_oldSkids.Add(_skid_RR);
		}
		GE_GameEngine.instance.giveSkids(_oldSkids);
		
		if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)){
			MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
		}
		List<string>impactSounds = new List<string>(){"carImpact","carImpact2","carImpact3","carImpact4"};
		// customCrashSFX replaces the four default impact sounds when it has any entry.
		MGSoundManager.instance.playSoundByName(MGTools.getRandomElementFromList<string>((customCrashSFX.Count > 0 ? customCrashSFX : impactSounds), false),0.5f,1);
		_isDead = true;
		// Mechanical gibs are skipped in low performance mode; reparenting them under the engine's
		// gib container detaches them from the car before destruct runs at the end.
		if(mechanicalGibs != null && !GE_GameSettings.lowPerformanceMode){
			mechanicalGibs.SetActive(true);
			mechanicalGibs.transform.parent = GE_GameEngine.instance.mechanicalGibs.transform;
			foreach(Transform child in mechanicalGibs.transform){
				// Each child here is expected to carry a Rigidbody, because it is used without a
				// null check.
				child.gameObject.layer = LayerMask.NameToLayer("gibs");
				Rigidbody r = child.GetComponent<Rigidbody>();
				r.AddForce(new Vector3(MathLib.rsplit*250f,Random.value*Random.value*1500f,MathLib.rsplit*250f));
				// A random scatter plus a push along _motionVec, so the pieces keep flying the way
				// the car last moved.
				r.AddForce(_motionVec*500f*(Random.value*Random.value+0.5f));
				r.AddTorque(new Vector3(MathLib.rsplit*100f,MathLib.rsplit*100f,MathLib.rsplit*100f));
			}
		}
		
		GE_CarBoom boom = null;
		// customBoom's transform is the template when set; otherwise the shared carBoom asset is
		// used.
		boom = GE_GameEngine.instance.createObj<GE_CarBoom>(customBoom == null ? GE_Assets.instance.carBoom : customBoom.transform);
		boom.transform.position = transform.position;
		boom.fireBoom.Emit(100);
		boom.sparkBboom.Emit(300);
		if (GE_Assets.instance.driver_ragdoll != null) {
			for (int i = 0; i < _numberOfSpawnedRagdolls; i++) {
				_ragdoll = GE_GameEngine.instance.createObj<GE_Ragdoll>(GE_Assets.instance.driver_ragdoll);
				// Ragdolls attach to mechanicalGibs, else hullGibs, else the boom object, 0.5
				// units up.
				_ragdoll.transform.SetParent(mechanicalGibs != null ? mechanicalGibs.transform : hullGibs != null ? hullGibs.transform : boom.transform);
				_ragdoll.transform.localPosition = Vector3.zero + Vector3.up*0.5f;
				bool towardsCamera = false;
				if (!towardsCamera) {
					// Forward and up kicks are velocity changes scaled by MGTime.deltaTime; the up
					// part is random between half and all of crashForce_up.
					_ragdoll.chestRoot.AddForce(transform.forward*(_ragdoll.crashForce_forward*MGTime.deltaTime) + transform.up*(Random.Range(_ragdoll.crashForce_up/2f,_ragdoll.crashForce_up)*MGTime.deltaTime), ForceMode.VelocityChange);
				}else{
					_ragdoll.chestRoot.AddForce((GE_GameEngine.instance.gameCamera.transform.position - _ragdoll.transform.position).normalized * (_ragdoll.crashForce_forward*MGTime.deltaTime) + transform.up*(Random.Range(_ragdoll.crashForce_up/2f,_ragdoll.crashForce_up)*MGTime.deltaTime), ForceMode.VelocityChange);
				}
				_ragdoll.chestRoot.AddTorque(Vector3.one * _ragdoll.crashForce_torque, ForceMode.VelocityChange);
				// Extra drivers are shifted left by up to one unit and pushed sideways so they do
				// not sit inside the first one.
				if (i > 0) {
					_ragdoll.transform.localPosition = Vector3.zero + Vector3.up*0.5f + Vector3.left * Random.value;
					_ragdoll.chestRoot.AddForce(transform.right * Random.value * (_ragdoll.crashForce_forward*MGTime.deltaTime), ForceMode.VelocityChange);
				}
			}
		}
		if(bodymesh == null){
			Debug.LogWarning("### Car can not die correctly, as the body mesh is not defined. Do not make car zombies.");
		}
		// alternateGibs replaces hullGibs only when it is assigned and useAlternateGibs is set.
		GameObject whichGibModelToUse = hullGibs;
		if (alternateGibs != null && useAlternateGibs) {
			whichGibModelToUse = alternateGibs;
		}
		if(whichGibModelToUse != null && bodymesh != null){
			MeshRenderer mr = bodymesh.GetComponent<MeshRenderer>();
			whichGibModelToUse.SetActive(true);
			whichGibModelToUse.transform.parent = GE_GameEngine.instance.mechanicalGibs.transform;
			
			// At performanceLevel 2 every second hull piece is hidden, and at level 1 every
			// fourth; childID counts from 1, so at level 2 pieces 2, 4, 6 and so on are dropped.
			// Other levels keep every piece.
			int hideEveryNth = 2;
			if(GE_GameSettings.performanceLevel == 1){
				hideEveryNth = 4;
			}
			
			int childID = 0;
			
			foreach(Transform child in whichGibModelToUse.transform){
				child.gameObject.layer = LayerMask.NameToLayer("gibs");
				
				childID++;
				if(GE_GameSettings.performanceLevel == 2 || GE_GameSettings.performanceLevel == 1){
					if(childID%hideEveryNth == 0){
						child.gameObject.SetActive(false);
						continue;
					}
				}
				
				Rigidbody r = child.GetComponent<Rigidbody>();
				MeshRenderer childMR = child.GetComponent<MeshRenderer>();
				if(childMR != null && mr != null){
					// Pieces take a random entry from hullMaterials; without that list they copy
					// the body material, except that alternate gibs keep their own.
					if (hullMaterials != null && hullMaterials.Count > 0) {
						childMR.sharedMaterial = hullMaterials[Random.Range(0,hullMaterials.Count)];
					}else if (!useAlternateGibs) {
						childMR.sharedMaterial = mr.sharedMaterial;
					}
				}
				if (r != null) {
					r.AddForce(new Vector3(MathLib.rsplit * 250f, Random.value * Random.value * 1500f, MathLib.rsplit * 250f));
					r.AddForce(_motionVec*500f * (Random.value * Random.value + 0.5f));
					r.AddTorque(new Vector3(MathLib.rsplit*100f, MathLib.rsplit*100f, MathLib.rsplit*100f));
				}
			}
		}
		// Once the debris is out, the engine records the distance, the drift time and the dead
		// state before destruct.
		GE_GameEngine.instance.setDistanceRecord((int)GE_GameEngine.instance.getPlayerDist(), false);
		GE_GameEngine.instance.AddTimeDrifting();
		GE_GameEngine.instance.setCarIsDead();
		destruct();
	}
	public void trigger(Collider other){
		if(other.gameObject.layer == LayerMask.NameToLayer("collectables")){	
			handleCollectable(other.gameObject);
			return;
		}
	}
	protected void handleCollectable(GameObject obj){
		// Destroy is deferred, so without this check a second trigger in the same frame would pay
		// out the coin again.
		if(!obj.activeSelf){
			return;
		}
		obj.gameObject.SetActive(false);
		Destroy(obj.transform.parent.gameObject);
		// The impact flash faces away from the camera and drifts at 1.25 times the car's velocity
		// with falloff 0.8.
		if (!GE_GameSettings.lowPerformanceMode) {
			MGBaseObject impact = GE_GameEngine.instance.createSprite("gAmmoImpact");
			impact.transform.position = obj.transform.position;
			impact.autoDestruct = true;
			impact.framerate = 1;
			impact.transform.LookAt(impact.transform.position+(impact.transform.position-GE_GameEngine.instance.gameCamera.transform.position).normalized, Vector3.right);
			impact.s = 0.05f;
			MGMeshUtil.setMeshColor(impact, new Color(1,0.8f,0,0.25f));
			GE_VelcityFalloff falloff = impact.gameObject.AddComponent<GE_VelcityFalloff>();
			falloff.velocity = velocity*1.25f;
			falloff.falloff = 0.8f;
		}
		GE_GameEngine.instance.collectCoin(_doubleCoins);
	}
	public override void Update(){
		base.Update();
		if(isInUI){
			return;
		}
		handleMovement();
	}
	public virtual void handleMovement(){
		// Wheel roll per frame in degrees is 40 times speed, e.g. speed 0.5 rolls 20 degrees.
		float deg = velocity.magnitude*40f;
		if (steerSensitivty > 1f) {
			steerSensitivty = 0.5f;
		}

		// Drift grows as velocity turns away from forward: a dot product of 1 gives 0, 0.5 gives
		// 24, fully sideways gives 48 and reversing gives 96.
		drift = (1f - Vector3.Dot(velocity.normalized, transform.forward)) / 0.5f * 24f;
		if (w_model_fr_parent != null && w_model_fl != null && w_model_fr != null && !replayMode) {
			Quaternion r1 = w_model_fr_parent.transform.rotation;
			
			// The front wheels aim at a point far ahead along velocity plus forward, flattened to
			// wheel height, so they turn toward the direction of travel.
			Vector3 virtualPos = transform.position + velocity * 100f * frontWheelTurnMultiplier;
			virtualPos += transform.forward*50f;
			Vector3 wp = w_model_fr_parent.transform.position;
			virtualPos.y = wp.y;
			w_model_fr_parent.transform.LookAt(virtualPos);
			
			Quaternion r2 = w_model_fr_parent.transform.rotation;
			// Turning by only a delta25 share of the remaining angle each frame smooths the
			// steering.
			w_model_fr_parent.transform.rotation = Quaternion.RotateTowards(r1,r2, Quaternion.Angle(r1,r2)*MGTime.delta25);
			
			float zeroMod = 0f;
			
			Quaternion lr = w_model_fr_parent.transform.localRotation;
			Vector3 euler = lr.eulerAngles;
			Quaternion lrMod = Quaternion.Euler(new Vector3(zeroMod,euler.y,0));
			float steerAngle = Quaternion.Angle(Quaternion.identity,lrMod);
			// Caps the steering yaw at 45 degrees by rotating back by the excess.
			if(steerAngle > 45){
				w_model_fr_parent.transform.localRotation = Quaternion.RotateTowards(w_model_fr_parent.transform.localRotation,Quaternion.identity,steerAngle-45f);
			}
			
			w_model_fl.transform.Rotate(deg,0,0);
			w_model_fr.transform.Rotate(deg,0,0);
			// The left front pivot copies the right one, so both front wheels steer together.
			w_model_fl_parent.transform.rotation = w_model_fr_parent.transform.rotation;
		}
		// driftFactor maps drift into 0 to 1, e.g. drift 24 gives 0.6, and sets smoke opacity.
		float driftFactor = drift/40f;
		if (driftFactor > 1f) {
			driftFactor = 1f;
		}
		int smokeMax = 5;
		if (GE_GameSettings.performanceLevel != 0) {
			smokeMax = 1;
		}
		if (w_model_rl != null && w_model_rr != null && !replayMode && GE_GameEngine.instance.firstTouch && !GE_GameSettings.lowPerformanceMode) {
			if (spinWheels) {
				w_model_rl.transform.Rotate(deg,0,0);
				w_model_rr.transform.Rotate(-deg,0,0);
			}
			_smokeTicks++;
			if(_smokeTicks >= 3 && !replayMode){
				_smokeTicks = 0;
				if (driftFactor > 0.1f) {
					if(GE_Main.instance.useSmoke && !GE_GameEngine.instance.isPaused){
						// The count starts at smokeMax times timeScale and adds a speed-scaled
						// share of the rest: with smokeMax 5, timeScale 0.5 and full speed, 2 plus
						// floor(3 × 1 × 0.5) = 1 gives 3.
						int count = (int)(smokeMax*Time.timeScale);
						float yPos = 0.5f;
						float scaleUp = 0.035f;
						float speedFactor = Mathf.Clamp(GE_GameEngine.instance.carSpeed/1.9f, 0f, 1f);
						count += (int)Mathf.Floor((smokeMax-count)*speedFactor*Time.timeScale);
						yPos += (1f - yPos) * speedFactor;
						// The tutorial at near-normal time scale gets one small puff, and a
						// speedModifier below 0.75 gives none.
						if (GE_GameEngine.instance.isTutorial && Time.timeScale > 0.9f) {
							count = 1;
							scaleUp = 0.015f;
						}
						if (speedModifier < 0.75f) {
							count = 0;
						}
						scaleUp += (speedFactor) * 0.015f;
						for(int i = 0; i < count; i++){
							GE_TrackSmokeParticle part = GE_GameEngine.instance.getSmokeParticle();
							if (part != null) {
								List<Vector3> positions = new List<Vector3>(){w_model_rl.transform.position,w_model_rr.transform.position};
								Vector3 position = MGTools.getRandomElementFromList<Vector3>(positions,false);
								// Each puff starts at a random rear wheel, a quarter of velocity
								// ahead, with random spread.
								part.transform.position = position + velocity*0.25f + new Vector3(MathLib.rsplit*1.5f,0,MathLib.rsplit*0.5f);
								part.y = 0.65f;
								part.s = 0.001f+Random.value*Random.value*0.05f;
								part.scaleUp = scaleUp;
								Vector3 smokeVel = velocity*0.5f;
								smokeVel += velocity*1.5f*speedFactor;
								part.vx = smokeVel.x+MathLib.rsplit*(smokeVel.x*0.25f);
								part.vz = smokeVel.z+MathLib.rsplit*(smokeVel.z*0.25f);
								part.vy = 0;
								// customSmoke supplies only a scale, taken from its first entry,
								// and such puffs face the camera.
								if (customSmoke.Count > 0) {
									part.transform.localScale = customSmoke[0].transform.localScale;
									part.transform.LookAt(GE_GameEngine.instance.gameCamera.transform.position);
								}
								MGMeshUtil.setMeshColor(part, new Color(1,1,1,(driftFactor)*1.3f));	
								part.clearMeshOnDestruct = true;
							}
						}
					}
				}
			}
		}
		if (!replayMode && !_isDead) {
			// Screech volume is cubic in drift and capped at 0.133: drift 7.5 gives 0.9 cubed ≈
			// 0.73 × 0.133 ≈ 0.097, drift 15 or more reaches the cap, and drift below 0.75 gives
			// 0.
			float _volTemp = (drift/7.5f);
			_volTemp -= 0.1f;
			float sheenLimit = 0.133f;
			float desiredVol = Mathf.Clamp(_volTemp * _volTemp * _volTemp,0,1)*sheenLimit;
			if (!GE_GameEngine.instance.firstTouch) {
				desiredVol = 0;
			}
			// Volume eases toward the target by delta20 each frame instead of jumping.
			_tireVol += (desiredVol - _tireVol) * MGTime.delta20;
			MGSoundManager.instance.setSoundVolByName(_tireloop.soundName, _tireVol);
			if (_customMusicLoop != null) {
				// Music gets quieter as drift rises: drift 0 gives the full _customMusicVolume,
				// and drift 20 gives about a tenth, which is the floor.
				float desiredMusicVol = Mathf.Clamp( (1f/(drift*0.5f+0.001f))*_customMusicVolume,_customMusicVolume*0.1f,_customMusicVolume);
				_currentMusicVol = Mathf.Lerp(_currentMusicVol, desiredMusicVol, MGTime.delta50);
				MGSoundManager.instance.setSoundVolByName(_customMusicLoop.soundName, _currentMusicVol);
			}
		}else{
			if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)){
				MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
			}
			if (_customMusicLoop != null && MGSoundManager.instance.loopIsActive(_customMusicLoop.soundName)) {
				MGSoundManager.instance.stopLoopByName(_customMusicLoop.soundName);
			}
		}
		if(isInUI || isDead || replayMode){
			if(MGSoundManager.instance.loopIsActive(_tireloop.soundName)){
				MGSoundManager.instance.stopLoopByName(_tireloop.soundName);
			}
		}
		// Skid lines are laid only at performanceLevel 0. While drift exceeds 0.5, each wheel
		// keeps one line and adds its trail position each frame; when drift drops, the lines move
		// to _oldSkids so the next drift starts new ones.
		if(reInstanceTrails && GE_GameSettings.performanceLevel == 0 && !replayMode){
			if(drift > 0.5f){
				if(_skid_FL == null){
					_skid_FL = createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
					_skid_FL.startingFrameID = GE_GameEngine.instance.frameID;
				}
				if(_skid_FR == null){
					_skid_FR = createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
					_skid_FR.startingFrameID = GE_GameEngine.instance.frameID;
				}
				if(_skid_RL == null){
					_skid_RL = createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
					_skid_RL.startingFrameID = GE_GameEngine.instance.frameID;
				}
				if(_skid_RR == null){
					_skid_RR = createObj<GE_SkidLine>(GE_Assets.instance.skidLine);
					_skid_RR.startingFrameID = GE_GameEngine.instance.frameID;
				}
				_skid_FL.skidWidth = tireSkidWidth;
				_skid_FR.skidWidth = tireSkidWidth;
				_skid_RL.skidWidth = tireSkidWidth;
				_skid_RR.skidWidth = tireSkidWidth;
				_skid_FL.addPoint(tr_FL.transform.position);
				_skid_FR.addPoint(tr_FR.transform.position);
				_skid_RL.addPoint(tr_RL.transform.position);
				_skid_RR.addPoint(tr_RR.transform.position);
			}else{
				if(_skid_FL != null){
					_oldSkids.Add(_skid_FL);
					_skid_FL = null;
				}
				if(_skid_FR != null){
					_oldSkids.Add(_skid_FR);
					_skid_FR = null;
				}
				if(_skid_RL != null){
					_oldSkids.Add(_skid_RL);
					_skid_RL = null;
				}
				if(_skid_RR != null){
					_oldSkids.Add(_skid_RR);
					_skid_RR = null;
				}
			}
		}
		// Computed after every use this frame, so die and the Tank turret see the displacement of
		// the last completed frame.
		_motionVec = transform.position - _lastPosition;
		_lastPosition = transform.position;
	}

	public void StopScreech() {
		MGSoundManager.instance.stopLoopByName(_tireloop.aClip.name);
	}
}
