using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A uGUI Text on a RectTransform. Its size (w/h) is estimated from the text length and font size.
/// </summary>
public class MGTextField : MGUIObject
{
	public enum hAlign { left, center, right }
	public enum vAlign { top, center, bottom }

	public static Font defaultFont;
	public static Color defaultColor = Color.white;

	public Text uText;
	public float wrapWidth = 0;

	public void setup(string text, hAlign h, Color color, Font font, int size, float width)
	{
		RectTransform rt = gameObject.AddComponent<RectTransform>();
		uText = gameObject.AddComponent<Text>();
		uText.font = font != null ? font : defaultFont;
		uText.fontSize = size > 0 ? size : 40;
		uText.color = color;
		uText.alignment = h == hAlign.left ? TextAnchor.MiddleLeft : (h == hAlign.right ? TextAnchor.MiddleRight : TextAnchor.MiddleCenter);
		wrapWidth = width;
		uText.text = text;
		measure();
		rt.sizeDelta = new Vector2(width > 0 ? width : baseW, baseH);
	}

	public void setString(string text)
	{
		uText.text = text;
		measure();
	}

	public void setColor(Color c)
	{
		uText.color = c;
	}

	// Rough metrics: a glyph is about half the font size wide, a line 1.2 times its height.
	public void measure()
	{
		float size = uText.fontSize;
		float width = 0;
		int lines = 0;
		foreach (string line in (uText.text ?? "").Split('\n'))
		{
			float lw = line.Length * size * 0.5f;
			int n = 1;
			if (wrapWidth > 0 && lw > wrapWidth) { n = Mathf.CeilToInt(lw / wrapWidth); lw = wrapWidth; }
			width = Mathf.Max(width, lw);
			lines += n;
		}
		baseW = width;
		baseH = size * 1.2f * lines;
	}
}
