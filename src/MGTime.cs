using UnityEngine;

// Frame-rate independent factors: deltaN is 1 per frame at N frames a second.
public static class MGTime
{
	public static float deltaTime { get { return Time.deltaTime; } }
	public static float deltaTimeUnscaled { get { return Time.unscaledDeltaTime; } }
	public static float deltaP { get { return Time.deltaTime * 60f; } }
	public static float delta10 { get { return Time.deltaTime * 10f; } }
	public static float delta20 { get { return Time.deltaTime * 20f; } }
	public static float delta25 { get { return Time.deltaTime * 25f; } }
	public static float delta50 { get { return Time.deltaTime * 50f; } }
	// Frame rate measured from the last frame's real duration.
	public static float fps { get { return Time.unscaledDeltaTime > 0f ? 1f / Time.unscaledDeltaTime : 60f; } }
}
