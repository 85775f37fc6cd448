using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's screens: background, menu music, back button, the 10-degree slant of texts,
/// and the entrance animations (objects fade up and slide in along the slant; slam items slam in
/// from the right). Every animation ends where the caller placed the object.
/// </summary>
public class UI_Screen_Thumbdrift_Base : MGUIScreenBase
{
	public static bool animatedUIEnabledOnNewObjects = true;

	const float slantDegrees = 10f;
	const float slamDuration = 0.3f;

	protected bool _useBG = true;
	protected bool _triggerMenuMusic = true;
	public MGButton backBtn;

	List<FadeUpItem> _fadeItems = new List<FadeUpItem>();
	List<HorizontalSlamItemItem> _slamItems = new List<HorizontalSlamItemItem>();
	HashSet<FadeUpItem> _noAlpha = new HashSet<FadeUpItem>();
	float _animTimer = 0;
	int _slamCount = 0;
	bool _slamCreation = false;

	// Unit direction along the UI slant.
	public Vector3 slantForward
	{
		get { return new Vector3(Mathf.Cos(slantDegrees * Mathf.Deg2Rad), Mathf.Sin(slantDegrees * Mathf.Deg2Rad), 0); }
	}

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();
		if (_useBG)
		{
			bool animated = animatedUIEnabledOnNewObjects;
			animatedUIEnabledOnNewObjects = false;
			MGBaseObject bg = createSprite("gBG");
			animatedUIEnabledOnNewObjects = animated;
			bg.s = Mathf.Max(rightBorder * 2 / bg.baseW, topBorder * 2 / bg.baseH);
			bg.z = 500;
		}
	}

	public override void openScreen()
	{
		_animTimer = 0;
		_slamCount = 0;
		base.openScreen();
		if (_triggerMenuMusic && MGLocalStorage.getInt("musicOn", 1) > 0)
			MGSoundManager.instance.setMusic("td_menuloop", true);
	}

	public override void closeScreen()
	{
		base.closeScreen();
		_fadeItems.Clear();
		_slamItems.Clear();
		_noAlpha.Clear();
	}

	// A coin count in the top-right corner with the coin icon beside it (the icon is a child of the text).
	protected MGTextField createCoinCount(string text, float x)
	{
		MGTextField count = createText(text, MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 56);
		count.rz = 0f;
		count.x = x;
		count.y = topBorder - 70f;
		MGBaseObject icon = createSprite("gCoinIcon");
		icon.s = 0.3f;
		icon.rz = 0f;
		icon.x = count.x - icon.w2 - 15f;
		icon.y = count.y;
		icon.transform.SetParent(count.transform);
		return count;
	}

	// A back button in the top-left corner that calls handleBack.
	public void createBackBtn()
	{
		backBtn = createButtonSprite("gIconBack", handleBack, string.Empty, -1, 1.25f);
		backBtn.x = leftBorder + backBtn.w2 + 30;
		backBtn.y = topBorder - backBtn.h2 - 30;
	}

	// Texts are slanted by default; new objects are registered for the fade-up while enabled.
	protected override void onObjectCreated(MGBaseObject obj)
	{
		MGTextField tf = obj as MGTextField;
		if (tf != null) tf.rz = slantDegrees * Mathf.Deg2Rad;
		if (!animatedUIEnabledOnNewObjects) return;

		FadeUpItem item = new FadeUpItem();
		item.obj = obj;
		item.tf = tf;
		item.offsetPosition = -slantForward * 60f;
		if (tf != null) item.currentColor = tf.uText.color;
		if (tf != null || obj.GetComponent<Renderer>() == null) item.exposureTimer = -1;
		if (_slamCreation)
		{
			// Slam items keep their colour and place; they only get the exposure flash.
			item.offsetPosition = Vector3.zero;
			item.fadeLevel = 1;
			_noAlpha.Add(item);
		}
		applyFade(item);
		_fadeItems.Add(item);
	}

	public MGBaseObject addHorizontalSlamItem(string sprite, Vector3 restPosition, float introTime = -1f)
	{
		MGBaseObject obj = makeSprite<MGUIObject>(sprite);
		_slamCreation = true;
		onObjectCreated(obj);
		_slamCreation = false;

		HorizontalSlamItemItem item = new HorizontalSlamItemItem();
		item.obj = obj;
		item.restPosition = restPosition;
		item.introTime = introTime >= 0 ? introTime : 0.1f + 0.1f * _slamCount;
		_slamCount++;
		obj.transform.position = restPosition;
		_slamItems.Add(item);
		return obj;
	}

	public void changeSlamPosition(MGBaseObject obj, Vector3 restPosition)
	{
		HorizontalSlamItemItem item = findSlam(obj);
		if (item != null) item.restPosition = restPosition;
		obj.transform.position = restPosition;
	}

	public void changeSlamDelay(MGBaseObject obj, float introTime)
	{
		HorizontalSlamItemItem item = findSlam(obj);
		if (item != null) item.introTime = introTime;
	}

	public void changeMaxAlphaOnObj(MGBaseObject obj, float alphaMax)
	{
		FadeUpItem item = findFade(obj);
		if (item != null) { item.alphaMax = alphaMax; applyFade(item); }
	}

	public void changeTargetFadeColorOnObj(MGBaseObject obj, Color c)
	{
		FadeUpItem item = findFade(obj);
		if (item != null) { item.currentColor = c; applyFade(item); }
		else if (obj is MGTextField) ((MGTextField)obj).setColor(c);
	}

	// Stops the exposure flash for obj, so an "_Overexpose" value set by the caller stays.
	public void removeFromOverexposureList(MGBaseObject obj)
	{
		FadeUpItem item = findFade(obj);
		if (item != null) item.exposureTimer = -1;
	}

	// Ends the running entrance animations at their final state and restarts the timeline.
	public void resetAnimationData()
	{
		foreach (FadeUpItem item in _fadeItems)
		{
			if (item.obj == null) continue;
			item.fadeLevel = 1;
			if (item.exposureTimer >= 0) item.exposure = 0;
			if (item.didSetSpawnPosition) item.obj.transform.position -= item.offsetPosition * (1 - item.offsetCorrectionProgress);
			applyFade(item);
		}
		foreach (HorizontalSlamItemItem item in _slamItems)
			if (item.obj != null) item.obj.transform.position = item.restPosition;
		_fadeItems.Clear();
		_slamItems.Clear();
		_noAlpha.Clear();
		_animTimer = 0;
		_slamCount = 0;
	}

	public override void Update()
	{
		base.Update();
		float dt = MGTime.deltaTimeUnscaled;
		_animTimer += dt;

		for (int i = _fadeItems.Count - 1; i >= 0; i--)
		{
			FadeUpItem item = _fadeItems[i];
			if (item.obj == null) { _fadeItems.RemoveAt(i); _noAlpha.Remove(item); continue; }

			// Slide: start offset back along the slant, ease out to where the caller placed it.
			// Moves are applied as deltas, so the caller may still move the object meanwhile.
			float before = item.didSetSpawnPosition ? 1 - item.offsetCorrectionProgress : 0;
			if (!item.didSetSpawnPosition)
			{
				item.didSetSpawnPosition = true;
				item.spawnPosition = item.obj.transform.position;
			}
			else
			{
				item.offsetCorrectionProgress += (1 - item.offsetCorrectionProgress) * Mathf.Min(1, item.offsetCorrectionSpeed * dt * 60);
				if (item.offsetCorrectionProgress > 0.999f) item.offsetCorrectionProgress = 1;
			}
			float after = 1 - item.offsetCorrectionProgress;
			item.obj.transform.position += item.offsetPosition * (after - before);
			item.doneCorrecting = item.offsetCorrectionProgress >= 1;

			item.fadeLevel = Mathf.Min(1, item.fadeLevel + item.fadeStep * dt * 4);

			// Exposure flash: up from -0.5 to exposureMax, then back down to 0.
			bool exposureDone = item.exposureTimer < 0;
			if (!exposureDone)
			{
				item.exposureTimer += dt;
				float t = item.exposureTimer;
				if (t < 0.2f) item.exposure = Mathf.Lerp(-0.5f, item.exposureMax, t / 0.2f);
				else if (t < 0.6f) item.exposure = Mathf.Lerp(item.exposureMax, 0, (t - 0.2f) / 0.4f);
				else { item.exposure = 0; exposureDone = true; }
			}
			applyFade(item);
			if (exposureDone) item.exposureTimer = -1;

			if (item.doneCorrecting && item.fadeLevel >= 1 && exposureDone)
			{
				_fadeItems.RemoveAt(i);
				_noAlpha.Remove(item);
			}
		}

		for (int i = _slamItems.Count - 1; i >= 0; i--)
		{
			HorizontalSlamItemItem item = _slamItems[i];
			if (item.obj == null) { _slamItems.RemoveAt(i); continue; }
			float p = Mathf.Clamp01((_animTimer - item.introTime) / slamDuration);
			Vector3 pos = item.restPosition;
			pos.x += (rightBorder * 2 + item.obj.w) * Mathf.Pow(1 - p, 3);
			item.obj.transform.position = pos;
			if (p >= 1)
			{
				if (!item.didPlaySound)
				{
					item.didPlaySound = true;
					MGSoundManager.instance.playSoundByName("UI_toggle");
				}
				_slamItems.RemoveAt(i);
			}
		}
	}

	// Texts fade their colour's alpha; sprites the alpha of their material colour (set by
	// MGMeshUtil.setMeshColor), keeping its RGB; both up to alphaMax.
	void applyFade(FadeUpItem item)
	{
		float a = item.fadeLevel * item.alphaMax;
		if (item.tf != null)
		{
			Color c = item.currentColor;
			c.a *= a;
			item.tf.uText.color = c;
			return;
		}
		Renderer r = item.obj.GetComponent<Renderer>();
		if (r == null) return;
		item.materialInstance = r.material;
		if (!_noAlpha.Contains(item))
		{
			Color c = item.materialInstance.color;
			c.a = a;
			item.materialInstance.color = c;
		}
		if (item.exposureTimer >= 0) item.materialInstance.SetFloat("_Overexpose", item.exposure);
	}

	FadeUpItem findFade(MGBaseObject obj)
	{
		foreach (FadeUpItem item in _fadeItems)
			if (item.obj == obj) return item;
		return null;
	}

	HorizontalSlamItemItem findSlam(MGBaseObject obj)
	{
		foreach (HorizontalSlamItemItem item in _slamItems)
			if (item.obj == obj) return item;
		return null;
	}
}
