using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace DataTypes
{
	// A sheet shipped as Resources/sheets/<NAME>.txt: tab-separated, the first line holds the column names.
	public abstract class Sheet
	{
		protected string[] columns = new string[0];
		protected List<string[]> rows = new List<string[]>();
		private string _name;

		protected Sheet(string name)
		{
			_name = name;
		}

		// Refills this instance in place, then calls onLoaded once (also when the file is missing).
		public void Reload(Action onLoaded)
		{
			TextAsset asset = Resources.Load("sheets/" + _name) as TextAsset;
			columns = new string[0];
			rows.Clear();
			if (asset != null) {
				foreach (string line in asset.text.Replace("\r", "").Split('\n')) {
					if (line.Length == 0) continue;
					if (columns.Length == 0) columns = line.Split('\t');
					else rows.Add(line.Split('\t'));
				}
			}
			fill();
			if (onLoaded != null) onLoaded();
		}

		protected virtual void fill() {}

		// The cell of a row under a column name ("" where the row is short or the column missing).
		protected string cell(string[] row, string column)
		{
			int i = Array.IndexOf(columns, column);
			return i >= 0 && i < row.Length ? row[i] : string.Empty;
		}

		// For sheets of named rows (name, id): gives each public field of type T its row's id, else its own name.
		protected void fillNamedRows<T>(Action<T, string> setID) where T : new()
		{
			foreach (FieldInfo f in GetType().GetFields()) {
				if (f.FieldType != typeof(T)) continue;
				if (f.GetValue(this) == null) f.SetValue(this, new T());
				string[] row = rows.Find(r => r[0] == f.Name);
				setID((T)f.GetValue(this), row != null && row.Length > 1 ? row[1] : f.Name);
			}
		}
	}

	// Settings as (key, value) rows onto the fields of a GAMEDATA row.
	public class SheetGAMEDATA : Sheet
	{
		public GAMEDATA settings = new GAMEDATA();
		public SheetGAMEDATA() : base("GAMEDATA") {}

		protected override void fill()
		{
			foreach (string[] row in rows) {
				FieldInfo f = typeof(GAMEDATA).GetField(row[0]);
				if (f != null && row.Length > 1 && !f.FieldType.IsArray)
					f.SetValue(settings, Convert.ChangeType(row[1], f.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}

	public class SheetUPDATES : Sheet
	{
		public SheetUPDATES() : base("UPDATES") {}
	}

	public class SheetQuote : Sheet
	{
		public SheetQuote() : base("QUOTE") {}
	}

	public class SheetShareText : Sheet
	{
		public SheetShareText() : base("SHARETEXT") {}

		// A random share line with the distance (display units) filled in.
		public string getText(int distance)
		{
			if (rows.Count == 0) return distance.ToString("n0");
			return string.Format(cell(rows[UnityEngine.Random.Range(0, rows.Count)], "text"), distance.ToString("n0"));
		}
	}

	public class SheetCopy : Sheet
	{
		private Dictionary<string, Copy> _rows = new Dictionary<string, Copy>();
		public Copy quality_AutoSwitchTitle;
		public Copy quality_AutoSwitchCallToAction;
		public Copy quality_GoToSettings;
		public Copy quality_Decline;

		public SheetCopy() : base("COPY") {}

		// The row with that id; a missing row shows its id.
		public Copy get(string id)
		{
			Copy c;
			return _rows.TryGetValue(id, out c) ? c : new Copy {id = id, en = id};
		}

		protected override void fill()
		{
			_rows.Clear();
			foreach (string[] r in rows) {
				_rows[r[0]] = new Copy(r[0], cell(r, "overrideToAllcaps") == "1", cell(r, "en"), cell(r, "de"), cell(r, "es"), cell(r, "zh_CN"), cell(r, "zh_TW"),
					cell(r, "ja"), cell(r, "ko"), cell(r, "fr"), cell(r, "it"), cell(r, "pt_PT"), cell(r, "ru"), cell(r, "ar"), cell(r, "car"));
			}
			quality_AutoSwitchTitle = get("quality_AutoSwitchTitle");
			quality_AutoSwitchCallToAction = get("quality_AutoSwitchCallToAction");
			quality_GoToSettings = get("quality_GoToSettings");
			quality_Decline = get("quality_Decline");
		}
	}

	public class Leaderboard : DLeaderboard {}

	// Rows (name, platform leaderboard id); the row objects stay the same across reloads.
	public class SheetLeaderboard : Sheet, IEnumerable<Leaderboard>
	{
		public Leaderboard none, best_gym, best_forest, best_city, best_ice;

		public SheetLeaderboard() : base("LEADERBOARD")
		{
			fill();
		}

		protected override void fill()
		{
			fillNamedRows<Leaderboard>((l, id) => l.id = id);
		}

		public IEnumerator<Leaderboard> GetEnumerator()
		{
			return ((IEnumerable<Leaderboard>)new[] {none, best_gym, best_forest, best_city, best_ice}).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class Achievement
	{
		public string id;

		public static implicit operator string(Achievement a)
		{
			return a == null ? null : a.id;
		}
	}

	// Rows (name, platform achievement id).
	public class SheetAchievement : Sheet
	{
		public Achievement multi_20, coin_run_100, coin_run_50, coin_run_25, coin_1, crash_1000, crash_100,
			dist_2500, dist_1000, dist_500, dist_250, dist_100, drift_5000, drift_1000,
			crash_rock, crash_snowman, crash_cow, view_credits;

		public SheetAchievement() : base("ACHIEVEMENT")
		{
			fill();
		}

		protected override void fill()
		{
			fillNamedRows<Achievement>((a, id) => a.id = id);
		}
	}
}
