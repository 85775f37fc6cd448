// Stand-in for the Unity engine (part 7: uGUI Text and Shadow, text enums).
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum VerticalWrapMode { Truncate, Overflow }
	public enum HorizontalWrapMode { Wrap, Overflow }
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public void SetAllDirty() { }
		public void SetVerticesDirty() { }
		public void SetMaterialDirty() { }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14, resizeTextMinSize = 10, resizeTextMaxSize = 40;
		public FontStyle fontStyle;
		public float lineSpacing = 1;
		public bool supportRichText = true, resizeTextForBestFit, alignByGeometry;
		public TextAnchor alignment;
		public VerticalWrapMode verticalOverflow;
		public HorizontalWrapMode horizontalOverflow;
		// rough metrics: half a font size per character, one font size per line
		public float preferredWidth { get { float w = 0; foreach (var l in (text ?? "").Split('\n')) w = Mathf.Max(w, l.Length * fontSize * 0.5f); return w; } }
		public float preferredHeight => (text ?? "").Split('\n').Length * fontSize * lineSpacing;
	}
	public class Image : MaskableGraphic { public bool preserveAspect; }
	public class BaseMeshEffect : UIBehaviour { }
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
		public bool useGraphicAlpha = true;
	}
	public class Outline : Shadow { }
}
