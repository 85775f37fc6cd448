using UnityEngine;

// Device form factor, against the 720x1280 phone the UI was laid out for.
public static class MGDeviceData
{
	public static bool isTablet { get { return false; } }
	public static float uiScale { get { return 1f; } }
	public static float differenceFromNormalFormFactor { get { return Mathf.Min(Screen.width, Screen.height) / 720f; } }
}
