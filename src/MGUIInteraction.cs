using System;
using UnityEngine;

/// <summary>
/// A tap handler bound to one object: the phase it listens to, its hit-area scale and the values
/// handed back to the handler.
/// </summary>
public class MGUIInteraction
{
	public enum interactionPhase { down, moved, up, all }

	public MGBaseObject parentObj;
	public Action<MGUIInteraction> handler;
	public interactionPhase phase = interactionPhase.up;
	public interactionPhase currentPhase = interactionPhase.up;
	public float hitScale = 1f;
	public string stringVal = "";
	// Touch position in pixels of the phase being delivered.
	public Vector3 touchPosition;

	public MGUIInteraction(MGBaseObject obj, Action<MGUIInteraction> inHandler, interactionPhase inPhase, float inHitScale, string inStringVal)
	{
		parentObj = obj;
		handler = inHandler;
		phase = inPhase;
		hitScale = inHitScale;
		stringVal = inStringVal;
	}

	// True when the UI-space point lies in the object's box (w x h times hitScale around its position).
	public bool hitTest(Vector3 uiPoint)
	{
		Vector3 p = parentObj.transform.position;
		return Mathf.Abs(uiPoint.x - p.x) <= parentObj.worldW * hitScale * 0.5f
			&& Mathf.Abs(uiPoint.y - p.y) <= parentObj.worldH * hitScale * 0.5f;
	}

	public void fire(interactionPhase inPhase, Vector3 pixelPos)
	{
		if (phase != interactionPhase.all && phase != inPhase) return;
		currentPhase = inPhase;
		touchPosition = pixelPos;
		if (handler != null) handler(this);
	}
}
