// Stand-in for the Unity engine (part 7: uGUI Text and Shadow, text enums).
namespace UnityEngine
{
	/// <summary>
	/// Only the middle row of Unity's nine anchors, keeping Unity's values 3 to 5.
	/// </summary>
	public enum TextAnchor { MiddleLeft = 3, MiddleCenter, MiddleRight }
	public enum VerticalWrapMode { Truncate }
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
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14, resizeTextMinSize = 10;
		public TextAnchor alignment;
		public VerticalWrapMode verticalOverflow;
	}
	public class BaseMeshEffect : UIBehaviour { }
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);
	}
}
