using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI object (sprite, button, text, slider). Hiding it hides the renderers and texts of its whole
/// subtree; the GameObjects stay active.
/// </summary>
public class MGUIObject : MGBaseObject
{
	protected override void applyVisible(bool v)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = v;
		foreach (Text t in GetComponentsInChildren<Text>(true))
			t.enabled = v;
	}
}
