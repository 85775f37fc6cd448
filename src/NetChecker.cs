using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

// Verifies that the game server answers, again every 30 s of real time; also keeps the server's
// clock (its HTTP Date) as the trusted time.
public class NetChecker : MonoBehaviour
{
	public static NetChecker Instance;
	// The server's Date (UTC) from the last answer; null until one arrives.
	public static DateTime? serverTime;

	private bool _verified;

	void Awake() {
		Instance = this;
		serverTime = null;
	}

	void Start() {
		StartCoroutine(checkLoop());
	}

	public bool isNetVerified() {
		return _verified;
	}

	private IEnumerator checkLoop() {
		while (true) {
			// The URL comes with the game data; until then there is nothing to ask.
			if (string.IsNullOrEmpty(MGServerData.serverURL)) {
				yield return null;
				continue;
			}
			WWW www = new WWW(MGServerData.serverURL);
			yield return www;
			_verified = www.error == null;
			string date;
			DateTime t;
			if (_verified && www.responseHeaders.TryGetValue("DATE", out date) &&
			    DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out t)) {
				serverTime = t;
			}
			for (float waited = 0f; waited < 30f; waited += Time.unscaledDeltaTime) {
				yield return null;
			}
		}
	}
}
