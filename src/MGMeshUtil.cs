using UnityEngine;

public static class MGMeshUtil
{
	// Tints the object (alpha included) through its renderers' own material copies.
	// A destroyed object is left alone.
	public static void setMeshColor(MGBaseObject obj, Color c, bool a = false, bool b = false) {
		if (obj == null) return;
		foreach (Renderer r in obj.GetComponentsInChildren<Renderer>(true)) {
			r.material.color = c;
		}
	}
}
