/*
 * Wraps two ad SDKs behind static calls: Google Mobile Ads serves interstitials and Supersonic
 * serves rewarded videos. init stores the unit IDs, subscribes handlers to both SDKs' events,
 * starts both SDKs, then adds a component instance whose OnApplicationPause relays pause and
 * resume to Supersonic. ShowInterstitial mutes music and stores a callback; the AdMob close
 * handler restores the music and runs that callback once. Rewarded-video callbacks from Supersonic
 * are rebroadcast through three static events. _hasConnected records a Supersonic init success,
 * and CheckIfOnline restarts both SDKs while none has arrived.
 */
using UnityEngine;
using System;

public class GE_Advertising : MonoBehaviour
{
	/// <summary>
	/// Listeners subscribe to the matching static events below, which the handlers raise when
	/// Supersonic reports the rewarded video closed, opened or rewarded.
	/// </summary>
	public delegate void RewardAdFinished();
	public delegate void RewardAdOpened();
	public delegate void RewardAdRewarded();
	
	public static event RewardAdFinished  OnRewardAdFinished;
	public static event RewardAdOpened    OnRewardAdOpened;
	public static event RewardAdRewarded  OnRewardAdRewarded;
	
	/// <summary>
	/// Supersonic app key, taken from index 1 of the array passed to init.
	/// </summary>
	private static string appID = null;
	/// <summary>
	/// Set by either Supersonic init-success handler; CheckIfOnline restarts the SDKs while it is
	/// still false.
	/// </summary>
	private static bool _hasConnected = false;
	/// <summary>
	/// Callback for the interstitial now showing; each successful ShowInterstitial replaces it, and
	/// OnInterstisialsClosed runs and clears it.
	/// </summary>
	private static Action _actionOnInterstitialComplete = null;
	private static string[] _interstitialIDs;
	
	public static bool canShowRewardVideo { get {
		return Supersonic.Agent.isRewardedVideoAvailable();
	}}
	
	/// <summary>
	/// Not a pure check: when no interstitial is ready it asks AdMob to load one and reports false,
	/// so a later read may return true.
	/// </summary>
	public static bool canShowInterstitial {get {
		if(!GoogleMobileAd.IsInterstitialReady) {
			GoogleMobileAd.LoadInterstitialAd();
			return false;
		}
		return true;
	}}

	/// <summary>
	/// appIDs needs at least two entries and admobInterstitialIDs at least three, since index 1 and
	/// indexes 0 to 2 are read. Handlers are subscribed before the SDKs start, so init results
	/// raised during start can reach them.
	/// </summary>
	public static void init(string[] appIDs, string[] admobInterstitialIDs) { 
		appID = appIDs[1];
		_interstitialIDs = admobInterstitialIDs;

        RegisterEvents();

        StartAdvertisers();
        CALVAVEXWrappersCore.CreateComponentInstance<GE_Advertising>();	// gets the pause and resume notices for the ad SDK
    }
	
	/// <summary>
	/// Also reached from CheckIfOnline, so it may run more than once; it reads the IDs stored by
	/// init, which must have run first.
	/// </summary>
	public static void StartAdvertisers()
	{
		GoogleMobileAd.Init();
		GoogleMobileAd.SetInterstisialsUnitID(_interstitialIDs[0], _interstitialIDs[1],  _interstitialIDs[2]);
		GoogleMobileAd.LoadInterstitialAd();
		
		Supersonic.Agent.start();
		Supersonic.Agent.initRewardedVideo(appID, SystemInfo.deviceUniqueIdentifier);
	}
	
	/// <summary>
	/// Uses +=, so a second call would subscribe every handler twice and each event would be logged
	/// or raised twice.
	/// </summary>
	private static void RegisterEvents() {
		SupersonicEvents.onInterstitialInitSuccessEvent += ISInitSuccess;
		SupersonicEvents.onInterstitialInitFailEvent += ISInitFail;
		SupersonicEvents.onInterstitialShowSuccessEvent += ISShowSuccess;
		SupersonicEvents.onInterstitialShowFailEvent += ISShowFail;
		SupersonicEvents.onInterstitialAvailabilityEvent += ISAvailability;
		SupersonicEvents.onInterstitialAdClickedEvent += ISAdClicked;
		SupersonicEvents.onInterstitialAdClosedEvent += ISDidClose;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RDidReward;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RDidOpen;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RDidClose;
		SupersonicEvents.onRewardedVideoInitFailEvent += RDidInitFail;
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RDidInitSuccess;
		SupersonicEvents.onVideoAvailabilityChangedEvent += RAvailabilityChanged;

        GoogleMobileAd.OnInterstitialLoaded += new System.Action(OnInterstisialsLoaded);
        GoogleMobileAd.OnInterstitialOpened += new System.Action(OnInterstisialsOpen);
        GoogleMobileAd.OnInterstitialClosed += new System.Action(OnInterstisialsClosed);
		
	}
	
