/*
 * Spins every coin in lockstep: the first coin updated each frame turns its model 4 degrees about
 * z and publishes that rotation for the rest to copy.
 */
using UnityEngine;

public class GE_Coin : MGBaseObject 
{
	public GameObject model;

	public static Quaternion globalRotation;
	public static long lastTick = 0L;

	void Start()
	{
		this.model.transform.Rotate(90f,0,0);
		
		globalRotation = this.model.transform.rotation;
	}

	public override void Update()
	{
		base.Update();

		if (Time.frameCount != lastTick)
		{
			lastTick = Time.frameCount;

			this.model.transform.Rotate(0f,0f,4f);
			globalRotation = this.model.transform.rotation;
		}
		else
		{
			this.model.transform.rotation = globalRotation;
		}
	}
}
