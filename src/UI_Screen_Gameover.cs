/*
 * Shows the end-of-run results screen and banks the run's coins. createScreenArrangement adds the
 * multiplied run coins to the saved total and lays out the distance, record, coin count and
 * buttons. It also leaves _numCoinsPre and _numCoinsEarned ready for Update, which counts the
 * earned coins into the displayed total one at a time. openScreen starts the notifier beeps and
 * may ask the player to review quality settings. The remove-ads button subscribes purchaseCallback
 * to MGIAP before starting a purchase, and the callback unsubscribes on a failed or succeeded
 * result.
 */
using UnityEngine;
using System.Collections;

public class UI_Screen_Gameover : UI_Screen_Thumbdrift_Base
{
	/// <summary>
	/// Starting value of the displayed coin total. Update increments it while decrementing
	/// _numCoinsEarned, so their sum stays fixed while the count runs.
	/// </summary>
	int _numCoinsPre = 0;
	int _numCoinsEarned = 0;
	/// <summary>
	/// Delays the count until 2.1 s have passed; the sub-timer then paces one coin per step of just
	/// over 0.15 s.
	/// </summary>
	float _coinAnimationTimer = 0;
	float _coinAnimationSubTimer = 0;
	
	MGTextField _coinsTotal;
	MGTextField _coinsAdditional;
	MGBaseObject _coinsAdditionalBase;
	
	/// <summary>
	/// Blocks repeat taps on the remove-ads button until purchaseCallback clears it. The deferred
	/// flag makes a later success show an approval popup.
	/// </summary>
	bool _iapInProgress = false;
	bool _waitingForPurchaseApproval = false;
	
	MGBaseObject _recordBase;
	/// <summary>
	/// Phase shared by AnimateJiggly and AnimateBubble. Each advances it on every frame it runs, so
	/// when both are active the phase moves faster for both.
	/// </summary>
	float _animationRate = 0;
	
	MGButton _removeAdsBtn;
	
	public MGBaseObject _customizeNotifier;
	
	public override void init()
	{
		base.init();
		validInScreenNavTrail = false;
		_triggerMenuMusic = false;
	}
	
