// Stands in for the AdMob plugin's interstitials. A loaded interstitial is ready; showing one tells the host,
// raises opened at once and closed on the next frame.
using System;
using UnityEngine;

public static class GoogleMobileAd
{
	public static Action OnInterstitialLoaded = delegate {};
	public static Action OnInterstitialOpened = delegate {};
	public static Action OnInterstitialClosed = delegate {};

	private static bool _ready;
	public static bool IsInterstitialReady { get { return _ready; } }

	internal static void reset() {
		OnInterstitialLoaded = OnInterstitialOpened = OnInterstitialClosed = delegate {};
		_ready = false;
	}

	public static void Init() {
	}

	public static void SetInterstisialsUnitID(string android, string ios, string wp8) {
	}

	public static void LoadInterstitialAd() {
		if (_ready) return;
		_ready = true;
		OnInterstitialLoaded();
	}

	public static void ShowInterstitialAd() {
		if (!_ready) return;
		_ready = false;
		Application.HostPrint("ad: interstitial");
		OnInterstitialOpened();
		PluginPump.NextFrame(delegate { OnInterstitialClosed(); });
	}
}
