/*
 * Adds two tunable distance fields to MGBaseObject and nothing else.
 */
using UnityEngine;

public class GE_DistanceAnchorNode : MGBaseObject 
{
	public float attachmentRadius = 750;
	public float distAvailable = 5000;
}
