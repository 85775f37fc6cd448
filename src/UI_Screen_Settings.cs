/*
 * Builds a settings screen with a sensitivity slider, five slanted toggle rows and a stack of
 * bottom buttons, then handles their taps. Toggle handlers flip values kept in MGLocalStorage or
 * GE_GameSettings and repaint the row's label and button frame to match. The purchase flows share
 * three flags that block overlapping restore and buy requests. They subscribe handlers to MGIAP
 * events, and the callbacks remove those handlers once a final state arrives. Update polls the
 * on-screen keyboard each frame and passes the finished text to EnteredUnlockCode, which handles
 * two special codes and otherwise tries a car unlock.
 */
using UnityEngine;
using System;
using Rewired;
using System.Xml.Serialization;

public class UI_Screen_Settings : UI_Screen_Thumbdrift_Base
{
	private MGSliderBar _turnSensitivity;
	private MGTextField _tmLabel;
	private MGTextField _tsfxLabel;
	private MGTextField _tnLabel;
	private MGTextField _tctrlLabel;
	private MGTextField _tLanguageLabel;
	private MGButton _restorePurchasesBtn;
	private MGButton _removeAdsBtn;
	/// <summary>
	/// Kept so Update can poll it each frame; it stays set after the keyboard closes, so
	/// _hasEnteredCode is what stops a repeated submit.
	/// </summary>
	private TouchScreenKeyboard _keyboard;
	/// <summary>
	/// Last text seen while the keyboard was open, plus a flag marking it as pending submission;
	/// EnteredUnlockCode clears the flag.
	/// </summary>
	string _enteredCode;
	bool _hasEnteredCode;
	
	/// <summary>
	/// Tap counter for handleSecretReset.
	/// </summary>
	int _secretReset = 0;
	
	/// <summary>
	/// Guards shared by the purchase handlers: a restore in flight, a buy in flight, and a purchase
	/// reported as deferred and awaiting approval.
	/// </summary>
	bool _waitingForPurchasesRestored = false;
	bool _iapInProgress = false;
	bool _waitingForPurchaseApproval = false;
	
	MGTextField _tQualityLabel; 

	public UI_Screen_Settings() : base() { }

	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		// Cleared on every rebuild, because the purchase handlers return early while it is set.
		_waitingForPurchasesRestored = false;
		createBackBtn();

		MGTextField.defaultFont = GE_Assets.instance.font_DINAlternateBold; 
		MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI;

		// Invisible hotspot in the top-right corner: the renderer is off, but the interaction
		// still fires handleSecretTutorial.
		MGBaseObject robux = createSprite("gCoinIcon");
		robux.x = MGUIScreenBase.rightBorder - robux.w2;
		robux.y = MGUIScreenBase.topBorder - robux.h2;
		robux.GetComponent<Renderer>().enabled = false;
		setObjectInteraction(robux, handleSecretTutorial, MGUIInteraction.interactionPhase.all, 5);

		_turnSensitivity = createSliderBar("gSliderBase", "gSliderHandle", 0.25f, 1f, 0.6f, 10, true, changeSliderVal, saveSliderVal, "steerSensitivity", GE_CopyDeck.SteerSensitivity, 5, 3f);
		// Adjoining ranges map the slider value to a word; the last upper bound of 1.01 reaches
		// past 1, so the top value still reads as max.
		_turnSensitivity.addLabelOverride(0, 0.26f, GE_CopyDeck.SliderMin);
		_turnSensitivity.addLabelOverride(0.26f, 0.45f, GE_CopyDeck.SliderLow);
		_turnSensitivity.addLabelOverride(0.45f, 0.75f, GE_CopyDeck.SliderNormal);
		_turnSensitivity.addLabelOverride(0.75f, 0.9f, GE_CopyDeck.SliderHigh);
		_turnSensitivity.addLabelOverride(0.9f, 1.01f, GE_CopyDeck.SliderMax);
		_turnSensitivity.updateLabelDisplay();
		_turnSensitivity.sliderLabel.rz = 0;
		// Tilts the slider 10 degrees to match the slanted rows, while its label is kept level.
		_turnSensitivity.rz = (MathLib.degreesToRadians(10f));
		_turnSensitivity.transform.parent = transform; 
		
