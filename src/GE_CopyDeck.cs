// The game's UI texts: each is its Data.copy row in the chosen language (English where it has none).
public static class GE_CopyDeck
{
	/// <summary>
	/// Every property below goes through here on each read and caches nothing, so its text follows
	/// whatever Data.copy holds and whichever language is chosen at that moment, including after a
	/// language change or a data reload.
	/// </summary>
	private static string text(string id)
	{
		// Data.copy.get returns a Copy, so this return relies on an implicit conversion from Copy
		// to string. A key with no row gets a new Copy whose id and en are the key itself.
		return Data.copy.get(id);
	}

	/// <summary>
	/// In each property the name and the key string match, but only the string is looked up.
	/// Renaming a property changes nothing on screen, while editing its string points it at another
	/// row.
	/// </summary>
	public static string AllTime { get { return text("AllTime"); } }
	public static string AndroidRobotLicense { get { return text("AndroidRobotLicense"); } }
	public static string Available { get { return text("Available"); } }
	public static string Average { get { return text("Average"); } }
	public static string BatterieText { get { return text("BatterieText"); } }
	public static string CarCodeFail { get { return text("CarCodeFail"); } }
	public static string CompletePurchaseFailSubtitle { get { return text("CompletePurchaseFailSubtitle"); } }
	public static string CompletePurchaseFailTitle { get { return text("CompletePurchaseFailTitle"); } }
	public static string Credits { get { return text("Credits"); } }
	public static string DistanceRequired { get { return text("DistanceRequired"); } }
	public static string EnterCode { get { return text("EnterCode"); } }
	public static string FinishRestoreSubtitle { get { return text("FinishRestoreSubtitle"); } }
	public static string FinishRestoreTitle { get { return text("FinishRestoreTitle"); } }
	public static string FlipControls { get { return text("FlipControls"); } }
	public static string FollowUs { get { return text("FollowUs"); } }
	public static string FreeCar { get { return text("FreeCar"); } }
	public static string GraphicsQuality { get { return text("GraphicsQuality"); } }
	public static string GraphicsQualityHigh { get { return text("GraphicsQualityHigh"); } }
	public static string GraphicsQualityLow { get { return text("GraphicsQualityLow"); } }
	public static string GraphicsQualityMed { get { return text("GraphicsQualityMed"); } }
	public static string Language { get { return text("Language"); } }
	/// <summary>
	/// Read in the chosen language like every other entry, so it changes when chosenLanguage
	/// changes.
	/// </summary>
	public static string LanguageTranslated { get { return text("LanguageTranslated"); } }
	public static string Login { get { return text("Login"); } }
	public static string Logout { get { return text("Logout"); } }
	public static string MissionsComplete { get { return text("MissionsComplete"); } }
	public static string MissionsSkipped { get { return text("MissionsSkipped"); } }
	public static string Music { get { return text("Music"); } }
	public static string NewRecord { get { return text("NewRecord"); } }
	public static string NewTrackUnlocked { get { return text("NewTrackUnlocked"); } }
	public static string Off { get { return text("Off"); } }
	public static string On { get { return text("On"); } }
	public static string PurchaseApprovedSubtitle { get { return text("PurchaseApprovedSubtitle"); } }
	public static string PurchaseApprovedTitle { get { return text("PurchaseApprovedTitle"); } }
	public static string RemoveAds { get { return text("RemoveAds"); } }
	public static string RestorePurchases { get { return text("RestorePurchases"); } }
	/// <summary>
	/// The underscore is part of the key, so the row id must contain it too.
	/// </summary>
	public static string ScreenTitle_Achievements { get { return text("ScreenTitle_Achievements"); } }
	public static string ScreenTitle_Leaderboards { get { return text("ScreenTitle_Leaderboards"); } }
	public static string Share { get { return text("Share"); } }
	public static string SliderHigh { get { return text("SliderHigh"); } }
	public static string SliderLow { get { return text("SliderLow"); } }
	public static string SliderMax { get { return text("SliderMax"); } }
	public static string SliderMin { get { return text("SliderMin"); } }
	public static string SliderNormal { get { return text("SliderNormal"); } }
	public static string SoundFX { get { return text("SoundFX"); } }
	public static string StartPurchaseFailSubtitle { get { return text("StartPurchaseFailSubtitle"); } }
	public static string StartPurchaseFailTitle { get { return text("StartPurchaseFailTitle"); } }
	public static string SteerSensitivity { get { return text("SteerSensitivity"); } }
	public static string Support { get { return text("Support"); } }
	public static string Today { get { return text("Today"); } }
	public static string TotalCoins { get { return text("TotalCoins"); } }
	public static string TotalCrashes { get { return text("TotalCrashes"); } }
	public static string TotalDist { get { return text("TotalDist"); } }
	/// <summary>
	/// The four track titles are separate rows and are not derived from LEVEL_TYPE.
	/// </summary>
	public static string TrackTitleCity { get { return text("TrackTitleCity"); } }
	public static string TrackTitleForestRoad { get { return text("TrackTitleForestRoad"); } }
	public static string TrackTitleGymkhana { get { return text("TrackTitleGymkhana"); } }
	public static string TrackTitleIce { get { return text("TrackTitleIce"); } }
}
