// Stands in for the Supersonic (ironSource) ads SDK's agent: rewarded videos.
// After initRewardedVideo a video is always loaded; showing one tells the host, raises opened at once,
// then rewarded and closed on the next frame.
using UnityEngine;

public class Supersonic
{
	private static Supersonic _agent = new Supersonic();
	public static Supersonic Agent { get { return _agent; } }

	private bool _videoLoaded;

	internal void reset() {
		_videoLoaded = false;
	}

	public void start() {
	}

	public void initRewardedVideo(string appKey, string userId) {
		_videoLoaded = true;
		SupersonicEvents.rewardedVideoInitSuccess();
		SupersonicEvents.videoAvailabilityChanged(true);
	}

	public bool isRewardedVideoAvailable() {
		return _videoLoaded;
	}

	public void showRewardedVideo() {
		if (!_videoLoaded) return;
		Application.HostPrint("ad: rewarded video");
		SupersonicEvents.rewardedVideoOpened();
		PluginPump.NextFrame(delegate {
			SupersonicEvents.rewardedVideoRewarded(new SupersonicPlacement());
			SupersonicEvents.rewardedVideoClosed();
		});
	}

	public void onPause() {
	}

	public void onResume() {
	}
}