		MGBaseObject sensIcon = createSprite("gSensitivityIcon");
		// Parented to the handle so the icon moves with it; the offsets that follow place it
		// relative to the handle.
		sensIcon.transform.parent = _turnSensitivity.sliderHandle.transform;
		sensIcon.LPZ();
		sensIcon.x -= 9;
		sensIcon.y += 18;
		sensIcon.z -= 50;
		sensIcon.s = 0.75f;
		
		// Shrinks to 0.75 on phones, or on a tablet where rightBorder minus 50 is narrower than
		// the slider base.
		if (MGDeviceData.isTablet == false ||
		    (rightBorder - 50) < _turnSensitivity.sliderBase.w)
			_turnSensitivity.s = 0.75f;
		_turnSensitivity.y = topBorder - 240;

		// Each toggle row is a two-frame button: frame 0 with a black label shows On, and frame 1
		// with a white label shows Off.
		MGBaseObject toggleBtn = createSprite("gToggleBtn");
		setObjectInteraction(toggleBtn, handleToggleMusic, MGUIInteraction.interactionPhase.all, 1);
		toggleBtn.x = 120;
		toggleBtn.y = _turnSensitivity.y - 140;
		
		MGTextField tfLabmsc = createText( GE_CopyDeck.Music );
		// Moves the caption back along slantForward by both half-widths plus a 30-unit gap, so it
		// sits beside the button on the slant, then nudges it left and up.
		tfLabmsc.transform.position = toggleBtn.transform.position - slantForward * (tfLabmsc.w2 + toggleBtn.w2 + 30) + new Vector3(-20, 20, 0);

