using UnityEngine;

public static class MathLib
{
	// A new random value in [-1, 1] on every read.
	public static float rsplit { get { return Random.Range(-1f, 1f); } }

	// Modulo that never goes negative.
	public static float modFloat(float v, float m) {
		float r = v % m;
		return r < 0 ? r + m : r;
	}

	// Heading from a to b on the XZ plane; radiansToXZVector3 turns it back into a vector.
	public static float getXZVec3DiffRadians(Vector3 a, Vector3 b) {
		return Mathf.Atan2(b.z - a.z, b.x - a.x);
	}

	public static Vector3 radiansToXZVector3(float rad, float length) {
		return new Vector3(Mathf.Cos(rad) * length, 0f, Mathf.Sin(rad) * length);
	}

	// current - target, wrapped to [-PI, PI].
	public static float getShortestAngleDiff(float current, float target) {
		return modFloat(current - target + Mathf.PI, Mathf.PI * 2f) - Mathf.PI;
	}

	public static float degreesToRadians(float deg) {
		return deg * Mathf.Deg2Rad;
	}
}
