/*
 * Raises a boom gate as the active car closes in along z: the z rotation runs from zero at 50 or
 * more units away to upRotation when level.
 */
using UnityEngine;

public class GE_BoomGate : MonoBehaviour 
{
	public float upRotation = -90f;
	private float _threshold = 50f;

	void Start () 
	{

	}
	
	void Update () 
	{
		if (GE_GameEngine.instance != null && GE_GameEngine.instance.activeCar != null)
		{
			float dist = Mathf.Abs(GE_GameEngine.instance.activeCar.z - this.transform.position.z);
			float distP = Mathf.Clamp(dist/_threshold, 0f, 1f);
			this.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, upRotation * (1f - distP)));
		}
	}
}
