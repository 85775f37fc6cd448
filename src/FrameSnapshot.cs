using UnityEngine;

// One recorded frame of the run, replayed by the engine (a class: the engine edits entries in place).
public class FrameSnapshot
{
	public Vector3 carPosition;
	public float carLean;
	public Quaternion carRotation;
	public Vector3 camPosition;
	public Vector3 camLookPoint;
	public Quaternion fWheelRotation;
}