	protected override void createScreenArrangement () 
	{
		_useBG = false;
		base.createScreenArrangement();
		
		resetAnimationData();
		// Timers are zeroed here so a rebuilt screen restarts the coin count from its delay.
		_coinAnimationTimer = _coinAnimationSubTimer = 0;
		
		if(GE_GameEngine.instance != null)
			GE_GameEngine.instance.gameObject.SetActive(true);
		
		
		// Rows are measured up from the bottom border: scoreY is 480 units above the button row,
		// which sits 330 above bottomBorder.
		float bottomButtonY = bottomBorder+330;
		
		float scoreY = bottomButtonY+430+50;
		
		// Gather coins from the run (may or may not get doubled)
		int numCoinsNow = 0;
		
		// Analytics
		if( GE_GameEngine.instance.getNumCoinsCollected() > 0 )
			GE_Analytics.AcquireCoins(GE_GameEngine.instance.getNumCoinsCollected(), "from track");
		if( GE_GameEngine.instance.getNumCoinsFromMission() > 0 )
			GE_Analytics.AcquireCoins(GE_GameEngine.instance.getNumCoinsFromMission(), "from mission");
		
		if(GE_GameEngine.instance != null)
		{
			// Coin Multiplier (all coins)
			numCoinsNow += GE_GameEngine.instance.getNumCoinsTotal() * GE_GameEngine.instance.coinMultiplier;
			
			if (GE_GameEngine.instance.coinMultiplier > 1 && GE_GameEngine.instance.getNumCoinsTotal() > 0) 
			{
				if (GE_GameSettings.hasPurchasediAP("gopremium")) {
					GE_Analytics.AcquireCoins( GE_GameEngine.instance.getNumCoinsTotal(), "premium-auto-double");
				} else {
					GE_Analytics.AcquireCoins( GE_GameEngine.instance.getNumCoinsTotal(), "opt-double");
				}
				
			}
			
		}
		
		// The value is cleared right after reading, so a "didShare" marker earns the bonus at most
		// once.
		string customInputVal = readCustomInputVal();
		setCustomInputVal(string.Empty);
		
		// Finally tally total 
		GE_GameSettings.addCoins(numCoinsNow);
		// Engine counters are zeroed after banking so the same run coins are not added again.
		GE_GameEngine.instance.resetCoinsToZero();
		
		// Save off number of numCoins for animation purposes 
		_numCoinsPre = GE_GameSettings.coinsPreAddition;
		_numCoinsEarned = numCoinsNow;
		
		if (customInputVal == "didShare" && GE_GameSettings.eligibleForShareCoins) {
			// User shared! Reward them
			_numCoinsEarned += 100;
			GE_GameSettings.redeemCoinsForSharing();
		}
		
		
		
		// Stored after banking and the share redemption so the next game-over starts counting from
		// today's total.
		GE_GameSettings.coinsPreAddition = GE_GameSettings.numCoins;
		
		
		// Load in save score and distance
		MGTextField thisDistance = createText( Mathf.Round(GE_GameEngine.instance.getPlayerDist()/10).ToString("n0"),
							MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 300 );
		// The distance is divided by 10, rounded and shown with separators; for example, 12340
		// shows as 1,234.
		thisDistance.y = topBorder*0.15f+scoreY+50;
		thisDistance.s = 1.0f;
		
		// Distance record
		string recordString = Mathf.Round(GE_GameSettings.getDistanceRecord(GE_Main.instance.currentLevelType)/10).ToString("n0");
		
		MGTextField recordScore = createText( recordString,
							MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 74 );
		recordScore.x = rightBorder*0.2f+12;
		// The y position is offset by slantForward.y times x so the label follows the screen's
		// slant.
		recordScore.y = thisDistance.y-thisDistance.h2-5+slantForward.y * recordScore.x;
		
		MGBaseObject recordIcon = createSprite("gIconTrophy");
		recordIcon.s = 0.4f;
		recordIcon.transform.parent = recordScore.transform;
		recordIcon.lx = -recordIcon.w2-15;
		recordIcon.ly = 0;
		// The trophy is parented to the label and sits half its width plus 15 to the left. The
		// label shifts right by that half width to make room.
		recordScore.x += recordIcon.w2;
		
		// Coin Count
		_coinsTotal = createText( _numCoinsPre.ToString("n0"),
							MGTextField.hAlign.left, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 74 );
		_coinsTotal.x = leftBorder*0.35f+12;
		_coinsTotal.y = thisDistance.y-thisDistance.h2-15+slantForward.y * _coinsTotal.x;
		
		MGBaseObject coinIcon = createSprite("gCoinIcon");
		coinIcon.s = 0.5f;
		coinIcon.transform.parent = _coinsTotal.transform;
		coinIcon.lx = -coinIcon.w2-15;
		coinIcon.ly = -coinIcon.h*0.08f;
		
		
		
		// Replay Button
		MGBaseObject replayBtn = addHorizontalSlamItem("gBtnplayBase", new Vector3( 0, bottomButtonY, 0 ));
		// The base is squashed to 0.6 high, stretched threefold across and tilted 10 degrees.
		replayBtn.sy = 0.6f;
		replayBtn.sx *= 3;
		replayBtn.rz = MathLib.degreesToRadians(10);
		
		setObjectInteraction(replayBtn, handleReplay);
		
		MGBaseObject replayBtnIcon = createSprite("gRespawnIcon");
		replayBtnIcon.s = 0.5f;
		replayBtnIcon.y = bottomButtonY+17.5f;
		replayBtnIcon.z -= 25;
		
		
		// Announce new record
		MGBaseObject recordAnnouncement = addHorizontalSlamItem("g256Square", new Vector3( 0, -20+scoreY, 25 ) );
		MGMeshUtil.setMeshColor(recordAnnouncement, new Color( 0,0,0,0.5f ), false, false );
		// With sx at rightBorder/64, the 256-unit square spans 4 × rightBorder across.
		recordAnnouncement.sx = rightBorder * 2 / 256 * 2;
		recordAnnouncement.sy = 3.75f;
		// The slam target is moved so the band sits just above the replay button, and a delay of 0
		// makes it arrive at once.
		changeSlamPosition(recordAnnouncement, new Vector3( 0, bottomButtonY+replayBtn.h2+recordAnnouncement.h2-5, 25 ) );
		changeSlamDelay(recordAnnouncement, 0 );
		
		float buttonScale = 1;
		// Phones get 0.75-scale buttons; tablets keep full size.
		if( MGDeviceData.isTablet == false )
			buttonScale = 0.75f;
		
		MGButton recordButton = createButtonSprite("gIconReplaykit", handleShareVid, string.Empty, -1, 1.25f);
		recordButton.s = buttonScale;
		recordButton.y = _coinsTotal.y - _coinsTotal.h - scoreY - 50;
		
		string shareIconName = "gIconGameOverShare_ios";
		shareIconName = "gIconGameOverShare_android";
		
		MGButton shareButton = createButtonSprite(shareIconName, handleShare, string.Empty, -1, 1.25f);
		shareButton.s = buttonScale;
		// The share and customise buttons sit half a rightBorder either side of the video button
		// along the slant.
		shareButton.transform.position = recordButton.transform.position + slantForward * (rightBorder/2.0f);
		
		//Share For Coins
		if(GE_GameSettings.eligibleForShareCoins) {
			
			//Share
			MGTextField shareTF = createText(GE_CopyDeck.Share + " +", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 24);
			shareTF.transform.SetParent(shareButton.transform);
			shareTF.transform.position = shareButton.transform.position + slantForward * (shareButton.w2 + shareTF.w2 + 10 ) + new Vector3( 0, 40, 0 );
			
			MGTextField shareTFCoins = createText("100", MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 56);
			shareTFCoins.transform.SetParent(shareButton.transform);
			shareTFCoins.transform.position = shareButton.transform.position + slantForward * (shareButton.w2 + shareTFCoins.w2 + 30 ) + new Vector3( 0, -shareTF.h2 - shareTFCoins.h2 + 60, 0 );
			
			// The label is fitted to twice the width of the number.
			ScaleTextFitObject(shareTF, shareTFCoins.w * 2, shareTF.h);
			
			MGBaseObject shareTFCoin = createSprite("gCoinIcon");
			shareTFCoin.transform.SetParent(shareButton.transform);
			shareTFCoin.s = 0.25f;
			shareTFCoin.transform.position = shareTFCoins.transform.position - slantForward * (shareTFCoins.w2 + shareTFCoin.w2 + 5 ) + new Vector3( 10, 0, 0 );
						
		}
		
		// Customize
		MGButton customizeButton = createButtonSprite("gIconCustomizeGameover", handleCustomise, string.Empty, -1, 1.25f);
		customizeButton.s = buttonScale;
		customizeButton.transform.position = recordButton.transform.position + slantForward * (rightBorder/-2.0f);
		
		// Change buttons if we're not sharing
		if(!MGReplaySystem.IsRecording()) {
			recordButton.visible = false;
			customizeButton.transform.position += slantForward * rightBorder * 0.3f;
			shareButton.transform.position -= slantForward * rightBorder * 0.3f;
		}
		
		
		// Notification of stuff to do in customizer
		if (GE_Assets.instance.getNumNormalLockedCars() > 0) {
			
			
			
			// Check to see if we have enough coins
			if (GE_GameSettings.numCoins >= GE_GameSettings.carCost || 
				(GE_GameSettings.freebieAvailable && GE_Timer.instance.statusOk()) ) {
			
				// OMG user is rich
				_customizeNotifier = createSprite("gWarningMarker");
				_customizeNotifier.s = 0.75f;
				_customizeNotifier.x = customizeButton.x + customizeButton.w2*0.6f;
				_customizeNotifier.y = customizeButton.y + customizeButton.h2*0.6f;
			}
		}
		
		_recordBase = createSprite("gBtnMedGold");
		_recordBase.s = 0.77f;
		_recordBase.x = 0;
		
		// New record!
		MGTextField recordText = createText(GE_CopyDeck.NewRecord.ToUpper(), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 64, _recordBase.w);
		
		// The text box is 85% of the badge, and vertical overflow is cut off.
		recordText.GetComponent<RectTransform>().sizeDelta = new Vector2(_recordBase.w*0.85f, _recordBase.h*0.85f);
		recordText.uText.verticalOverflow = VerticalWrapMode.Truncate;
		recordText.uText.resizeTextMinSize = 12;
		
		recordText.x = 0;
		recordText.y = thisDistance.y + thisDistance.h2 + recordText.h2 - 60;
		_recordBase.y = recordText.y;
		
		// Make text a child of the rectangle
		recordText.transform.SetParent(_recordBase.transform);
		recordText.z -= 50;
		
		// Hide announcement if not a new record (make it bittersweet)
		if (GE_GameEngine.instance.getPlayerDist() != GE_GameSettings.getDistanceRecord(GE_GameEngine.instance.levelType)) {
			_recordBase.visible = false;
		}
		
		// Home Button
		MGButton homeButton = createButtonSprite("gIconGameOverHome", handleHome, string.Empty, -1, 1.25f);
		homeButton.s = buttonScale;
		homeButton.y = bottomBorder + homeButton.h2 + 40;
		homeButton.x = leftBorder + homeButton.w2 + 50;
		
		
		// Leaderboard
		MGButton lbButtonSecondary = null;
		// The leaderboard button is created only when game services are ready.
		if( MGGameServices.isReady ) {
			lbButtonSecondary = createButtonSprite("gIconGameOverLeaderboard", handleLeaderboard, string.Empty, -1, 1.25f);
			lbButtonSecondary.s = buttonScale;
			lbButtonSecondary.y = bottomBorder + lbButtonSecondary.h2 + 40;
			lbButtonSecondary.x = rightBorder - lbButtonSecondary.h2 - 50;
		}
		
		// Force iAP Cheap Buy Button, Here we GO!
		if(!GE_GameSettings.hasPurchasediAP("gopremium"))
		{
			// The default font is swapped just for this label and then restored, so text created
			// afterwards uses the other font.
			MGTextField.defaultFont = GE_Assets.instance.font_DINAlternateBold;
			_removeAdsBtn = createLabeledButtonSprite(GE_CopyDeck.RemoveAds, "gRectangleBtn", handleRemoveAds, string.Empty, -1, 1.25f);
			_removeAdsBtn.label.rz = 0;
			_removeAdsBtn.s = 0.75f;
			_removeAdsBtn.y = homeButton.y;
			MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI;
		}
		
		// Setup coin animation post coin multiplier 
		if (_numCoinsEarned > 0) {
		
			_coinsAdditionalBase = createSprite("gSliderHandle");
			_coinsAdditionalBase.s = 0.6f;
			_coinsAdditionalBase.rz = 0;
			_coinsAdditionalBase.z = _coinsTotal.z - 10;
			_coinsAdditionalBase.x = _coinsTotal.x + _coinsTotal.w + 50;
			_coinsAdditionalBase.y = 10;
			_coinsAdditionalBase.z -= 25;

			_coinsAdditional = createText("+"+_numCoinsEarned.ToString("n0"), MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, GE_Assets.instance.englishFont, 46);
			_coinsAdditional.x = _coinsAdditionalBase.x;
			_coinsAdditional.y = _coinsAdditionalBase.y+10;
			_coinsAdditional.rz = 0;
			_coinsAdditional.z = _coinsAdditionalBase.z-100;
			_coinsAdditional.transform.SetParent(_coinsAdditionalBase.transform);
		
			_coinsAdditionalBase.rz = 11f/180 * Mathf.PI;
			
		}
		
	}
	
