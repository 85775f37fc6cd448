// Placeholder scene: builds in code what the Unity scene, its prefabs and the project settings would hold
// (layer names, the main object "Main", the asset prefabs GE_Assets points at, the cars under Resources
// "cars/", the "CrossPromotionPanel"), as blank placeholders with only the named parts the scripts read.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scene
{
	// Track piece sizes in piece units (pieces are placed at scale 1.75): road half-width, piece length,
	// how far the "shifted" pieces move the road sideways in their middle (exits stay in line).
	public const float HalfWidth = 6f, PieceLength = 40f, Shift = 3f, CapLength = 160f;

	public static readonly string[] Layers = {"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
		"road", "obstacles", "collectables", "MGUI", "carUI", "ground", "gibs", "groundPlane", "harmless", "skybox"};

	// Car ids: intro car, coin car, special car (hasHitCow), code car, piggybank car.
	public const string IntroCar = "classic", CoinCar = "police", SpecialCar = "tank", CodeCar = "tractor", PiggyCar = "beetle";
	public const string UnlockCode = "sponsorcode";

	private static Material _mat;

	// Pieces that bend the road left or right in their middle; the rest of each level's fields are straight.
	private static readonly HashSet<string> LeftPieces = new HashSet<string>(("roadPiece_m10 roadPiece_m20 roadPiece_m30 roadPiece_m60 " +
		"roadPiece_m60Hard roadPiece_m60SuperHard roadPiece_m10_easy roadPiece_m20_easy roadPiece_m30_easy roadPiece_longB " +
		"drift_L90 drift_wideLeft drift_chicaneLeft drift_miniTwist drift_chicaneLeftHard drift_M90Hard city_squareTurnLeft " +
		"city_squareTurnHugeLeft city_diagonalTurnLeft city_diagonalTurnLeftOverpass city_tunnelL city_bigDrift city_bigDriftHard " +
		"ice_leftA ice_leftB ice_leftC ice_leftChard desertTrack_B desertTrack_E tutorial_m10 tutorial_m20 tutorial_turnTrainer").Split(' '));
	private static readonly HashSet<string> RightPieces = new HashSet<string>(("roadPiece_t10 roadPiece_t20 roadPiece_t30 roadPiece_t60 " +
		"roadPiece_t60Hard roadPiece_t60Superhard roadPiece_t10_easy roadPiece_t20_easy roadPiece_t30_easy roadPiece_longB_flip " +
		"drift_R90 drift_wideRight drift_megaTwist drift_T90Hard drift_MegaTwistHard city_squareTurnRight city_diagonalTurnRight " +
		"city_diagonalTurnRightOverpass city_tunnelR city_bigDriftB city_bigDriftBHard ice_rightA ice_rightAhard ice_rightB " +
		"ice_rightC ice_rightChard desertTrack_C desertTrack_F tutorial_t10 tutorial_t20").Split(' '));
	private static readonly string[][] Levels = {
		new[] {"roadPiece_", "forest"}, new[] {"forest_", "forest"}, new[] {"drift_", "gymkhana"}, new[] {"city_", "city"},
		new[] {"ice_", "ice"}, new[] {"desertTrack_", "desert"}, new[] {"tutorial_", "tutorial"}};

	public static GameObject Build(bool webDemo = false)
	{
		for (int i = 0; i < Layers.Length; i++) {
			if (Layers[i] != "") LayerMask.SetLayerName(i, Layers[i]);
		}
		Engine.buildingPrefabs = true;
		_mat = new Material(Shader.Find("MG/CurvedFog"));
		GameObject main = new GameObject("Main");
		GoogleAnalyticsV4 analytics = main.AddComponent<GoogleAnalyticsV4>();
		GE_Assets a = main.AddComponent<GE_Assets>();
		fillAssets(a);
		GE_Main gm = main.AddComponent<GE_Main>();
		gm.analytics = analytics;
		// Per platform, as GE_Advertising reads them: app ids [iOS, Android], interstitial units [Android, iOS, other].
		gm.adAppIDs = new[] {"placeholder-ios-app-id", "placeholder-android-app-id"};
		gm.admobInterstitialIDs = new[] {"placeholder-android-unit", "placeholder-ios-unit", "placeholder-other-unit"};
		gm.appLovinSdkKey = "placeholder-applovin-key";
		gm.autoWebDemo = webDemo;
		Resources.RegisterPrefab("CrossPromotionPanel", crossPromotionPanel());
		Engine.buildingPrefabs = false;
		// As a scene loads: the main object is made with its fields already set, then Awake runs.
		GameObject scene = (GameObject)UnityEngine.Object.Instantiate(main);
		scene.name = "Main";
		return scene;
	}

	private static void fillAssets(GE_Assets a)
	{
		a.color_UI_beige = new Color(0.93f, 0.89f, 0.8f);
		a.color_UI_gold = new Color(1f, 0.8f, 0.25f);
		a.color_UI_darkGrey = new Color(0.2f, 0.2f, 0.2f);
		a.citySkyColor = new Color(0.55f, 0.65f, 0.8f);
		a.mat_black = new Material(Shader.Find("MG/CurvedFog"));
		a.mat_ground_grass = new Material(Shader.Find("MG/CurvedFog"));
		a.mat_ground_concrete = new Material(Shader.Find("MG/CurvedFog"));
		a.fanfareShader = Shader.Find("MG/Fanfare");
		a.unlitShader = Shader.Find("MG/CurvedFogUnlit");
		a.mediumShader = Shader.Find("MG/CurvedFogMedium");
		a.standardCurvedFogShaders = new List<Shader> {_mat.shader};

		Font din = new Font("DINAlternate-Bold"), roboto = new Font("RobotoCondensed-BoldItalic");
		a.comboFont = din;
		a.fonts_DIN = new List<GE_Assets.LocalisedFont>();
		a.fonts_roboto = new List<GE_Assets.LocalisedFont>();
		foreach (DTranslation.eLanguage lang in Enum.GetValues(typeof(DTranslation.eLanguage))) {
			a.fonts_DIN.Add(new GE_Assets.LocalisedFont {font = din, lang = lang});
			a.fonts_roboto.Add(new GE_Assets.LocalisedFont {font = roboto, lang = lang});
		}

		GameObject sound = new GameObject("engineSound");
		AudioSource engineAudio = sound.AddComponent<AudioSource>();
		engineAudio.loop = true;
		engineAudio.clip = (AudioClip)Resources.Load("sound/engineLoop", typeof(AudioClip));
		a.engineSound = sound.transform;
		a.engineTransform = engine().transform;
		a.menuTransform = menu().transform;
		GameObject carCam = new GameObject("carCam");
		carCam.AddComponent<Camera>();
		a.carCam = carCam.transform;
		a.carBoom = a.carBoom_retro = boom().transform;
		a.skidLine = skidLine().transform;
		a.fanfareFlare = box(null, "fanfareFlare", Vector3.zero, Vector3.one).transform;
		a.shrap = box(null, "shrap", Vector3.zero, Vector3.one * 0.2f).transform;
		a.coin = coin().transform;
		a.bigGround_forest = bigGround("forest", new Color(0.6f, 0.75f, 0.7f));
		a.bigGround_gymkhana = bigGround("gymkhana", new Color(0.75f, 0.75f, 0.7f));
		a.bigGround_city = bigGround("city", new Color(0.55f, 0.6f, 0.7f));
		a.bigGround_ice = bigGround("ice", new Color(0.85f, 0.9f, 0.95f));
		a.bigGround_desert = bigGround("desert", new Color(0.9f, 0.8f, 0.6f));
		a.dynamicBarrier = barrier().transform;
		a.driver_ragdoll = ragdoll().transform;
		GameObject smoke = box(null, "driftSmoke", Vector3.zero, Vector3.one);
		smoke.AddComponent<GE_TrackSmokeParticle>();
		a.driftSmoke = new List<Transform> {smoke.transform};

		cars(a);
		pieces(a);
	}

	// ---- small builders ----

	private static GameObject obj(GameObject parent, string name, Vector3 pos, string layer = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform);
		g.transform.localPosition = pos;
		if (layer != null) g.layer = LayerMask.NameToLayer(layer);
		return g;
	}

	// A placeholder block: a renderer with the curved-fog material, scaled to size; solid/trigger add a box collider.
	private static GameObject box(GameObject parent, string name, Vector3 pos, Vector3 size, string layer = null, bool solid = false, bool trigger = false)
	{
		GameObject g = obj(parent, name, pos, layer);
		g.transform.localScale = size;
		g.AddComponent<MeshRenderer>().sharedMaterial = _mat;
		if (solid || trigger) {
			BoxCollider c = g.AddComponent<BoxCollider>();
			c.size = Vector3.one;
			c.isTrigger = trigger;
		}
		return g;
	}

	private static Material colored(Color c, string colorName = "_Color")
	{
		Material m = new Material(_mat);
		m.SetColor(colorName, c);
		return m;
	}

	// ---- core prefabs ----

	private static GameObject engine()
	{
		GameObject root = new GameObject("GameEngine");
		GE_GameEngine e = root.AddComponent<GE_GameEngine>();
		GameObject cam = obj(root, "gameCamera", new Vector3(0f, 6f, -10f));
		e.gameCamera = cam.AddComponent<Camera>();
		e.gameCamera.fieldOfView = 88f;
		e.gameCamera.farClipPlane = 750f;
		cam.AddComponent<AudioListener>();
		e.skyboxCamera = obj(root, "skyboxCamera", Vector3.zero).AddComponent<Camera>();
		e.skyboxCamera.cullingMask = 1 << LayerMask.NameToLayer("skybox");
		return root;
	}

	private static GameObject menu()
	{
		GameObject root = new GameObject("MenuSystem");
		UI_MenuSystem ui = root.AddComponent<UI_MenuSystem>();
		ui.canvas = root.AddComponent<Canvas>();
		Camera cam = obj(root, "uiCamera", new Vector3(0f, 0f, -750f), "MGUI").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 768f;
		cam.farClipPlane = 1500f;
		cam.cullingMask = 1 << LayerMask.NameToLayer("MGUI");
		return root;
	}

	// Child order is what CALVAVEX_CrossPromotion reads: Container / displayQuad, tick, cross, overlay.
	// Its camera is orthographic with one world unit per screen height.
	private static GameObject crossPromotionPanel()
	{
		GameObject root = new GameObject("CrossPromotionPanel");
		Camera cam = root.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 0.5f;
		cam.depth = 100f;
		root.AddComponent<CALVAVEX_CrossPromotion>();
		GameObject container = obj(root, "Container", new Vector3(0f, 0f, 2f));
		box(container, "displayQuad", Vector3.zero, Vector3.one);
		box(container, "tick", new Vector3(0.4f, -0.4f, -1f), Vector3.one * 0.08f);
		box(container, "cross", new Vector3(-0.4f, -0.4f, -1f), Vector3.one * 0.08f);
		box(container, "overlay", new Vector3(0f, 0f, 1f), new Vector3(10f, 10f, 1f));
		return root;
	}

	private static GameObject boom()
	{
		GameObject root = new GameObject("carBoom");
		GE_CarBoom b = root.AddComponent<GE_CarBoom>();
		b.fireBoom = obj(root, "fireBoom", Vector3.zero).AddComponent<ParticleSystem>();
		b.sparkBboom = obj(root, "sparkBoom", Vector3.zero).AddComponent<ParticleSystem>();
		return root;
	}

	private static GameObject skidLine()
	{
		GameObject root = new GameObject("skidLine");
		GE_SkidLine s = root.AddComponent<GE_SkidLine>();
		s.lr = root.AddComponent<LineRenderer>();
		s.lr.sharedMaterial = _mat;
		return root;
	}

	// The collider sits on a child, so collecting destroys the coin's root.
	private static GameObject coin()
	{
		GameObject root = new GameObject("coin");
		GE_Coin c = root.AddComponent<GE_Coin>();
		c.model = box(root, "model", Vector3.zero, new Vector3(1f, 1f, 0.2f), "collectables", trigger: true);
		return root;
	}

	// Root renderer carries the scrolling ground texture; child 0 carries the fog colour SetQualitySettings reads.
	private static Transform bigGround(string level, Color fog)
	{
		GameObject root = box(null, "bigGround_" + level, Vector3.zero, new Vector3(1000f, 1f, 1000f), "ground");
		root.GetComponent<MeshRenderer>().sharedMaterial = colored(fog * 0.8f);
		box(root, "fog", Vector3.zero, Vector3.one, "ground").GetComponent<MeshRenderer>().sharedMaterial = colored(fog, "_FogColor");
		return root.transform;
	}

	// The level stretches it to the gap between two barrier nodes (scale z) and points it back at the
	// previous node, so the collider spans local z 0..1.
	private static GameObject barrier()
	{
		GameObject root = new GameObject("dynamicBarrier");
		root.layer = LayerMask.NameToLayer("obstacles");
		root.AddComponent<MeshRenderer>().sharedMaterial = _mat;
		BoxCollider c = root.AddComponent<BoxCollider>();
		c.center = new Vector3(0f, 1f, 0.5f);
		c.size = new Vector3(0.5f, 2f, 1f);
		return root;
	}

	private static GameObject ragdoll()
	{
		GameObject root = new GameObject("driver_ragdoll");
		GE_Ragdoll r = root.AddComponent<GE_Ragdoll>();
		r.chestRoot = box(root, "chest", new Vector3(0f, 0.5f, 0f), new Vector3(0.4f, 0.6f, 0.25f)).AddComponent<Rigidbody>();
		box(root, "head", new Vector3(0f, 1f, 0f), Vector3.one * 0.25f).AddComponent<Rigidbody>();
		return root;
	}

	// ---- cars ----

	private static void cars(GE_Assets a)
	{
		GE_PlayerCar classic = car<GE_PlayerCar>(IntroCar, "Classic", 0);
		classic.isIntroCar = true;
		classic.alwaysUnlocked = true;
		a.defaultCar = classic.transform;

		GE_PoliceCar police = car<GE_PoliceCar>(CoinCar, "Police", 1);
		police.requiredCoinsToUnlock = 500; // the garage price, GE_GameSettings.carCost
		police.sirenFlareRed = box(police.inerPivot, "sirenFlareRed", new Vector3(-0.3f, 1.25f, 0f), Vector3.one * 0.3f);
		police.sirenFlareBlue = box(police.inerPivot, "sirenFlareBlue", new Vector3(0.3f, 1.25f, 0f), Vector3.one * 0.3f);
		police.sirenFlareRed.SetActive(false);
		police.sirenFlareBlue.SetActive(false);
		police.sirenSound = obj(police.gameObject, "siren", Vector3.zero).AddComponent<AudioSource>();
		police.sirenSound.loop = true;
		police.sirenSound.playOnAwake = false;
		police.sirenSound.clip = (AudioClip)Resources.Load("sound/siren", typeof(AudioClip));

		GE_PlayerCar_Tank tank = car<GE_PlayerCar_Tank>(SpecialCar, "Tank", 2);
		tank.specialUnlockID = "hasHitCow";
		tank.treadRenderers = new[] {
			box(tank.basePivot, "treadL", new Vector3(-0.8f, 0.35f, 0f), new Vector3(0.4f, 0.7f, 3.4f)).GetComponent<MeshRenderer>(),
			box(tank.basePivot, "treadR", new Vector3(0.8f, 0.35f, 0f), new Vector3(0.4f, 0.7f, 3.4f)).GetComponent<MeshRenderer>()};
		tank._turretObject = box(tank.inerPivot, "turret", new Vector3(0f, 1.3f, 0f), new Vector3(1f, 0.4f, 1.2f));
		tank.particleSystems = new[] {obj(tank._turretObject, "cannonSmoke", new Vector3(0f, 0f, 1.5f)).AddComponent<ParticleSystem>()};

		GE_PlayerCar_Tractor tractor = car<GE_PlayerCar_Tractor>(CodeCar, "Tractor", 3);
		tractor.sponsorUnlockCode = UnlockCode;
		tractor.pipeExit = obj(tractor.inerPivot, "pipeExit", new Vector3(0.4f, 1.8f, 1f)).transform;

		GE_PlayerCar_Herbie beetle = car<GE_PlayerCar_Herbie>(PiggyCar, "Beetle", 4);
		beetle.unlockedViaIAP = true;
		beetle.purchaseID = "piggyBank";
		beetle.alternateGibs = gibs(beetle.gameObject, "alternateGibs", true);
	}

	// Body under basePivot/inerPivot (the lean), four wheels and trail renderers, the physics collider child
	// (GE_InvisCollider + Rigidbody + BoxCollider) and inactive gib groups.
	private static T car<T>(string id, string displayName, int sortOrder) where T : GE_PlayerCar
	{
		GameObject root = new GameObject("car_" + id);
		T c = root.AddComponent<T>();
		c.carDataID = id;
		c.carDisplayName = displayName;
		c.sortOrder = sortOrder;
		c.bodyLean = 1f;
		c.basePivot = obj(root, "basePivot", Vector3.zero);
		c.inerPivot = obj(c.basePivot, "inerPivot", Vector3.zero);
		c.bodymesh = box(c.inerPivot, "body", new Vector3(0f, 0.75f, 0f), new Vector3(1.6f, 0.7f, 3.6f));
		Vector3 fl = new Vector3(-0.8f, 0.35f, 1.2f), fr = new Vector3(0.8f, 0.35f, 1.2f), rl = new Vector3(-0.8f, 0.35f, -1.2f), rr = new Vector3(0.8f, 0.35f, -1.2f);
		c.w_model_fl = box(c.basePivot, "wheel_fl", fl, new Vector3(0.3f, 0.7f, 0.7f));
		c.w_model_fr = box(c.basePivot, "wheel_fr", fr, new Vector3(0.3f, 0.7f, 0.7f));
		c.w_model_rl = box(c.basePivot, "wheel_rl", rl, new Vector3(0.3f, 0.7f, 0.7f));
		c.w_model_rr = box(c.basePivot, "wheel_rr", rr, new Vector3(0.3f, 0.7f, 0.7f));
		c.tr_FL = trail(c.basePivot, "trail_fl", fl);
		c.tr_FR = trail(c.basePivot, "trail_fr", fr);
		c.tr_RL = trail(c.basePivot, "trail_rl", rl);
		c.tr_RR = trail(c.basePivot, "trail_rr", rr);
		GameObject col = obj(root, "collider", Vector3.zero);
		col.AddComponent<GE_InvisCollider>().parentCar = c;
		col.AddComponent<Rigidbody>().isKinematic = true;
		BoxCollider box1 = col.AddComponent<BoxCollider>();
		box1.center = new Vector3(0f, 1f, 0f);
		box1.size = new Vector3(1.6f, 1f, 3.2f);
		c.colliderObj = col;
		c.mechanicalGibs = gibs(root, "mechanicalGibs", false);
		c.hullGibs = gibs(root, "hullGibs", true);
		Resources.RegisterPrefab("cars/" + id, root);
		return c;
	}

	private static TrailRenderer trail(GameObject parent, string name, Vector3 wheel)
	{
		TrailRenderer t = obj(parent, name, new Vector3(wheel.x, 0.05f, wheel.z)).AddComponent<TrailRenderer>();
		t.sharedMaterial = _mat;
		return t;
	}

	// Each gib has a Rigidbody (the car pushes every mechanical gib); no colliders, so they hit nothing.
	private static GameObject gibs(GameObject car, string name, bool hull)
	{
		GameObject g = obj(car, name, Vector3.zero);
		for (int i = 0; i < 3; i++) {
			GameObject gib = hull ? box(g, "gib" + i, new Vector3(i - 1f, 0.8f, 0f), Vector3.one * 0.6f) : obj(g, "gib" + i, new Vector3(i - 1f, 0.4f, 0f));
			gib.AddComponent<Rigidbody>();
		}
		g.SetActive(false);
		return g;
	}

	// ---- track pieces ----

	// One prefab per level and shape fills every GE_Assets piece field of that level.
	private static void pieces(GE_Assets a)
	{
		Dictionary<string, Transform> made = new Dictionary<string, Transform>();
		foreach (FieldInfo f in typeof(GE_Assets).GetFields()) {
			if (f.FieldType != typeof(Transform)) continue;
			string[] level = Array.Find(Levels, l => f.Name.StartsWith(l[0]));
			if (level == null) continue;
			string shape = f.Name.Contains("frontCap") || f.Name == "desertTrack_start" ? "frontCap" :
				f.Name == "roadPiece_straight_cow" ? "cow" : f.Name.StartsWith("city_boomGates") ? "boomGates" :
				f.Name == "tutorial_turnTrainer" ? "turnTrainer" : LeftPieces.Contains(f.Name) ? "left" :
				RightPieces.Contains(f.Name) ? "right" : "straight";
			string name = level[1] + "_" + shape;
			if (!made.ContainsKey(name)) made[name] = piece(level[1], shape, name);
			f.SetValue(a, made[name]);
		}
	}

	// Road from the rear exit (origin) to the forward exit (0,0,PieceLength); a shifted piece moves the
	// road's centre sideways by Shift in its middle. The road is boxes on "road" just below the car's
	// collider (not on the cap: the intro's start area, so the tutorial's seconds on the road start on its
	// first piece, where the player steers); barrier nodes (front to rear) along both edges; coins along the centre line.
	private static Transform piece(string level, string shape, string name)
	{
		bool cap = shape == "frontCap", tutorial = level == "tutorial";
		float side = shape == "left" || shape == "turnTrainer" ? -Shift : shape == "right" ? Shift : 0f;
		float[] centre = {0f, side * 0.5f, side, side * 0.5f, 0f};
		float seg = (cap ? CapLength : PieceLength) / 4f, z0 = cap ? -CapLength : 0f;

		GameObject root = new GameObject(name);
		GE_TrackPiece p = root.AddComponent<GE_TrackPiece>();
		p.isFrontCap = cap;
		p.canBeStartPiece = side == 0f;
		p.doOnTrackCheck = tutorial;
		p.coinChance = 0.5f;
		p.objectPositionRandomizer = new List<GE_TrackPiece.ObjectPositionRandomizer>();
		p.subsequentInvalidList = new List<Transform>();
		p.rearExit = obj(root, "rearExit", new Vector3(0f, 0f, z0));
		p.forwardExit = obj(root, "forwardExit", new Vector3(0f, 0f, z0 + seg * 4f));
		if (cap) return root.transform;
		GameObject road = obj(root, "road", Vector3.zero);
		for (int i = 0; i < 4; i++) {
			box(road, "road", new Vector3((centre[i] + centre[i + 1]) * 0.5f, -0.3f, z0 + seg * (i + 0.5f)),
				new Vector3(HalfWidth * 2f + Mathf.Abs(centre[i + 1] - centre[i]), 0.5f, seg + 0.1f), "road", solid: true);
		}

		p.distanceNodes = obj(root, "distanceNodes", Vector3.zero).transform;
		obj(p.distanceNodes.gameObject, "distanceNode", Vector3.zero).AddComponent<GE_DistanceAnchorNode>();
		p.coinPlacements = obj(root, "coinPlacements", Vector3.zero).transform;
		for (int i = 0; i < 4; i++) {
			obj(p.coinPlacements.gameObject, "coin", new Vector3((centre[i] + centre[i + 1]) * 0.5f, 0f, seg * (i + 0.5f)));
		}
		// The tutorial's barriers stand well off the road, so the car can leave the road before it crashes.
		float edge = tutorial ? HalfWidth + 10f : HalfWidth;
		p.leftBarrierNodes = obj(root, "leftBarrierNodes", Vector3.zero).transform;
		p.rightBarrierNodes = obj(root, "rightBarrierNodes", Vector3.zero).transform;
		for (int i = 4; i >= 0; i--) {
			obj(p.leftBarrierNodes.gameObject, "node", new Vector3(centre[i] - edge, 0f, seg * i));
			obj(p.rightBarrierNodes.gameObject, "node", new Vector3(centre[i] + edge, 0f, seg * i));
		}
		// Off the road on the right: driving into it in the tutorial skips to level select.
		if (tutorial) box(root, "warpcoin", new Vector3(HalfWidth + 4f, 1f, 20f), new Vector3(2f, 2f, 0.5f), solid: true);
		if (shape == "straight") props(root);
		if (shape == "straight" && level == "city") {
			// Splats harmlessly when driven through (a Rigidbody so it gets its own collision message).
			GameObject blob = box(root, "iceCreamBlob", new Vector3(0f, 1f, 20f), Vector3.one * 0.8f, "harmless", solid: true);
			blob.AddComponent<Rigidbody>().isKinematic = false;
			box(blob, "splat", Vector3.zero, new Vector3(2f, 0.05f, 2f)).SetActive(false);
			GE_IceCreamCarticle ice = blob.AddComponent<GE_IceCreamCarticle>();
			ice.blobMaterial = colored(new Color(1f, 0.8f, 0.9f));
			ice.splatMaterial = colored(new Color(1f, 0.7f, 0.85f));
		}
		if (shape == "boomGates") {
			// The gate pivots on the right edge; its arm lies across the road and turns up (z -90) as the car comes.
			GameObject gate = obj(root, "boomGate", new Vector3(HalfWidth, 1.2f, 20f));
			gate.AddComponent<GE_BoomGate>();
			box(gate, "arm", new Vector3(-HalfWidth, 0f, 0f), new Vector3(HalfWidth * 2f, 0.2f, 0.2f));
		}
		if (shape == "cow") {
			box(root, "achievement_cow", new Vector3(HalfWidth - 1.5f, 1f, 25f), new Vector3(1f, 1.4f, 2f), "obstacles", solid: true);
		}
		return root.transform;
	}

	// Track-side props beside the road, outside the barriers, with no colliders.
	private static void props(GameObject root)
	{
		float x = HalfWidth + 3f;
		GameObject flag = box(root, "flag", new Vector3(-x, 3f, 10f), new Vector3(0.1f, 6f, 0.1f));
		box(flag, "cloth", new Vector3(0f, 0.4f, 0.5f), new Vector3(0.1f, 0.2f, 1f));
		flag.AddComponent<GE_FlagWaving>();
		GameObject mill = box(root, "windmill", new Vector3(x, 4f, 10f), new Vector3(0.3f, 8f, 0.3f));
		box(mill, "blades", new Vector3(0f, 0.5f, 0f), new Vector3(10f, 0.05f, 1f));
		mill.AddComponent<GE_ConstantRotation>();
		GameObject flare = obj(root, "lightFlare", new Vector3(x, 5f, 30f));
		flare.AddComponent<GE_LightFlare>().inner = box(flare, "inner", Vector3.zero, Vector3.one);
		box(root, "sign", new Vector3(-x, 2f, 30f), new Vector3(3f, 1.5f, 0.1f)).AddComponent<GE_LookAtCamera>();
	}
}