	/// <summary>
	/// Returns true only when an ad was shown; otherwise the callback is neither stored nor
	/// invoked, and the caller must continue on its own. Music is silenced here and brought back in
	/// OnInterstisialsClosed, and a new load is requested at once for the next show.
	/// </summary>
	public static bool ShowInterstitial(Action actionOnInterstitialComplete) {
		Debug.Log("Ads: SHOW INTERSTITIAL");

        if (canShowInterstitial)
        {
            MGSoundManager.instance.ChangeMusicVolume(0f);
			GoogleMobileAd.ShowInterstitialAd();
			GoogleMobileAd.LoadInterstitialAd();
			_actionOnInterstitialComplete = actionOnInterstitialComplete;
			return true;
		}
        else
        {
			return false;
		}
		
	}
	
	/// <summary>
	/// Calls the SDK without checking canShowRewardVideo; the logged value only records
	/// availability at call time.
	/// </summary>
	public static void ShowRewardVideo() {
		
		Debug.Log("Ads: SHOW REWARD VIDEO " + canShowRewardVideo);
        Supersonic.Agent.showRewardedVideo();

    }

    /// <summary>
    /// Unity calls this on the instance created in init, and it passes the pause state on to
    /// Supersonic.
    /// </summary>
    void OnApplicationPause (bool isPaused)
	{
		if (isPaused) {
			Supersonic.Agent.onPause ();
		} else {
			Supersonic.Agent.onResume ();
		}
	}
	
	//
	//INTERSTITIAL EVENTS
	//
	private static void ISInitSuccess() {
		Debug.Log("Ads: ISInitSuccess");
		_hasConnected = true;
	}
	private static void ISInitFail(string description) {
		Debug.Log("Ads: ISInitFail"+ description);
	}
	private static void ISInitFail(SupersonicError obj) {
		Debug.Log("Ads: ISInitFail" + obj.getCode() + " : " + obj.getDescription());
	}
	
	private static void ISShowSuccess() {
		Debug.Log("Ads: ISShowSuccess");
	}
	private static void ISShowFail(string description) {
		Debug.Log("Ads: ISShowFail " + description);
	}
	private static void ISShowFail(SupersonicError obj) {
		Debug.Log("Ads: ISShowFail " + obj.getCode() + " : " + obj.getDescription());
		
	}
	private static void ISAvailability(bool available) {
		Debug.LogWarning("INTERSTITIAL AVAILABLE: " + available);
	}
	private static void ISAdClicked() {
		Debug.Log("Ads: ISAdClicked");
	}
	
	private static void ISDidClose() {
		Debug.Log("Ads: ISDidClose");
	}
	
	//
	//REWARD EVENTS
	//
	public static void RDidInitSuccess() {
		Debug.Log("Ads: RewardVideo Init Success");
		_hasConnected = true;
	}

	public static void RDidInitFail(SupersonicError obj) {
		Debug.Log("Ads: RewardVideo Init Failure");
	}
	
	
	/// <summary>
	/// Raises OnRewardAdFinished on every close, whether or not RDidReward fired first.
	/// </summary>
	public static void RDidClose() {
		Debug.Log("Reward Ad CLOSED");
		OnRewardAdFinished();
	}

	public static void RDidOpen() {
		Debug.Log("Reward Ad OPENED");
		OnRewardAdOpened();
	}

	/// <summary>
	/// Raised separately from the close event; the placement argument is not passed on.
	/// </summary>
	public static void RDidReward(SupersonicPlacement obj) {
		Debug.Log("Reward Ad REWARDED");
		OnRewardAdRewarded();
	}
	
	private static void RAvailabilityChanged(bool isAvailable) {
		Debug.Log("RAvailabilityChanged: " + isAvailable);
	}
	
	public static void AdMobISLoaded() {
		Debug.Log("AdMob loaded");
	}
	
	public static void AdMobISFailed() {
		Debug.Log("AdMob failed load");
	}
	
	//
    //ADMOB EVENTS
    //
    public static void OnInterstisialsLoaded()
    {
		Debug.LogWarning("OnInterstisialsLoaded" );
	}
	
	public static void OnInterstisialsOpen()
    {
		Debug.LogWarning("OnInterstisialsOpen" );
	}
	
	public static void OnInterstisialsClosed()
    {
		Debug.LogWarning("OnInterstisialsClosed" );
		// Music returns only when the stored musicOn preference is above zero; a missing key
		// counts as 1.
		if(MGLocalStorage.getInt("musicOn", 1) > 0) {
			MGSoundManager.instance.ChangeMusicVolume(1.0f);
		}
		
		// Cleared after running, so a later close without a new ShowInterstitial does not repeat
		// it.
		if(_actionOnInterstitialComplete != null) {
			_actionOnInterstitialComplete();
			_actionOnInterstitialComplete = null;
		}
	}

    /// <summary>
    /// Does nothing once any Supersonic init success has been seen; otherwise both SDKs are started
    /// again.
    /// </summary>
    public static void CheckIfOnline()
    {
        if (!_hasConnected)
        {
            StartAdvertisers();        
        }
    }
}