	public override void openScreen()
	{
		base.openScreen();
		
		// Two horn beeps accompany the visible customize marker.
		if (_customizeNotifier != null && _customizeNotifier.visible) {
			StartCoroutine(PlayBeepBeepSound());
		}
		
		Debug.Log("Check autoswitch dialog: "+GE_GameEngine.instance.qualitySwitched+" , "+ GE_GameSettings.runsSinceAutoSwitch+" , "+GE_GameSettings.hasManuallySetPerformance);
		
		// The prompt needs all of the following: a quality auto-switch, more than 5 runs since the
		// last prompt or -1, and no manual performance choice. The counter is then reset to 0, and
		// the increment below makes it 1.
		if (GE_GameEngine.instance.qualitySwitched) {
			// Yes set
			
			if (GE_GameSettings.runsSinceAutoSwitch > 5 || GE_GameSettings.runsSinceAutoSwitch == -1) {
				// Ask question
				
				if (!GE_GameSettings.hasManuallySetPerformance) {
					System.Action okAction = GoToSettings;
					MGNotifications.ShowOSNativeDialog(Data.copy.quality_AutoSwitchTitle, Data.copy.quality_AutoSwitchCallToAction, Data.copy.quality_GoToSettings, Data.copy.quality_Decline, okAction);
					GE_GameSettings.runsSinceAutoSwitch = 0;
					
				}
			}
		}
		// The counter increases on every opening, whether or not the prompt was shown.
		GE_GameSettings.runsSinceAutoSwitch++;
		
		// Back handling is switched on only once the screen has finished opening.
		_handleBackButton = true;
	}
	
