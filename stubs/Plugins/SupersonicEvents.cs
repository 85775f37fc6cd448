// Stands in for the Supersonic (ironSource) ads SDK's event hub.
using System;

public class SupersonicEvents
{
	/// <summary>
	/// Nothing in this stub raises the interstitial events or either init-fail event, unlike the
	/// SDK, which fires them from its native callbacks.
	/// </summary>
	public static event Action onInterstitialInitSuccessEvent;
	public static event Action<SupersonicError> onInterstitialInitFailEvent;
	public static event Action onInterstitialShowSuccessEvent;
	public static event Action<SupersonicError> onInterstitialShowFailEvent;
	public static event Action<bool> onInterstitialAvailabilityEvent;
	public static event Action onInterstitialAdClickedEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;

	internal static void reset() {
		onInterstitialInitSuccessEvent = onInterstitialShowSuccessEvent = onInterstitialAdClickedEvent = onInterstitialAdClosedEvent = null;
		onRewardedVideoAdOpenedEvent = onRewardedVideoAdClosedEvent = onRewardedVideoInitSuccessEvent = null;
		onInterstitialInitFailEvent = onInterstitialShowFailEvent = onRewardedVideoInitFailEvent = null;
		onInterstitialAvailabilityEvent = onVideoAvailabilityChangedEvent = null;
		onRewardedVideoAdRewardedEvent = null;
	}

	// Raised by the Supersonic agent stand-in.
	internal static void rewardedVideoInitSuccess() { if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent(); }
	internal static void videoAvailabilityChanged(bool available) { if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(available); }
	internal static void rewardedVideoOpened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
	internal static void rewardedVideoRewarded(SupersonicPlacement p) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(p); }
	internal static void rewardedVideoClosed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
}
