/*
 * Two plain data holders for animated UI items: one tracks fade, exposure and spawn-offset
 * correction state for a text field or object, and the other tracks an object's rest position,
 * intro time and whether its sound has played.
 */
using UnityEngine;

public class FadeUpItem
{
    public MGTextField tf; 
    public MGBaseObject obj; 
    public Color currentColor;
    public float fadeLevel;
    public float alphaMax = 1;
    public float fadeStep = 0.4f;
    public float exposure = -0.5f; 
    public float exposureMax = 2; 
    public Material materialInstance; 
    public float exposureTimer; 
    public bool didSetSpawnPosition; 
    public bool doneCorrecting; 
    public Vector3 spawnPosition;
    public Vector3 offsetPosition;
    public float offsetCorrectionProgress;
    public float offsetCorrectionSpeed = 0.33f;
    public bool didPlaySound;
}

public class HorizontalSlamItemItem
{
    public MGBaseObject obj; 
    public Vector3 restPosition;
    public float introTime;
    public bool didPlaySound;
}
