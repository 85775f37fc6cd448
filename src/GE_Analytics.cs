/*
 * Turns game events into Google Analytics calls through a static facade. init stores the
 * GoogleAnalyticsV4 object, and the private Log wrappers forward to it unless disable has cleared
 * _enabled. The public methods each fix the category, action and label for one game event and pass
 * counts or seconds as the value. Some events send several LogEvent calls that share category and
 * action but use a different label for each number. PurchaseEnd also keeps a transaction counter
 * saved in PlayerPrefs. Once disabled, logging stays off for the rest of the run, since nothing
 * sets _enabled back.
 */
using UnityEngine;

public class GE_Analytics
{
	/// <summary>
	/// Must be set by init before any event is logged while analytics is enabled.
	/// </summary>
	private static GoogleAnalyticsV4 _analytics;
	/// <summary>
	/// Starts true; disable is its only writer, and the wrappers return early when it is false.
	/// </summary>
	static bool _enabled = true;
	
	#region Initialization

	/// <summary>
	/// Disable all analytics (for testing or demo mode)
	/// </summary>
	public static void disable()
	{
		_enabled = false;
	}
	
	private static void GABizEvent( string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature )
	{
		if( !_enabled )
			return;
	}

	public static void init(GoogleAnalyticsV4 analyticsObject) {
		_analytics = analyticsObject;
	}

	/// <summary>
	/// Label-only form, used where no number is sent, such as UnlockedLevel and the mission events.
	/// </summary>
	private static void LogEvent(string eventCategory, string eventAction, string label) {
		if (!_enabled) return;
		_analytics.LogEvent(eventCategory, eventAction, label);
	}
	/// <summary>
	/// Form used by most public events; the int goes out as the event value, such as a count of
	/// seconds or a coin total.
	/// </summary>
	private static void LogEvent(string eventCategory, string eventAction, string label, int value) {
		if (!_enabled) return;
		_analytics.LogEvent(eventCategory, eventAction, label, value);
	}
	
    private static void LogException(string desc, bool isFatal) {
		if (!_enabled) return;
		_analytics.LogException(desc, isFatal);
	}
	
	private static void LogItem(string itemID, string name, string sku, string category, double price, long quantity) {
		if (!_enabled) return;
		_analytics.LogItem(itemID, name, sku, category, price, quantity);
	}
	
    private static void LogScreen(string title) {
		if (!_enabled) return;
		_analytics.LogScreen(title);
	}
	
	private static void LogSocial(string socialNetwork, string socialAction, string socialTarget) {
		if (!_enabled) return;
		_analytics.LogSocial(socialNetwork, socialAction, socialTarget);
	}
	
    private static void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) {
		if (!_enabled) return;
		_analytics.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
	}
	
    /// <summary>
    /// Used only by PurchaseEnd, which passes 0 for tax and shipping.
    /// </summary>
    private static void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) {
		if (!_enabled) return;
		_analytics.LogTransaction(transID, affiliation, revenue, tax, shipping);
	}
	
#endregion

	#region CurrencyManager
	/// <summary>
	/// Currency is moving from outside the economy into it.
	/// </summary>
	/// <param name="currency">Currency name</param>
	/// <param name="amount">Amount coming into the economy</param>
	/// <param name="itemType">Category of item being acquired.</param>
	/// <param name="itemId">The specific ID of the item being acquired.</param>
	private static void GACurrencySource( string currency, int amount, string itemType, string itemId )
	{
		if( !_enabled )
			return;
	}
	
	
	/// <summary>
	/// Currency is moving out of the economy
	/// </summary>
	/// <param name="currency">Currency name</param>
	/// <param name="amount">Amount leaving the economy</param>
	/// <param name="itemType">Category of item being bought</param>
	/// <param name="itemId">The specific ID of the item being bought</param>
	private static void GACurrencySink( string currency, int amount, string itemType, string itemId )
	{
		if( !_enabled )
			return;
	}
