/*
 * Sign-in goes through Social.localUser and raises OnSignedIn on success, and achievement, score
 * and cloud-save calls return early unless the local user is authenticated. RefreshAllLeaderboards
 * requests scores for each board in Data.leaderboard except none, caches them by id and raises
 * OnLeaderboardsLoaded after the last callback. The best-score and player getters read only that
 * cache, so they give 0 or an empty name until a load has filled it. _lastRefresh is set when a
 * refresh starts and is reset to negative infinity by init and by each score-report callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// Leaderboards and achievements over the platform's game services (Unity's Social API).
public static class MGGameServices
{
	public static event Action OnSignedIn;
	public static event Action OnLeaderboardsLoaded;

	/// <summary>
	/// Scores per leaderboard id, replaced by each load and emptied only by init.
	/// </summary>
	private static Dictionary<string, IScore[]> _scores = new Dictionary<string, IScore[]>();
	private static float _lastRefresh = float.NegativeInfinity;

	public static bool isReady { get { return Social.localUser.authenticated; } }

	// Seconds since the last leaderboard refresh; infinite before the first.
	public static float TimeSinceLeaderboardRefresh { get { return Time.unscaledTime - _lastRefresh; } }

	public static void init(bool autoLogin) {
		_scores.Clear();
		_lastRefresh = float.NegativeInfinity;
		if (autoLogin) signIn();
	}

	private static void signIn() {
		Social.localUser.Authenticate(delegate(bool success) {
			Debug.Log("Game services sign-in: " + success);
			if (success && OnSignedIn != null) OnSignedIn();
		});
	}

	public static void ToggleLogin() {
		if (isReady) {
			Social.SignOut();
		} else {
			signIn();
		}
	}

	public static void SetAchievement(string id, bool completed) {
		if (!isReady) return;
		Social.ReportProgress(id, completed ? 100.0 : 0.0, delegate(bool ok) {});
	}

	public static void SubmitScore(long score, string leaderboardID) {
		if (!isReady) return;
		// A new score makes the loaded boards stale, so the next look refreshes them.
		Social.ReportScore(score, leaderboardID, delegate(bool ok) { _lastRefresh = float.NegativeInfinity; });
	}

	public static void ShowLeaderboards() {
		Social.ShowLeaderboardUI();
	}

	public static void ShowLeaderboard(string id) {
		Social.ShowLeaderboardUI(id);
	}

	// Hands the save to the game services' cloud save.
	public static void SaveToCloud(byte[] data) {
		if (!isReady) return;
		Social.SaveToCloud(data);
	}

	public static void ShowAchievemnts() {
		Social.ShowAchievementsUI();
	}

	public static void RefreshAllLeaderboards() {
		_lastRefresh = Time.unscaledTime;
		List<string> ids = new List<string>();
		foreach (DataTypes.Leaderboard lb in Data.leaderboard) {
			if (lb != Data.leaderboard.none) ids.Add(lb.id);
		}
		// Each callback decrements this shared counter, and the one that reaches zero raises the
		// event: with three boards the counts go 2, 1, 0. With no boards nothing is requested and
		// the event is not raised.
		int pending = ids.Count;
		foreach (string id in ids) {
			Social.LoadScores(id, delegate(IScore[] scores) {
				_scores[id] = scores;
				if (--pending == 0 && OnLeaderboardsLoaded != null) OnLeaderboardsLoaded();
			});
		}
	}

	/// <summary>
	/// The highest value wins, and the first of equal values is kept. With today set, only scores
	/// dated on the device's local date count. Returns null when the board is not cached or nothing
	/// matches.
	/// </summary>
	private static IScore best(string id, bool today) {
		IScore top = null;
		IScore[] scores;
		if (!_scores.TryGetValue(id, out scores)) return null;
		foreach (IScore s in scores) {
			if (today && s.date.Date != DateTime.Now.Date) continue;
			if (top == null || s.value > top.value) top = s;
		}
		return top;
	}

	private static string playerName(IScore s) {
		if (s == null) return string.Empty;
		return s.userID == Social.localUser.id ? Social.localUser.userName : s.userID;
	}

	public static long GetAllTimeBest(string id) {
		IScore s = best(id, false);
		return s == null ? 0 : s.value;
	}

	public static string GetAllTimeBestPlayer(string id) {
		return playerName(best(id, false));
	}

	public static long GetDailyBest(string id) {
		IScore s = best(id, true);
		return s == null ? 0 : s.value;
	}

	public static string GetDailyBestPlayer(string id) {
		return playerName(best(id, true));
	}
}
