using UnityEngine;
using System;

/// <summary>
/// One button per language the copy sheet has, labelled with that language's own name (its
/// "LanguageTranslated" text) in its own font. Choosing one keeps it, refreshes the fonts and
/// returns to settings.
/// </summary>
public class UI_Screen_Languages : UI_Screen_Thumbdrift_Base
{
	protected override void createScreenArrangement()
	{
		base.createScreenArrangement();

		createBackBtn();

		DataTypes.Copy names = Data.copy.get("LanguageTranslated");
		int n = 0;
		foreach (DTranslation.eLanguage lang in Enum.GetValues(typeof(DTranslation.eLanguage)))
		{
			// The raw column: a language with no name of its own is not in the sheet.
			string name = (string)typeof(DTranslation).GetField(lang.ToString()).GetValue(names);
			if (string.IsNullOrEmpty(name))
				continue;

			DTranslation.eLanguage chosen = lang;
			MGTextField.defaultFont = GE_Assets.instance.GetFont_DIN(lang);
			MGButton btn = createLabeledButtonSprite(name, "gRectangleBtn", delegate(MGUIInteraction uii) {
				chooseLanguage(chosen);
			}, string.Empty, -1);
			btn.s = 0.75f;
			btn.label.rz = 0;
			ScaleTextFitObject(btn.label, btn, 0.9f, 0.6f);

			// Two columns, filled row by row from the top.
			btn.x = (n % 2 == 0 ? leftBorder : rightBorder) / 2f;
			btn.y = topBorder - 300f - (n / 2) * (btn.h + 30f);
			n++;
		}
		MGTextField.defaultFont = GE_Assets.instance.font_robotoCondensedBI;
	}

	void chooseLanguage(DTranslation.eLanguage lang)
	{
		GE_GameSettings.chosenLanguage = lang;
		GE_Assets.instance.RefreshFonts();
		GE_Analytics.ChangeLanguage(lang.ToString());
		MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>(string.Empty);
	}

	protected override void handleBack(MGUIInteraction uii = null)
	{
		MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>(string.Empty);
	}
}