#endregion

	private static void trackEvent(string eventName, float eventValue = -1) {
		if(!_enabled)
            return;
    }

    public static void trackError(string message) {
		
		if(!_enabled)
            return;
    }

    public static void MainStart(int loadedSeconds)
    {
        // The load time in seconds is the value, under the fixed label TimeTaken.
        LogEvent("Menu", "MainStart", "TimeTaken", loadedSeconds);
    }

	public static void MenuNav(string screeName)
	{
        LogEvent("Menu", "Navigate", screeName, 1);
	}

	public static void Linkout(string linkID)
	{
        LogEvent("Menu", "Linkout", linkID, 1);
    }

	public static void BeatTutorial(int numSeconds)
	{
		LogEvent("Tutorial", "Beat", "TimeTaken", numSeconds);
	}
	
	public static void QuitTutorial(int numSeconds)
	{
		LogEvent("Tutorial", "Quit", "TimeTaken", numSeconds);
	}

	public static void QuitLevel(string levelName, int numSeconds)
	{
		LogEvent("Level", "Quit", levelName, numSeconds);
	}

	public static void LevelStart(string levelname)
	{
        LogEvent("Level", "Start", levelname, 1);
	}

	public static void UnlockedLevel(string levelName)
	{
		LogEvent("Level", "Unlock", levelName);
	}

	public static void CrashCar(string levelname, int dist, int coins)
	{
        // Two events share the same category and action, and the label suffix tells distance from
        // coins: level Desert gives the labels Desert-dist and Desert-coins.
        LogEvent("Level", "CarCrash", levelname + "-dist", dist);
        LogEvent("Level", "CarCrash", levelname + "-coins", coins);
	}
	
	public static void SeeAdInvoluntary(int secondsSinceLastAd, int lifetimeTotalAdsSeen)
	{
		// Each number becomes its own event, told apart by its label.
		LogEvent("Ads", "WatchInvoluntary", "SecondsSinceLastAd", secondsSinceLastAd);
		LogEvent("Ads", "WatchInvoluntary", "LifetimeTotalAdsSeen", lifetimeTotalAdsSeen);
	}
	
	public static void DoubleCoins(int numCoinsFromRace, int numCoinsTotal, int carsOwned)
	{
		// Three events share UseDoubler; SkipCoinDoubler sends the same three labels under
		// SkipDoubler, so the two choices can be compared label by label.
		LogEvent("Coins", "UseDoubler", "NumCoinsFromRace", numCoinsFromRace);
		LogEvent("Coins", "UseDoubler", "NumCoinsTotal", numCoinsTotal);
		LogEvent("Coins", "UseDoubler", "NumCarsOwned", carsOwned);
	}
	
	public static void SkipCoinDoubler(int numCoinsFromRace, int numCoinsTotal, int carsOwned)
	{
		LogEvent("Coins", "SkipDoubler", "NumCoinsFromRace", numCoinsFromRace);
		LogEvent("Coins", "SkipDoubler", "NumCoinsTotal", numCoinsTotal);
		LogEvent("Coins", "SkipDoubler", "NumCarsOwned", carsOwned);
	}
	
	public static void PurchaseCarWithCoins(int numCarsOwned)
	{
		// This overload uses NumCarsOwned as the label; the string overload below puts the car
		// name there instead.
		LogEvent("Car", "PurchaseWithCoins", "NumCarsOwned", numCarsOwned);
	}

	public static void ClaimFreeCar(int numCarsOwned)
	{
		// Filed under the Coins category, whereas a car bought with coins is filed under Car.
		LogEvent("Coins", "ClaimFree", "NumCarsOwned", numCarsOwned);
	}

    #region iAP
    public static void PurchaseBegin(string iAP_name)
	{
		// The item name goes into the action, so each purchasable item gets its own action, each
		// with the label Begin.
		LogEvent("iAP", "Purchase - " + iAP_name, "Begin");
	}

	public static void PurchaseEnd(string status, string iAP_name, string iAP_type, float price, string sku)
	{
        // PlayerPrefs.GetInt returns 0 when the key is absent, so the first successful purchase
        // gets ID 1.
        int transID = PlayerPrefs.GetInt("transactionID");
        transID++;

		// Only the exact string succeeded counts as success; any other status is logged as the
		// label and no transaction is recorded.
		if(status == "succeeded") {
            LogEvent("iAP", "Purchase - " + sku, status);

            // Transaction and item share one ID string so they can be matched; revenue is the
            // price and quantity is 1.
            LogTransaction(transID.ToString(), "Thumbdrift", price, 0, 0);
            LogItem(transID.ToString(), iAP_name, sku, iAP_type, price, 1);
            // Saved only on success. If 4 is stored, this purchase uses ID 5 and saves 5. A failed
            // attempt also computes 5 but never saves it, so the next success reuses 5.
            PlayerPrefs.SetInt("transactionID", transID);

           
		} else {
            LogEvent("iAP", "Purchase - " + sku, status);
        }
	}
	
	public static void PurchaseCarWithIAP(string carName, int numCarsOwned)
	{
		// The car name is the label and the owned-car count is the value.
		LogEvent("Car", "PurchaseWithIAP", carName, numCarsOwned);
	}
	
	public static void PurchaseCarWithCoins(string carName, int numCarsOwned)
	{
		LogEvent("Car", "PurchaseWithCoins", carName, numCarsOwned);
	}
    #endregion

    public static void PassMission(int missionNum)
    {
        // The mission number is sent as label text, with no value.
        LogEvent("Mission", "Pass", missionNum.ToString());
    }

    public static void SkipMission(int missionNum)
    {
        LogEvent("Mission", "Skip", missionNum.ToString());
    }

    public static void AcquireCoins(int amount, string itemID)
    {
        LogEvent("Coins", "Acquire", itemID, amount);
    }

    public static void SpendCoins(int amount, string itemID)
    {
        LogEvent("Coins", "Spend", itemID, amount);
    }

	public static void ShareImage(string carID, int distance){
		LogEvent("Share", "Image", carID, distance);
	}

	public static void ShareVideo() {
		// Sent with an empty label and value 1.
		LogEvent("Share", "Video", string.Empty, 1);
	}
	
	public static void ChangeLanguage(string lang) {
		LogEvent("Language", "Switch", lang, 1);
	}

	public static void RestorePurchasesCallback(string p)
	{
		LogEvent("RestorePurchases", "Callback", p, 1);
	}

    public static void RestorePurchasesBegin()
    {
        LogEvent("RestorePurchases", "Begin", "Begin", 1);
    }

    public static void CloudRestore(string status)
    {
        LogEvent("Load From Cloud", "Started", status);
    }

    public static void LogError(string inError)
    {
        // The error text becomes the action, so each distinct message forms its own action.
        LogEvent("ERROR", inError, string.Empty);
    }

    public static void Screen(string screenName)
	{
		// Public entry for screen views; it goes through the same _enabled check as events.
		LogScreen(screenName);
	}
}