		_tmLabel = createText( GE_CopyDeck.On, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tmLabel.transform.position = toggleBtn.transform.position + new Vector3(-18, 30, -50);

		// musicOn defaults to 1, so an empty store shows On; only a stored value of 0 or less
		// switches the row to Off.
		if (MGLocalStorage.getInt("musicOn", 1) <= 0)
		{
			_tmLabel.setString( GE_CopyDeck.Off );
			changeTargetFadeColorOnObj(_tmLabel, Color.white); 
			toggleBtn.setCurrentFrame(1);
		}

		MGBaseObject greyBand = createSprite("gGreyBand");
		// Stretches the band over the full 2*rightBorder span plus half a sprite width more, so
		// its ends still reach past the edges once it is rotated.
		greyBand.sx = ((MGUIScreenBase.rightBorder*2) / greyBand.w) + 0.5f;
		greyBand.y = toggleBtn.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = toggleBtn.z + 5;
		
		MGBaseObject toggleBtnSfx = createSprite("gToggleBtn");
		setObjectInteraction(toggleBtnSfx, handleToggleSFX, MGUIInteraction.interactionPhase.all, 1);
		toggleBtnSfx.x = 120;
		// Rows stack downward. Each sits the two half-heights below the previous row, minus 20, so
		// neighbouring buttons overlap by 20 units.
		toggleBtnSfx.y = toggleBtn.y - toggleBtn.h2 - toggleBtnSfx.h2 + 20;
		
		MGTextField tfLabSfx = createText( GE_CopyDeck.SoundFX );
		tfLabSfx.transform.position = toggleBtnSfx.transform.position - slantForward * (tfLabSfx.w2 + toggleBtnSfx.w2 + 30) + new Vector3(-20, 20, 0);
		
		_tsfxLabel = createText( GE_CopyDeck.On, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tsfxLabel.transform.position = toggleBtnSfx.transform.position + new Vector3(-18, 30, -50);
		
		if (MGLocalStorage.getInt("sfxOn", 1) <= 0)
		{
			_tsfxLabel.setString( GE_CopyDeck.Off); 
			changeTargetFadeColorOnObj(_tsfxLabel, Color.white);
			toggleBtnSfx.setCurrentFrame(1);
		}
		
		greyBand = createSprite("gGreyBand");
		greyBand.sx = ((MGUIScreenBase.rightBorder*2) / greyBand.w) + 0.5f;
		greyBand.y = toggleBtnSfx.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = toggleBtnSfx.z + 5;

		MGBaseObject toggleBtnCtrl = createSprite("gToggleBtn");
		setObjectInteraction(toggleBtnCtrl, handleToggleControlFlip, MGUIInteraction.interactionPhase.all, 1);
		toggleBtnCtrl.x = 120;
		toggleBtnCtrl.y = toggleBtnSfx.y - toggleBtnSfx.h2 - toggleBtnCtrl.h2 + 20;
		
		MGTextField tfLabCtrl = createText( GE_CopyDeck.FlipControls);
		tfLabCtrl.transform.position = toggleBtnCtrl.transform.position - slantForward * (tfLabCtrl.w2 + toggleBtnCtrl.w2 + 30) + new Vector3(-20, 20, 0);
		
		_tctrlLabel = createText( GE_CopyDeck.Off, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tctrlLabel.transform.position = toggleBtnCtrl.transform.position + new Vector3(-18, 30, -50);
		
		// invertSteer is stored opposite to the label: a value above 0 (the default) reads Off,
		// and 0 reads On.
		if (MGLocalStorage.getInt("invertSteer", 1) > 0) { 
			_tctrlLabel.setString( GE_CopyDeck.Off ); 
			changeTargetFadeColorOnObj(_tctrlLabel, Color.white); 
			toggleBtnCtrl.setCurrentFrame(1);
		}
		else 
		{
			_tctrlLabel.setString( GE_CopyDeck.On ); 
			changeTargetFadeColorOnObj(_tctrlLabel, Color.black);
			toggleBtnCtrl.setCurrentFrame(0);
		}
		
		greyBand = createSprite("gGreyBand");
		greyBand.sx = ((MGUIScreenBase.rightBorder*2) / greyBand.w) + 0.5f;
		greyBand.y = toggleBtnCtrl.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = toggleBtnCtrl.z + 5;

		//QUALITY
		MGBaseObject toggleBtnQuality = createSprite("gToggleBtn");
		setObjectInteraction(toggleBtnQuality, handleToggleQuality, MGUIInteraction.interactionPhase.all, 1);
		toggleBtnQuality.x = 120;
		toggleBtnQuality.y = toggleBtnCtrl.y - toggleBtnCtrl.h2 - toggleBtnQuality.h2 + 20;
		// Every branch below resets this to frame 0, so the quality row always ends on frame 0
		// with a black label.
		toggleBtnQuality.setCurrentFrame(1);
		
		MGTextField tfLabQuality = createText( GE_CopyDeck.GraphicsQuality );
		tfLabQuality.transform.position = toggleBtnQuality.transform.position - slantForward * (tfLabQuality.w2 + toggleBtnQuality.w2 + 30) + new Vector3(-20, 20, 0);
		
		_tQualityLabel = createText( GE_CopyDeck.SliderMax, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, null, 50);
		_tQualityLabel.transform.position = toggleBtnQuality.transform.position + new Vector3(-18, 30, -50);
		containTextInFrame(_tQualityLabel, toggleBtnQuality);

		// performanceLevel 2 shows Low, 1 shows Medium, and any other value shows High.
		if (GE_GameSettings.performanceLevel == 2)
		{
			_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityLow );
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black); 
			toggleBtnQuality.setCurrentFrame(0);
		}
		else if (GE_GameSettings.performanceLevel == 1)
		{
			_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityMed );
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black); 
			toggleBtnQuality.setCurrentFrame(0);
		}
		else
		{
			_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityHigh );
			changeTargetFadeColorOnObj(_tQualityLabel, Color.black); 
			toggleBtnQuality.setCurrentFrame(0);
		}


		greyBand = createSprite("gGreyBand");
		greyBand.sx = ((MGUIScreenBase.rightBorder*2) / greyBand.w) + 0.5f;
		greyBand.y = toggleBtnQuality.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = toggleBtnQuality.z + 5;
		
		MGBaseObject toggleLanguage = createSprite("gToggleBtn");
		setObjectInteraction(toggleLanguage, handleToggleLanguage, MGUIInteraction.interactionPhase.all, 1);
		toggleLanguage.x = 120;
		toggleLanguage.y = toggleBtnQuality.y - toggleBtnQuality.h2 - toggleLanguage.h2 + 20;
		
		MGTextField tfLabLang = createText( GE_CopyDeck.Language );
		tfLabLang.transform.position = toggleLanguage.transform.position - slantForward * (tfLabLang.w2 + toggleLanguage.w2 + 30) + new Vector3(-20, 20, 0);
		
		_tLanguageLabel = createText( GE_CopyDeck.LanguageTranslated, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.black, null, 50);
		_tLanguageLabel.transform.position = toggleLanguage.transform.position + new Vector3(-18, 30, -50);
		
		// Always shows frame 1 with a white label; tapping this row opens the language screen
		// instead of toggling.
		_tLanguageLabel.setString( GE_CopyDeck.LanguageTranslated );
		changeTargetFadeColorOnObj(_tLanguageLabel, Color.white); 
		toggleLanguage.setCurrentFrame(1);

		ScaleTextFitObject(_tLanguageLabel, toggleLanguage, 0.75f, 0.35f);
		
		greyBand = createSprite("gGreyBand");
		greyBand.sx = ((MGUIScreenBase.rightBorder*2) / greyBand.w) + 0.5f;
		greyBand.y = toggleLanguage.y;
		greyBand.rz = MathLib.degreesToRadians(10f);
		greyBand.z = toggleLanguage.z + 5;

		// Buttons are built with the DIN font; the condensed italic font is set back once they are
		// done.
		MGTextField.defaultFont = GE_Assets.instance.font_DINAlternateBold; 

		_restorePurchasesBtn = createLabeledButtonSprite(GE_CopyDeck.RestorePurchases, "gRectangleBtn", handleRestorePurchases, "", -1); 
		if (MGDeviceData.isTablet == false)
			_restorePurchasesBtn.s = 0.75f;
	    _restorePurchasesBtn.label.rz = 0;
		// Bottom buttons stack upward from bottomBorder with 35-unit gaps; in landscape, each is
		// pinned to the right edge 20 units in.
		_restorePurchasesBtn.y = bottomBorder + _restorePurchasesBtn.h2 + 35f;
		if (Screen.width > Screen.height)
			_restorePurchasesBtn.x = rightBorder - _restorePurchasesBtn.w2 - 20;
		
		if (MGIAP.isStoreReady == false ||
		    NetChecker.Instance.isNetVerified() == false)
		{
			_restorePurchasesBtn.visible = false;
		}

		// The button is hidden here whatever the store and network checks found, so the support
		// button below takes the bottom slot.
		_restorePurchasesBtn.visible = false;

		MGButton supportBtn = createLabeledButtonSprite(GE_CopyDeck.Support, "gRectangleBtn", handleSupport, "", -1); 
		if (MGDeviceData.isTablet == false)
			supportBtn.s = 0.75f;
	    supportBtn.label.rz = 0;
		
		if (_restorePurchasesBtn != null && _restorePurchasesBtn.visible)
			supportBtn.y = _restorePurchasesBtn.y + _restorePurchasesBtn.h2 + supportBtn.h2 + 35f;
		else
			supportBtn.y = bottomBorder + supportBtn.h2 + 35f;
		if (Screen.width > Screen.height)
			supportBtn.x = rightBorder - supportBtn.w2 - 20;

		MGButton enterCodeButton = createLabeledButtonSprite(GE_CopyDeck.EnterCode, "gRectangleBtn", handleCarCodeClick, "", -1); 
		if (MGDeviceData.isTablet == false)
			enterCodeButton.s = 0.75f;
	    enterCodeButton.label.rz = 0;
		// Example: support at y=100 with half-height 40, and this button with half-height 40,
		// gives y = 100 + 40 + 40 + 35 = 215.
		enterCodeButton.y = supportBtn.y + supportBtn.h2 + enterCodeButton.h2 + 35f;
		if (Screen.width > Screen.height)
			enterCodeButton.x = rightBorder - enterCodeButton.w2 - 20;
		
		// The remove-ads button is only built while "gopremium" is unpurchased; otherwise the
		// field stays null, and the later null checks allow for that.
		if (GE_GameSettings.hasPurchasediAP("gopremium") == false)
		{
			_removeAdsBtn = createLabeledButtonSprite(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(GE_CopyDeck.RemoveAds.ToLower()), "gRectangleBtn", handleRemoveAds, "", -1); 
			if (MGDeviceData.isTablet == false)
				_removeAdsBtn.s = 0.75f;
		    _removeAdsBtn.label.rz = 0;
			
			if (enterCodeButton.visible)
				_removeAdsBtn.y = enterCodeButton.y + enterCodeButton.h2 + enterCodeButton.h2 + 35f;
			else
				_removeAdsBtn.y = supportBtn.y + supportBtn.h2 + supportBtn.h2 + 35f;
			if (Screen.width > Screen.height)
				_removeAdsBtn.x = rightBorder - _removeAdsBtn.w2 - 20;
		}

		// Hidden, not removed, when the store is not ready or the network is unverified.
		if (_removeAdsBtn != null &&
		    (MGIAP.isStoreReady == false ||
		    NetChecker.Instance.isNetVerified() == false))
		{
			_removeAdsBtn.visible = false;
		}
		
		MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI; 
	}

	/// <summary>
	/// Acts only on release, logging the link-out before opening the mail client.
	/// </summary>
	private void handleSupport(MGUIInteraction uii = null)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
            GE_Analytics.Linkout("support email");
			SendEmail();
		}
	}
    
    /// <summary>
    /// Composes a mailto URL. Its subject carries the OS and the first six characters of the
    /// upper-cased device identifier. Its body puts a block of build, device, settings and stat
    /// values above the user's message area.
    /// </summary>
    private void SendEmail()
    {
		string email = "support+thumbdrift@studio.example";
		string subject =  MyEscapeURL("Thumb Drift support | " + SystemInfo.operatingSystem + " | " + SystemInfo.deviceUniqueIdentifier.ToUpper().Substring(0,6) + ""); 
		string body =  "Put your message here"; 
		
		// Stats are tagged by letter; E is all-time coins minus the current coin balance.
		string subData = "A: " + GE_GameSettings.totalDistanceAdjusted + " | B: " + GE_GameSettings.getMissionNum() + " | C: " + GE_GameSettings.missionsSkipped + " | D: " + GE_GameSettings.totalCoinsAllTime + " | E: " + (GE_GameSettings.totalCoinsAllTime - GE_GameSettings.numCoins) + " | F: " + GE_GameSettings.numCarsOwned + " | G: " + GE_GameSettings.totalDeaths;
		
		string otherBodyInfo = "Build: " + GE_Main.instance.vnum + "\nOS: " + SystemInfo.operatingSystem + "\nModel: " + SystemInfo.deviceModel + "\nNotifications: " + MGNotifications.isNotificationsAllowed + "\nRemove Ads: " + (GE_GameSettings.useAds == false) + "\nLang: " + Application.systemLanguage + "/" + GE_GameSettings.chosenLanguage.ToString() + "\nNetwork: " + NetChecker.Instance.isNetVerified() + "\nStats: [" + subData + "]";
		
		string escapedBody = MyEscapeURL("[Thumbdrift Technical Support Info. Do not remove]\n" + otherBodyInfo + "\n-----------------------\n" + body);
		
		// Subject and body are escaped separately, while the address and the ? and & separators
		// stay literal.
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + escapedBody);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

	private void handleCarCodeClick(MGUIInteraction uii = null)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			// Opens an empty default keyboard; Update reads its text each frame and submits it
			// once the keyboard closes.
			_keyboard  = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, false, false);
		}
	}

	private void changeSliderVal(MGSliderBar slider, float val)
	{
	}

	private void saveSliderVal(MGSliderBar slider, float val)
	{
	}

	private void handleRestorePurchases(MGUIInteraction uii = null)
	{
		// A buy or restore already in progress blocks a new restore. The flag is set before
		// calling out, so repeated taps are ignored.
		if(_iapInProgress)
			return;
		
		if (_waitingForPurchasesRestored)
			return; 

		_waitingForPurchasesRestored = true;
		// Half alpha marks the button busy until restorePurchasesCallback sets it back to full.
		MGMeshUtil.setMeshColor(_restorePurchasesBtn, new Color(1,1,1,0.5f));
		// purchaseCallback is subscribed as well, so any TransactionComplete raised during the
		// restore is handled there.
		MGIAP.TransactionComplete += purchaseCallback;
		MGIAP.PurchasesRestored += restorePurchasesCallback;
		GE_Analytics.RestorePurchasesBegin();
		MGIAP.RestorePurchases();
	}

	public void restorePurchasesCallback(IAP_GENERIC_STATE inState, string msg)
	{
		// Busy state is cleared for any result, but the handler only unsubscribes on failed or
		// restored, so other states leave it listening.
		_waitingForPurchasesRestored = false;
		MGMeshUtil.setMeshColor(_restorePurchasesBtn, new Color(1,1,1,1f));
		GE_Analytics.RestorePurchasesCallback(inState.ToString());

		switch (inState)
		{
			case IAP_GENERIC_STATE.failed:
				MGIAP.PurchasesRestored -= restorePurchasesCallback;
				MGNotifications.ShowOSNativePopup("Restore Failed", msg); 
				break;
			case IAP_GENERIC_STATE.restored:
				MGIAP.PurchasesRestored -= restorePurchasesCallback;
				
			    MGNotifications.ShowOSNativePopup(GE_CopyDeck.FinishRestoreTitle, GE_CopyDeck.FinishRestoreSubtitle);
				break;
		}
	}
	
	private void handleRemoveAds(MGUIInteraction uii = null)
	{
		// The network check comes first, so an offline tap shows the failure popup even while
		// another request is pending.
		if (NetChecker.Instance.isNetVerified() == false)
		{
			Debug.Log("Not connect to internet");
			MGNotifications.ShowOSNativePopup(GE_CopyDeck.StartPurchaseFailTitle, GE_CopyDeck.StartPurchaseFailSubtitle);
			return;
		}
		if(_iapInProgress)
			return;
		
		if (_waitingForPurchasesRestored)
			return; 

		if (_removeAdsBtn != null)
		{
			MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1,1,1,0.5f));
		}
		
		// Set before the store call so that taps during the purchase return early;
		// purchaseCallback clears it.
		_iapInProgress = true;
		
		MGIAP.TransactionComplete += purchaseCallback;
		MGIAP.purchaseItem("gopremium");

		GE_Analytics.PurchaseBegin("gopremium");
	}

	/// <summary>
	/// Records the product as purchased on succeeded or restored, and unsubscribes only on failed
	/// or succeeded, so restored and deferred results keep it listening. A deferred result sets
	/// _waitingForPurchaseApproval, so a later success shows the approval popup.
	/// </summary>
	public void purchaseCallback(IAP_GENERIC_STATE inState, string productID)
	{
		switch (inState)
		{
		case IAP_GENERIC_STATE.failed:
			MGIAP.TransactionComplete -= purchaseCallback;
			MGNotifications.ShowOSNativePopup(GE_CopyDeck.CompletePurchaseFailTitle, GE_CopyDeck.CompletePurchaseFailSubtitle);
			break;
		case IAP_GENERIC_STATE.succeeded:
			GE_GameSettings.setItemPurchaseded(productID);

			if (_waitingForPurchaseApproval)
			{
				MGNotifications.ShowOSNativePopup(GE_CopyDeck.PurchaseApprovedTitle, GE_CopyDeck.PurchaseApprovedSubtitle);
			}
			
			MGIAP.TransactionComplete -= purchaseCallback;
			
			GE_GameSettings.setItemPurchaseded(productID);

			// On success, the remove-ads button is destroyed, since the premium item now counts as
			// owned.
			if (_removeAdsBtn != null)
				_removeAdsBtn.destruct();

			break;
		case IAP_GENERIC_STATE.restored:
			GE_GameSettings.setItemPurchaseded(productID);
			break;
		case IAP_GENERIC_STATE.deferred:
			Debug.Log("pending purchase -- handle deferred callback");
			_waitingForPurchaseApproval = true;
			break;
		}

		// Only the premium product reports a purchase-end analytics event, carrying the state
		// name, display name and unformatted price.
		if (productID == "gopremium")
		{
			GE_Analytics.PurchaseEnd(inState.ToString(), MGIAP.getDisplayName("gopremium"), "Premium", MGIAP.getUnformattedPrice("gopremium"), "gopremium");
		}

		// Every result clears the busy state and restores full alpha, deferred results included.
		MGMeshUtil.setMeshColor(_removeAdsBtn, new Color(1,1,1,1f));
		_iapInProgress = false;
	}
	
	/// <summary>
	/// Fires on any interaction phase, and only if the tutorial has been played before.
	/// </summary>
	private void handleSecretTutorial(MGUIInteraction uii = null)
	{
		if (GE_GameSettings.hasPlayedTutorial)
		{
			GE_Main.instance.startLevel(LEVEL_TYPE.tutorial);
		}
	}

	private void handleSecretReset(MGUIInteraction uii = null)
	{
		_secretReset++;

		// Thirteen taps are needed, since the count must exceed 12; the counter then restarts at
		// 0.
		if (_secretReset > 12)
		{
			_secretReset = 0;
			handleResetData();
		}
	}

	/// <summary>
	/// Flips the stored flag on release; the volume block after it runs on every phase and
	/// reapplies the stored state.
	/// </summary>
	private void handleToggleMusic(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle", 1, 1);
			if (MGLocalStorage.getInt("musicOn", 1) > 0)
			{
				MGLocalStorage.setInt("musicOn", 0);
				_tmLabel.setString( GE_CopyDeck.Off );
				_tmLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
			else
			{
				MGLocalStorage.setInt("musicOn", 1);
				_tmLabel.setString( GE_CopyDeck.On );
				_tmLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}

		// Off means volume 0 and stopped music; On restarts the menu loop at 0.6 volume.
		if (MGLocalStorage.getInt("musicOn", 1) < 1)
		{
			MGSoundManager.instance.ChangeMusicVolume(0);
			MGSoundManager.instance.stopMusic();
		}
		else
		{
			MGSoundManager.instance.ChangeMusicVolume(0.6f); 
			MGSoundManager.instance.setMusic("td_menuloop", true);
		}
	}

	private void handleToggleSFX(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle", 1, 1);
			if (MGLocalStorage.getInt("sfxOn", 1) > 0)
			{
				MGLocalStorage.setInt("sfxOn", 0);
				_tsfxLabel.setString( GE_CopyDeck.Off);
				_tsfxLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
			else
			{
				MGLocalStorage.setInt("sfxOn", 1);
				_tsfxLabel.setString( GE_CopyDeck.On );
				_tsfxLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}

		// SFX volume is set to 0 or 1 from the stored flag on every phase, not just on release.
		if (MGLocalStorage.getInt("sfxOn", 1) < 1)
		{
			MGSoundManager.instance.ChangeVolume(0);
		}
		else
		{
			MGSoundManager.instance.ChangeVolume(1); 
		}
	}

	private void handleToggleControlFlip(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle", 1, 1);
			// Flips the stored value first, then reads it back to choose the label, so the display
			// matches storage.
			MGLocalStorage.setInt("invertSteer", MGLocalStorage.getInt("invertSteer", 1) > 0 ? 0 : 1);
			if (MGLocalStorage.getInt("invertSteer", 1) > 0)
			{
				_tctrlLabel.setString( GE_CopyDeck.Off );
				_tctrlLabel.setColor(Color.white);
				uii.parentObj.setCurrentFrame(1);
			}
			else
			{
				_tctrlLabel.setString( GE_CopyDeck.On );
				_tctrlLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}
	}

	private void handleToggleQuality(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGSoundManager.instance.playSoundByName("UI_toggle", 1, 1);
			// Cycles 0 to 1 to 2 and back to 0: from 2, 3 % 3 gives 0, which shows High.
			int newLevel = GE_GameSettings.performanceLevel + 1; 
			newLevel %= 3;
			GE_GameSettings.SetPerformanceLevel(newLevel); 

			if (GE_GameSettings.performanceLevel == 2)
			{
				_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityLow );
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
			else if (GE_GameSettings.performanceLevel == 1)
			{
				_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityMed );
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
			else if (GE_GameSettings.performanceLevel == 0)
			{
				_tQualityLabel.setString( GE_CopyDeck.GraphicsQualityHigh );
				_tQualityLabel.setColor(Color.black);
				uii.parentObj.setCurrentFrame(0);
			}
		}		
	}

	private void handleToggleLanguage(MGUIInteraction uii)
	{
		if (uii.currentPhase == MGUIInteraction.interactionPhase.up)
		{
			MGMenuSystem.instance.openUIScreen<UI_Screen_Languages>(""); 
		}
	}

	/// <summary>
	/// Clears both MGLocalStorage and PlayerPrefs and resets the share and freebie anchors, then
	/// closes and reopens this screen.
	/// </summary>
	private void handleResetData(MGUIInteraction uii = null)
	{
		MGLocalStorage.deleteAll();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		GE_GameSettings.resetShareCoinsAnchorPoint();
		GE_GameSettings.resetFreebieAnchorPoint();
		closeScreen();
		openScreen();
	}

	protected override void handleBack(MGUIInteraction uii = null) 
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_MainMenu>(""); 
	}

	/// <summary>
	/// Passes the release to the base screen but returns false whatever the base returned.
	/// </summary>
	public override bool handleUp (int tID, Vector3 tPosition)
	{
		base.handleUp(tID, tPosition);
	    return false; 
	}

	public override void Update()
	{
		base.Update();

		// Pressing D submits a fixed code through the same path as the keyboard.
		if (Input.GetKeyDown(KeyCode.D))
		{
			EnteredUnlockCode("mrmaNgO");
		}

		if (_keyboard != null)
		{
			// While the keyboard is open, the latest text is cached; once it closes with done set,
			// the cached text is submitted. EnteredUnlockCode clears _hasEnteredCode, so the
			// keyboard, still referenced, does not resubmit every frame.
			if (_keyboard.active)
			{
				_enteredCode = _keyboard.text;
				_hasEnteredCode = true; 
			}
			else if (_keyboard.done == true && _hasEnteredCode)
			{
				EnteredUnlockCode(_enteredCode);
			}
		}
	}

	/// <summary>
	/// "resetdata" and "tutorial" trigger their actions but still fall through to TryUnlockCar. A
	/// code that unlocks a car selects it and opens car select on it, and a null result shows the
	/// failure toast.
	/// </summary>
	public void EnteredUnlockCode(string code)
	{
		if (code == "resetdata")
			handleResetData();
		
		if (code == "tutorial")
		{
			GE_Main.instance.startLevel(LEVEL_TYPE.tutorial);
		}
		
		_hasEnteredCode = false;
		
		string unlocked = GE_GameSettings.TryUnlockCar(code);
				
		if (unlocked != null)
		{
 			GE_GameSettings.selectedCar = unlocked; 
			MGMenuSystem.instance.openUIScreen<UI_Screen_CarSelect>(unlocked);
		}
		else
		{
			MGNotifications.ShowToast(GE_CopyDeck.CarCodeFail, 1); 
		}
	}


	
}
