using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Remote settings from the game server: key=value lines in serverdata.txt, read once a launch.
public class MGServerData : MonoBehaviour
{
	// Base URL of the game server (ends with '/'), set by GE_Main from the ServerURL setting.
	public static string serverURL;

	private static MGServerData _instance;
	public static MGServerData instance { get {
		if (_instance == null) _instance = CALVAVEXWrappersCore.CreateComponentInstance<MGServerData>();
		return _instance;
	}}

	public event Action OnLoaded;
	private Dictionary<string, string> _values = new Dictionary<string, string>();

	void Start() {
		if (!string.IsNullOrEmpty(serverURL)) StartCoroutine(load());
	}

	private IEnumerator load() {
		WWW www = new WWW(serverURL + "serverdata.txt");
		yield return www;
		if (www.error != null) {
			Debug.Log("MGServerData: " + www.error);
			yield break;
		}
		foreach (string line in www.text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq > 0) _values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		if (OnLoaded != null) OnLoaded();
	}

	public float getFloat(string key, float def) {
		string s;
		float v;
		return _values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
	}

	public string getString(string key, string def) {
		string s;
		return _values.TryGetValue(key, out s) ? s : def;
	}
}
