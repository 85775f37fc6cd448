/*
 * Values are kept as strings in one dictionary, read lazily from save.dat in the persistent data
 * folder by decrypting and parsing JSON. A missing, empty or null save gives an empty dictionary.
 * Every setter writes invariant-culture text and then rewrites the whole file at once. Getters
 * return the default when the key is absent or its text does not parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

// The saved game: key/value pairs in one file, encrypted with MGEncryptor's default key.
public static class MGLocalStorage
{
	private static Dictionary<string, string> _values;
	private static string _loadedPath;

	private static string filePath { get { return Path.Combine(Application.persistentDataPath, "save.dat"); } }

	// Loads on first use, and again when the data folder changes.
	private static Dictionary<string, string> values { get {
		string path = filePath;
		if (_values == null || _loadedPath != path) {
			_loadedPath = path;
			_values = null;
			if (File.Exists(path)) {
				string json = MGEncryptor.decrypt(File.ReadAllBytes(path));
				if (!string.IsNullOrEmpty(json)) {
					_values = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
				}
			}
			if (_values == null) _values = new Dictionary<string, string>();
		}
		return _values;
	}}

	// The save as it is written to the file.
	public static byte[] saveData { get { return MGEncryptor.encrypt(JsonSerializer.Serialize(values)); } }

	private static void save() {
		Directory.CreateDirectory(Path.GetDirectoryName(filePath));
		File.WriteAllBytes(filePath, saveData);
	}

	private static void set(string key, string val) {
		values[key] = val;
		save();
	}

	public static int getInt(string key, int def) {
		string s;
		int v;
		// NumberStyles.Integer takes no decimal point, so a stored "12" gives 12 and a stored
		// "1.5" gives def.
		return values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : def;
	}

	public static float getFloat(string key, float def) {
		string s;
		float v;
		return values.TryGetValue(key, out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : def;
	}

	public static string getString(string key, string def) {
		string s;
		return values.TryGetValue(key, out s) ? s : def;
	}

	public static void setInt(string key, int val) {
		set(key, val.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The "R" format writes a float that getFloat parses back to the same value.
	/// </summary>
	public static void setFloat(string key, float val) {
		set(key, val.ToString("R", CultureInfo.InvariantCulture));
	}

	public static void setString(string key, string val) {
		set(key, val);
	}

	/// <summary>
	/// Leaves a file holding an empty JSON object rather than removing it.
	/// </summary>
	public static void deleteAll() {
		values.Clear();
		save();
	}
}
