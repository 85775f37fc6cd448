using System;

// One localised text: a column per language; converts to the text for GE_GameSettings.chosenLanguage.
[Serializable]
public class DTranslation
{
	public enum eLanguage {en, de, es, zh_CN, zh_TW, ja, ko, fr, it, pt_PT, ru, ar};

	public string id;
	public bool overrideToAllcaps;
	public string en, de, es, zh_CN, zh_TW, ja, ko, fr, it, pt_PT, ru, ar, car;

	// The text in that language, English where it has none.
	public string get(eLanguage lang)
	{
		string[] texts = {en, de, es, zh_CN, zh_TW, ja, ko, fr, it, pt_PT, ru, ar};
		string t = texts[(int)lang];
		if (string.IsNullOrEmpty(t)) t = en ?? string.Empty;
		return overrideToAllcaps ? t.ToUpper() : t;
	}

	public static implicit operator string(DTranslation t)
	{
		return t == null ? null : t.get(GE_GameSettings.chosenLanguage);
	}

	public override string ToString()
	{
		return get(GE_GameSettings.chosenLanguage);
	}
}