	public void GoToSettings() {
		// closeGame is called with a first argument of true here, unlike the home and customise
		// paths.
		GE_Main.instance.closeGame(true, true);
		MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>();
	}
	
	void handleReplay( MGUIInteraction uii )
	{
		// Replay fires only on release; the other handlers act on any phase they receive.
		if( uii.currentPhase != MGUIInteraction.interactionPhase.up )
		{
			return;
		}
		GE_GameEngine.instance.restart();
	}
	
	void handleRemoveAds( MGUIInteraction uii )
	{
		//Double click
		if (_iapInProgress) return;
		
		
		// Colour our popular remove ads button to wait
		MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1f, 1f, 1f, 0.5f), false, false);
		_iapInProgress = true;
		
		//Subscribe
		MGIAP.TransactionComplete += purchaseCallback;
		
		//Try purchase
		MGIAP.purchaseItem("gopremium");
		
		
		//Track
		GE_Analytics.PurchaseBegin("gopremium");
		
	}
	
	/// <summary>
	/// Only failed and succeeded unsubscribe. Every state, deferred included, reaches the analytics
	/// and button restore at the end, which clears _iapInProgress.
	/// </summary>
	public void purchaseCallback(IAP_GENERIC_STATE inState, string productID )
	{
		//Check response
		switch (inState) {
			//Failed
		case IAP_GENERIC_STATE.failed:
			//just unsub
			MGIAP.TransactionComplete -= purchaseCallback;
			
			break;
			
			//Deferred
		case IAP_GENERIC_STATE.deferred:
			Debug.Log("pending purchase -- handle deferred callback");
			_waitingForPurchaseApproval = true;
			
			break;
			
			//Succeeded
		case IAP_GENERIC_STATE.succeeded:
			//Show approved native message
			if (_waitingForPurchaseApproval) {
				MGNotifications.ShowOSNativePopup("Purchase was approved", "Content ready to use.");
			}
			
			//just unsub
			MGIAP.TransactionComplete -= purchaseCallback;
			
			//Current product is transacted
			GE_GameSettings.setItemPurchaseded(productID);
			
			//Updated icon to show it's done.
			if (_removeAdsBtn != null) {
				_removeAdsBtn.destruct();
			}
			
			break;
		}
		
		//iAP Analytics
		if (productID == "gopremium") {
			GE_Analytics.PurchaseEnd(inState.ToString(), MGIAP.getDisplayName("gopremium"), "Premium", MGIAP.getUnformattedPrice("gopremium"), "gopremium");
		}
		
		//Restore button to normal
		MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1f, 1f, 1f, 1f), false, false);
		_iapInProgress = false;
	}
	
	void handleHome( MGUIInteraction uii )
	{
		GE_Main.instance.closeGame(false, true);
		// After closing the game, this goes to the main menu; handleBack also routes here.
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>();
	}
	
	void handleShare( MGUIInteraction uii )
	{
		//Open the Share screen!!
		MGMenuSystem.instance.openUIScreen<UI_Screen_Replay>();
	}
	
	void handleLeaderboard( MGUIInteraction uii )
	{
		MGGameServices.ShowLeaderboard(GE_GameEngine.instance.currentLevel.leaderboardID.ToString());
	}
	
	void handleCustomise( MGUIInteraction uii )
	{
		GE_Main.instance.closeGame(false, true);
		// Car select's back target is set before opening, so leaving it goes to level select.
		UI_Screen_CarSelect.setBackClass<UI_Screen_LevelSelect>();
		MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>();
	}
	
	void handleShareVid( MGUIInteraction uii )
	{
		MGReplaySystem.StopRecording();
	}
	
	
	
	public override void Update()
	{
		base.Update();
		
		// Animate record (if active)
		if( _recordBase.visible )
			AnimateJiggly(_recordBase.transform);
		
		if (_customizeNotifier != null && _customizeNotifier.visible) {
			AnimateBubble(_customizeNotifier.transform);
		}
		
		if (_coinsAdditional != null) {
			if (_numCoinsEarned > 0) {
				
				_coinAnimationTimer += MGTime.deltaTime;
				// With 3 coins earned, after 2.1 s the total rises by one each step while the
				// badge shows +2, +1, then +0. On the next frame, with nothing left, the badge is
				// hidden.
				if (_coinAnimationTimer > 2.1f){
					
					_coinAnimationSubTimer += MGTime.deltaTime;
					// One coin moves every 0.15 s.
					if (_coinAnimationSubTimer > 0.15f ) {
						// The sub-timer resets to 0 instead of subtracting, so each step takes at
						// least 0.15 s plus part of a frame.
						_coinAnimationSubTimer = 0;
						_numCoinsEarned--;
						_numCoinsPre++;
						
						// BLEEEP!
						MGSoundManager.instance.playSoundByName("coinCollect");
						
						_coinsTotal.setString( _numCoinsPre.ToString("n0") );
						_coinsAdditional.setString( "+"+_numCoinsEarned.ToString("n0") );
						
					}
				}
				
				
			} else {
				_coinsAdditionalBase.gameObject.SetActive( false );
			}
		}
	}
	
	protected override void handleBack( MGUIInteraction uii = null )
	{
		base.handleBack(uii);
		// After the base back handling, back behaves like the home button.
		handleHome(uii);
	}
	
	void AnimateJiggly( Transform t)
	{
		Vector3 localPos = t.localPosition;
		Vector3 localEuler = t.localEulerAngles;
		
		
		// The rotation swings ±1 degree.
		localEuler.z = Mathf.Sin(_animationRate)*1f;
		t.localEulerAngles = localEuler;
		
		// cos(rate) is added to x relative to the current local position each frame, so the
		// offsets build on one another.
		t.localPosition = localPos + new Vector3(Mathf.Cos(_animationRate)*1f, 0, 0);
		
		
		// The phase advances at 5.625 radians per second.
		_animationRate += 5.625f*MGTime.deltaTime;
	}
	
	void AnimateBubble(Transform t) {
		
		Vector3 localEuler = t.localEulerAngles;
		Vector3 localScale = t.localScale;
		
		
		// Wobble happens only while the scale is above its 0.75 floor. During the negative half of
		// the sine the scale is held at 0.75, which gives the pause between pumps.
		if (localScale.x > 0.75f) { // For a little pause every few beeps
			localEuler.z = Mathf.Sin(_animationRate*4)*10;
			t.localEulerAngles = localEuler;
			
			
		} else {
			// Pause
			localEuler.z = 0;
			t.localEulerAngles = localEuler;
		}
		
		// Pump
		float sin = Mathf.Sin(_animationRate);
		// The scale runs from 0.75 up to 1.35 at the sine peak.
		localScale.x = 0.75f + Mathf.Clamp01(sin)*0.6f;
		localScale.y = 0.75f + Mathf.Clamp01(sin)*0.6f;
		
		t.localScale = localScale;
		
		// At 3.75 radians per second, one pump-and-pause cycle lasts about 1.68 s.
		_animationRate += 3.7499998f*MGTime.deltaTime;
		
	}
	
	
	
	IEnumerator PlayBeepBeepSound () {
		
		// The beeps play 1.15 s and 1.3 s after the screen opens.
		yield return new WaitForSeconds(1.15f);
		MGSoundManager.instance.playSoundByName("hornMini");
		yield return new WaitForSeconds(0.15f);
		MGSoundManager.instance.playSoundByName("hornMini");
		
		yield return null;
	}
	
}
