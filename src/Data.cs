/// <summary>
/// Holds one static instance of each of seven DataTypes sheet objects and reloads them together.
/// Callers get a single completion callback once every sheet has reported back through its own
/// Reload callback.
/// </summary>
public class Data
{
	public static DataTypes.SheetGAMEDATA GAMEDATA = new DataTypes.SheetGAMEDATA();
	public static DataTypes.SheetCopy copy = new DataTypes.SheetCopy();
	public static DataTypes.SheetUPDATES UPDATES = new DataTypes.SheetUPDATES();
	public static DataTypes.SheetLeaderboard leaderboard = new DataTypes.SheetLeaderboard();
	public static DataTypes.SheetQuote quote = new DataTypes.SheetQuote();
	public static DataTypes.SheetShareText shareText = new DataTypes.SheetShareText();
	public static DataTypes.SheetAchievement achievement = new DataTypes.SheetAchievement();

	public static void Reload(System.Action onCallLoaded)
	{
		// Captured by all seven lambdas, so each completion adds to the same count. The check
		// against 7 therefore passes for whichever sheet reports last, whatever order they finish
		// in. Adding or removing a sheet means changing every 7.
		int countLoaded = 0;

		GAMEDATA.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		copy.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		UPDATES.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		leaderboard.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		quote.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		shareText.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
		achievement.Reload(() => { 
			++countLoaded;
			if (countLoaded == 7 && onCallLoaded != null)
				onCallLoaded ();
		});
	}
}
