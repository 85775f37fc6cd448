/*
 * Spins the object about its local y axis by _speed degrees per unit of accumulated
 * MGTime.delta25, keeping its current x and z angles.
 */
using UnityEngine;

public class GE_ConstantRotation : MonoBehaviour 
{
	public float _speed = 5f;

	private float _startingY;
	private float _time;

	void Start () 
	{
		this._startingY = this.transform.localRotation.eulerAngles.y;
	}
	
	void Update () 
	{
		_time += MGTime.delta25;

		float endY = this._startingY + (_time * _speed);
		this.transform.localRotation = Quaternion.Euler(
			this.transform.localRotation.eulerAngles.x, 
			endY, 
			this.transform.localRotation.eulerAngles.z);
	}
}
