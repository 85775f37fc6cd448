// Stand-in helper for the SDK stand-ins: a hidden behaviour that runs their callbacks on the next frame,
// as the real SDKs answer from the phone's own threads a moment later. Reset() is the host's: a new launch
// in the same process starts with fresh SDKs (no subscribers, nothing loaded or pending).
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginPump : MonoBehaviour
{
	public static void Reset() {
		_pump = null;
		_queue.Clear();
		Supersonic.Agent.reset();
		SupersonicEvents.reset();
		GoogleMobileAd.reset();
		GoogleAnalyticsV4.events.Clear();
		NativeDialogs.Answer(false);
	}

	private static PluginPump _pump;
	private static List<KeyValuePair<int, Action>> _queue = new List<KeyValuePair<int, Action>>();

	internal static void NextFrame(Action action) {
		if (_pump == null) {
			_queue.Clear();
			GameObject go = new GameObject("PluginPump");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			_pump = go.AddComponent<PluginPump>();
		}
		_queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
	}

	void Update() {
		List<KeyValuePair<int, Action>> due = _queue.FindAll(e => e.Key < Time.frameCount);
		_queue.RemoveAll(e => e.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> e in due) e.Value();
	}
}
