using UnityEngine;

/// <summary>
/// Replays the last 3 s of the run through the engine (setReplayPoint 0..1): a scrub bar that
/// plays forward unless dragged, buttons that turn, raise and zoom the replay camera, share and
/// close. Share hands a share text with the distance to the native share dialog and opens the
/// game over with "didShare"; close opens it without.
/// </summary>
public class UI_Screen_Replay : UI_Screen_Thumbdrift_Base
{
	MGBaseObject _scrubBar;
	MGBaseObject _scrubHandle;
	bool _dragging = false;
	float _replayPoint = 0f;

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
		_dragging = false;
		_replayPoint = 0f;

		_scrubBar = createSprite("gScrubBar");
		_scrubBar.rz = 0f;
		_scrubBar.sx = rightBorder * 1.6f / _scrubBar.w;
		_scrubBar.y = bottomBorder + 300f;
		setObjectInteraction(_scrubBar, handleScrub, MGUIInteraction.interactionPhase.all, 2f);

		_scrubHandle = createSprite("gScrubHandle");
		_scrubHandle.rz = 0f;
		_scrubHandle.y = _scrubBar.y;
		_scrubHandle.z = _scrubBar.z - 10f;
		setObjectInteraction(_scrubHandle, handleScrub, MGUIInteraction.interactionPhase.all, 1.5f);

		// Camera controls in a row above the bar: orbit, height, zoom.
		MGButton orbitBtn = createButtonSprite("gIconOrbit", handleOrbit, string.Empty);
		orbitBtn.x = leftBorder / 2f;
		orbitBtn.y = _scrubBar.y + 180f;

		MGButton heightBtn = createButtonSprite("gIconHeight", handleHeight, string.Empty);
		heightBtn.y = orbitBtn.y;

		MGButton zoomBtn = createButtonSprite("gIconZoom", handleZoom, string.Empty);
		zoomBtn.x = rightBorder / 2f;
		zoomBtn.y = orbitBtn.y;

		MGButton shareBtn = createButtonSprite("gIconShare", handleShare, string.Empty);
		shareBtn.x = rightBorder - shareBtn.w2 - 40f;
		shareBtn.y = bottomBorder + shareBtn.h2 + 40f;

		MGButton closeBtn = createButtonSprite("gIconClose", handleBack, string.Empty);
		closeBtn.x = rightBorder - closeBtn.w2 - 40f;
		closeBtn.y = topBorder - closeBtn.h2 - 40f;
	}

	// Down and moves drag the replay point to the finger; the release ends the drag.
	void handleScrub(MGUIInteraction uii)
	{
		_dragging = uii.currentPhase != MGUIInteraction.interactionPhase.up;
		float fingerX = MGMenuSystem.instance.screenToUI(uii.touchPosition).x;
		_replayPoint = Mathf.InverseLerp(_scrubBar.x - _scrubBar.w2, _scrubBar.x + _scrubBar.w2, fingerX);
	}

	// A quarter turn around the car each tap.
	void handleOrbit(MGUIInteraction uii)
	{
		GE_GameEngine.instance.replayOrbitAdjustTarget += 0.25f;
	}

	// Toggles between the low default view and a high one.
	void handleHeight(MGUIInteraction uii)
	{
		GE_GameEngine.instance.replayCamHeightAdjustTarget = GE_GameEngine.instance.replayCamHeightAdjustTarget < 0f ? 0.5f : -0.42f;
	}

	// Steps the zoom 0, 0.5, 1, then back to 0.
	void handleZoom(MGUIInteraction uii)
	{
		GE_GameEngine.instance.replayCamZoomAdjust = GE_GameEngine.instance.replayCamZoomAdjust >= 1f ? 0f : GE_GameEngine.instance.replayCamZoomAdjust + 0.5f;
	}

	void handleShare(MGUIInteraction uii)
	{
		int distance = GE_GameEngine.instance.getDisplayPlayerDist();
		NativeDialogs.Share(Data.shareText.getText(distance));
		GE_Analytics.ShareImage(GE_GameSettings.selectedCar, distance);
		MGLocalStorage.setInt("hasUsedReplay", 1);
		MGLocalStorage.setInt("numRacesWithoutSharing", 0);
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>("didShare");
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_Gameover>();
	}

	public override void Update()
	{
		base.Update();

		// Plays forward in real time (the replay spans 3 s) unless dragged, and starts again at the end.
		if (!_dragging)
		{
			_replayPoint += MGTime.deltaTime / 3f;
			if (_replayPoint > 1f)
				_replayPoint = 0f;
		}

		_scrubHandle.x = _scrubBar.x - _scrubBar.w2 + _scrubBar.w * _replayPoint;
		GE_GameEngine.instance.setReplayPoint(_replayPoint);
	}
}
