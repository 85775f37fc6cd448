/*
 * Static store of the player's progress and the game's tuning values. Each progress member reads
 * or writes MGLocalStorage under a string key on every access. Helpers store bools as 0/1 ints and
 * store longs and UTC times as invariant-culture strings, with times kept as ticks and 0 meaning
 * unset. The free car and the share coins compare a stored anchor time with GE_Timer.instance.now.
 * Missions come from a fixed ordered table: generateMission loads the entry after the saved
 * completed count into currentMission, and a matching checkMissionParams_ call that reaches its
 * target pays coins and advances the count.
 */
using System;
using System.Globalization;
using UnityEngine;

// The player's progress and the game's tuning values. Progress is kept in MGLocalStorage.
public static class GE_GameSettings
{
	/// <summary>
	/// Only a stored 1 reads as true. The default is passed as 1 or 0, so a missing key returns
	/// def.
	/// </summary>
	private static bool getBool(string key, bool def = false) { return MGLocalStorage.getInt(key, def ? 1 : 0) == 1; }
	private static void setBool(string key, bool val) { MGLocalStorage.setInt(key, val ? 1 : 0); }
	/// <summary>
	/// A missing key counts as 0. A negative amount subtracts, which is how spendCoins takes coins
	/// off.
	/// </summary>
	private static void addInt(string key, int amount) { MGLocalStorage.setInt(key, MGLocalStorage.getInt(key, 0) + amount); }
	private static long getLong(string key)
	{
		long v;
		// A missing key reads as "0", and text that does not parse also gives 0.
		return long.TryParse(MGLocalStorage.getString(key, "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
	}
	private static DateTime? getTime(string key)
	{
		long ticks = getLong(key);
		// A stored 0, or text that does not parse, comes back as null. This is how setTime(null)
		// clears an anchor.
		return ticks > 0 ? new DateTime(ticks, DateTimeKind.Utc) : (DateTime?)null;
	}
	private static void setTime(string key, DateTime? t) { MGLocalStorage.setString(key, t.HasValue ? t.Value.Ticks.ToString(CultureInfo.InvariantCulture) : "0"); }

	/// <summary>
	/// Every timed rule here uses this clock, so GE_Timer.instance must exist before they are read.
	/// </summary>
	private static DateTime now { get { return GE_Timer.instance.now; } }

	//=====================================================
	// Cars, purchases, language
	//=====================================================
	public static int carCost { get { return 500; } }
	private static readonly TimeSpan freebiePeriod = TimeSpan.FromHours(12);
	private static readonly TimeSpan sharePeriod = TimeSpan.FromDays(1);

	public static string selectedCar {
		// Falls back to firstCar, then to an empty string while neither has been set.
		get { return MGLocalStorage.getString("selectedCar", MGLocalStorage.getString("firstCar", string.Empty)); }
		set { MGLocalStorage.setString("selectedCar", value); }
	}

	// Owned cars are kept as "|id|id|".
	public static bool isCarOwned(string carDataID)
	{
		// The bars on both sides stop partial matches. With "|red|blue|" stored, "red" finds
		// "|red|", but "re" looks for "|re|" and fails. A null or empty id is never owned.
		return !string.IsNullOrEmpty(carDataID) && MGLocalStorage.getString("ownedCars", "|").Contains("|" + carDataID + "|");
	}

	public static void setCarOwned(string carDataID)
	{
		// The new id is appended after the existing closing bar, which keeps the "|id|id|" form.
		// The isCarOwned check stops duplicates.
		if (!isCarOwned(carDataID))
			MGLocalStorage.setString("ownedCars", MGLocalStorage.getString("ownedCars", "|") + carDataID + "|");
	}

	/// <summary>
	/// Counts only cars that are loaded, so an owned id with no loaded car is not counted.
	/// </summary>
	public static int numCarsOwned { get { return GE_Assets.instance.loadedCarsList.FindAll(c => c.isOwned).Count; } }

	// The first free car comes one period after the first look.
	public static TimeSpan timeTilFreebie { get {
		// The first read sets the anchor to now, so the first freebie comes one full period later.
		if (getTime("freebieAnchor") == null) resetFreebieAnchorPoint();
		TimeSpan left = getTime("freebieAnchor").Value + freebiePeriod - now;
		// Capped at the period for an anchor in the future. Example: an anchor 3h ago leaves 9h;
		// an anchor 13h ago gives -1h, which makes freebieAvailable true.
		return left > freebiePeriod ? freebiePeriod : left;
	}}

	public static bool freebieAvailable { get { return timeTilFreebie <= TimeSpan.Zero; } }

	public static void resetFreebieAnchorPoint()
	{
		setTime("freebieAnchor", now);
	}

	// A special car is unlocked by the saved flag its specialUnlockID names, e.g. "hasHitCow".
	public static bool specialCarUnlocked(string specialUnlockID)
	{
		// The id is used as the raw storage key, so it shares keys with the hasHit… flags below.
		// Setting hasHitCow to true unlocks a car whose specialUnlockID is "hasHitCow".
		return getBool(specialUnlockID);
	}

	// Owns the car whose sponsorUnlockCode is the code; its carDataID, or null.
	public static string TryUnlockCar(string code)
	{
		if (string.IsNullOrEmpty(code)) return null;
		// Only the entered code is trimmed, and the comparison ignores case. The first matching
		// car in list order wins.
		GE_PlayerCar car = GE_Assets.instance.loadedCarsList.Find(c => string.Equals(c.sponsorUnlockCode, code.Trim(), StringComparison.OrdinalIgnoreCase));
		if (car == null) return null;
		// Returns the id even when the car was already owned, because setCarOwned does nothing
		// then.
		setCarOwned(car.carDataID);
		return car.carDataID;
	}

	public static bool hasPurchasediAP(string productID)
	{
		return getBool("iap_" + productID);
	}

	public static void setItemPurchaseded(string productID)
	{
		setBool("iap_" + productID, true);
	}

	public static bool useAds { get { return !hasPurchasediAP("gopremium"); } }

	public static DTranslation.eLanguage chosenLanguage {
		get {
			DTranslation.eLanguage l;
			// Any stored text that is not an enum name falls back to English.
			return Enum.TryParse(MGLocalStorage.getString("language", "en"), out l) ? l : DTranslation.eLanguage.en;
		}
		// Stored as the enum name, for example "zh_CN".
		set { MGLocalStorage.setString("language", value.ToString()); }
	}

	/// <summary>
	/// This is the only flag here that defaults to true. The others start false.
	/// </summary>
	public static bool autoLoginGooglePlay { get { return getBool("autoLoginGooglePlay", true); } set { setBool("autoLoginGooglePlay", value); } }
	public static bool hasPlayedTutorial { get { return getBool("hasPlayedTutorial"); } set { setBool("hasPlayedTutorial", value); } }
	public static bool hasHitBoulder { get { return getBool("hasHitBoulder"); } set { setBool("hasHitBoulder", value); } }
	public static bool hasHitSnowman { get { return getBool("hasHitSnowman"); } set { setBool("hasHitSnowman", value); } }
	public static bool hasHitCowboySnowman { get { return getBool("hasHitCowboySnowman"); } set { setBool("hasHitCowboySnowman", value); } }
	public static bool hasHitPurpleCow { get { return getBool("hasHitPurpleCow"); } set { setBool("hasHitPurpleCow", value); } }
	public static bool hasHitCow { get { return getBool("hasHitCow"); } set { setBool("hasHitCow", value); } }

	//=====================================================
	// Quality: 0 high, 1 medium, 2 low
	//=====================================================
	public static int performanceLevel { get { return MGLocalStorage.getInt("performanceLevel", 0); } }
	/// <summary>
	/// Only SetPerformanceLevel sets this; AutoSwitchPerformance leaves it unchanged.
	/// </summary>
	public static bool hasManuallySetPerformance { get { return getBool("hasManuallySetPerformance"); } }
	public static bool lowPerformanceMode { get { return performanceLevel == 2; } }
	public static int runsSinceAutoSwitch { get { return MGLocalStorage.getInt("runsSinceAutoSwitch", 0); } set { MGLocalStorage.setInt("runsSinceAutoSwitch", value); } }

	public static void SetPerformanceLevel(int level)
	{
		MGLocalStorage.setInt("performanceLevel", level);
		setBool("hasManuallySetPerformance", true);
	}

	// True only when the level changed.
	public static bool AutoSwitchPerformance(int level)
	{
		// It does not check hasManuallySetPerformance, so unless the caller checks first it
		// overrides a manual choice.
		if (level == performanceLevel) return false;
		MGLocalStorage.setInt("performanceLevel", level);
		return true;
	}

	//=====================================================
	// Distance (raw = engine units, display = raw/10), records, stats
	//=====================================================
	public static int distanceRequiredForForest { get { return 1000; } }
	public static int distanceRequiredForCity { get { return 3000; } }
	public static int distanceRequiredForIce { get { return 6000; } }

	public static void addToTotalDistance(int raw)
	{
		// Kept as a string through getLong so the total can grow past the int range. Example: a
		// stored 12345 plus 678 becomes "13023".
		MGLocalStorage.setString("totalDistance", (totalDistance + raw).ToString(CultureInfo.InvariantCulture));
	}

	public static long totalDistance { get { return getLong("totalDistance"); } }
	/// <summary>
	/// Integer division truncates, so 13023 gives 1302.
	/// </summary>
	public static int totalDistanceAdjusted { get { return (int)(totalDistance / 10); } }
	/// <summary>
	/// "n0" uses the current culture's digit grouping, giving "1,302" in English cultures.
	/// </summary>
	public static string totalDistanceDisplay { get { return totalDistanceAdjusted.ToString("n0"); } }

	public static void setDistanceRecord(int raw, LEVEL_TYPE level)
	{
		// Written only when strictly higher, so equalling the record writes nothing. The record is
		// stored as a float.
		if (raw > getDistanceRecord(level))
			MGLocalStorage.setFloat("record_" + level, raw);
	}

	public static float getDistanceRecord(LEVEL_TYPE level)
	{
		// The key is built from the enum name, for example "record_gymkhana", and a missing record
		// reads 0.
		return MGLocalStorage.getFloat("record_" + level, 0f);
	}

	// Leaderboard score: the distance as the game shows it (rounded display units).
	public static long divideDistanceValue(int raw)
	{
		// Rounds where totalDistanceAdjusted truncates. 1234 gives 123.4 and then 123. Mathf.Round
		// sends halves to the even integer, so 1235 gives 124 and 1245 also gives 124.
		return (long)Mathf.Round(raw / 10f);
	}

	public static void addToTotalDeatths(int n) { addInt("totalDeaths", n); }
	public static int totalDeaths { get { return MGLocalStorage.getInt("totalDeaths", 0); } }

	public static void addCarDistance(string carDataID, int raw) { addInt("carDistance_" + carDataID, raw); }
	/// <summary>
	/// A raw per-car sum under its own key. getMostUsedCar does not read it; it reads
	/// GE_Main.carStats instead.
	/// </summary>
	public static int getDistanceAllTime(string carDataID) { return MGLocalStorage.getInt("carDistance_" + carDataID, 0); }

	// The loaded car driven furthest (GE_Main's car stats), or null.
	public static GE_PlayerCar getMostUsedCar()
	{
		GE_PlayerCar best = null;
		int bestDist = 0;
		foreach (CarStat stat in GE_Main.instance.carStats) {
			GE_PlayerCar car;
			// A strictly greater distance is required, so a tie keeps the earlier entry. Ids with
			// no loaded car are skipped, and when every distance is 0 the result is null.
			if (stat.distance > bestDist && GE_Assets.instance.loadedCars.TryGetValue(stat.carID, out car)) {
				best = car;
				bestDist = stat.distance;
			}
		}
		return best;
	}

	public static void addToDrySpell(int n) { addInt("drySpell", n); }
	public static void clearDrySpell() { MGLocalStorage.setInt("drySpell", 0); }
	public static void addToUnder30Runs(int n) { addInt("under30Runs", n); }
	public static void clearUnder30Runs() { MGLocalStorage.setInt("under30Runs", 0); }

	/// <summary>
	/// Adds to the float total only. timeDriftingAllTime is a separate int key that this method
	/// never touches.
	/// </summary>
	public static void addToTotalDriftingTime(float seconds) { MGLocalStorage.setFloat("totalDriftingTime", totalDriftingTime + seconds); }
	public static float totalDriftingTime { get { return MGLocalStorage.getFloat("totalDriftingTime", 0f); } }
	public static int timeDriftingAllTime { get { return MGLocalStorage.getInt("timeDriftingAllTime", 0); } set { MGLocalStorage.setInt("timeDriftingAllTime", value); } }

	//=====================================================
	// Missions: one at a time, in order; active from generateMission until met
	//=====================================================
	private enum MissionKind {coinCombo, coinsCollected, distance, onTrackTime, timeSpentDrifting};

	private class Mission
	{
		public MissionKind kind;
		public float target;	// combo, coins, raw distance, seconds
		public int coins;
		public Mission(MissionKind k, float t, int c) { kind = k; target = t; coins = c; }
	}

	/// <summary>
	/// 20 missions, cycling through the five kinds four times. Missions 1–5 pay 25 coins, 6–10 pay
	/// 50, 11–15 pay 75 and 16–20 pay 100.
	/// </summary>
	private static readonly Mission[] missions = {
		new Mission(MissionKind.coinsCollected, 10, 25), new Mission(MissionKind.distance, 2000, 25),
		new Mission(MissionKind.onTrackTime, 10, 25), new Mission(MissionKind.coinCombo, 5, 25),
		new Mission(MissionKind.timeSpentDrifting, 5, 25), new Mission(MissionKind.coinsCollected, 20, 50),
		new Mission(MissionKind.distance, 4000, 50), new Mission(MissionKind.onTrackTime, 20, 50),
		new Mission(MissionKind.coinCombo, 10, 50), new Mission(MissionKind.timeSpentDrifting, 10, 50),
		new Mission(MissionKind.coinsCollected, 35, 75), new Mission(MissionKind.distance, 7000, 75),
		new Mission(MissionKind.onTrackTime, 30, 75), new Mission(MissionKind.coinCombo, 15, 75),
		new Mission(MissionKind.timeSpentDrifting, 20, 75), new Mission(MissionKind.coinsCollected, 50, 100),
		new Mission(MissionKind.distance, 10000, 100), new Mission(MissionKind.onTrackTime, 45, 100),
		new Mission(MissionKind.coinCombo, 20, 100), new Mission(MissionKind.timeSpentDrifting, 30, 100),
	};

	public static int maxMissions { get { return missions.Length; } }
	/// <summary>
	/// Read only; nothing in this class writes this key.
	/// </summary>
	public static int missionsSkipped { get { return MGLocalStorage.getInt("missionsSkipped", 0); } }

	// The next mission, 1-based.
	public static int getMissionNum() { return MGLocalStorage.getInt("missionsComplete", 0) + 1; }

	// The mission of this race, or null (none generated, met, or all done).
	private static Mission currentMission;

	public static void generateMission()
	{
		// Example: with 3 missions complete, the number is 4 and the mission is missions[3], a
		// combo of 5. After all 20 are complete the number is 21 and the mission is null.
		currentMission = getMissionNum() <= maxMissions ? missions[getMissionNum() - 1] : null;
	}

	private static void checkMission(MissionKind kind, float value)
	{
		Mission m = currentMission;
		// A value equal to the target passes. The kind must match, so reports of other kinds are
		// ignored.
		if (m == null || m.kind != kind || value < m.target) return;
		// Cleared first, so later reports do nothing until generateMission runs again. At most one
		// mission completes per generation.
		currentMission = null;
		int missionNum = getMissionNum();
		// Saving the mission's number makes the next getMissionNum return the one after it.
		MGLocalStorage.setInt("missionsComplete", missionNum);
		// Needs GE_GameEngine.instance, so checks are only valid while an engine exists.
		GE_GameEngine.instance.addMissionCoins(m.coins);
		GE_Analytics.PassMission(missionNum);
	}

	public static void checkMissionParams_coinCombo(int combo) { checkMission(MissionKind.coinCombo, combo); }
	public static void checkMissionParams_coinCollected(int coins) { checkMission(MissionKind.coinsCollected, coins); }
	public static void checkMissionParams_distance(float raw) { checkMission(MissionKind.distance, raw); }
	public static void checkMissionParams_onTrackTime(float seconds) { checkMission(MissionKind.onTrackTime, seconds); }
	public static void checkMissionParams_timeSpentDrifting(float seconds) { checkMission(MissionKind.timeSpentDrifting, seconds); }

	//=====================================================
	// Coins
	//=====================================================
	public static int numCoins { get { return MGLocalStorage.getInt("numCoins", 0); } }
	public static int totalCoinsAllTime { get { return MGLocalStorage.getInt("totalCoinsAllTime", 0); } }

	// The balance before the last run's coins were added (the game over counts up from it).
	public static int coinsPreAddition;

	public static void addCoins(int amount)
	{
		addInt("numCoins", amount);
		// Both the balance and the lifetime total go up.
		addInt("totalCoinsAllTime", amount);
	}

	// False (nothing spent) when the balance is short.
	public static bool spendCoins(int amount)
	{
		// An equal balance is enough: with 500 coins, a car costing 500 leaves 0.
		if (amount > numCoins) return false;
		addInt("numCoins", -amount);
		// The next game over counts up from the balance after this spend.
		coinsPreAddition = numCoins;
		return true;
	}

	public static bool eligibleForShareCoins { get {
		DateTime? anchor = getTime("shareAnchor");
		// A player who has never shared is eligible; otherwise a full day must pass since the last
		// redeem.
		return anchor == null || now - anchor.Value >= sharePeriod;
	}}

	public static void redeemCoinsForSharing()
	{
		// Does not check eligibleForShareCoins itself, so callers must check it first.
		addCoins(100);
		setTime("shareAnchor", now);
	}

	public static void resetShareCoinsAnchorPoint()
	{
		// Clears the anchor, which makes sharing eligible again at once.
		setTime("shareAnchor", null);
	}

	//=====================================================
	// Ads and pacing
	//=====================================================
	public static float minimumMinutesToShowFirstAd = 3f;
	/// <summary>
	/// These pacing fields are plain statics and are never saved. Other code can change them at
	/// runtime, and they start again from these values on each launch.
	/// </summary>
	public static float minimumMinutesBetweenAds = 2f;
	public static float bonusAdFreeBuffer = 0f;
	public static int minimumRacesBetweenAds = 2;
	public static int maxRacesBetweenAds = 5;
	public static int minimumDistanceToShowAd = 30;
	public static int currentNumAdlessRaces;
	public static int runsBetweenDoubleCoinOffer;
	public static float timeTilMaxSpeed = 60f;
}
