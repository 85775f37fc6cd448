/*
 * Swings the object back and forth about one chosen local axis, as a sine of accumulated
 * MGTime.delta25 time, leaving the other two angles as they are.
 */
using UnityEngine;

public class GE_FlagWaving : MonoBehaviour 
{
	public float _speed = 0.2f;
	public float _magnitude = 22;

	private float _startingY;
	private float _time;

	public WavingAxis axis = WavingAxis.Y;
	public enum WavingAxis
	{
		X,
		Y,
		Z
	}

	void Start () 
	{
		this._startingY = this.transform.localRotation.eulerAngles.y;
	}
	
	void Update () 
	{
		_time += MGTime.delta25;

		// The offset stays within plus or minus _magnitude; with the defaults one full swing takes
		// 2π / 0.2, about 31.4 time units.
		float endY = this._startingY + (Mathf.Sin(_time*_speed) * _magnitude);

		switch (axis)
		{
		case WavingAxis.X:
			this.transform.localRotation = Quaternion.Euler(
				endY, 
				this.transform.localRotation.eulerAngles.y, 
				this.transform.localRotation.eulerAngles.z);
			break;
		case WavingAxis.Y:
			this.transform.localRotation = Quaternion.Euler(
				this.transform.localRotation.eulerAngles.x, 
				endY, 
				this.transform.localRotation.eulerAngles.z);
			break;
		case WavingAxis.Z:
			this.transform.localRotation = Quaternion.Euler(
				this.transform.localRotation.eulerAngles.x, 
				this.transform.localRotation.eulerAngles.y, 
				endY);
			break;
		}
	}
}
