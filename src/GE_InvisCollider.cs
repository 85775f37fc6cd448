/*
 * A physics body that follows parentCar each frame through MovePosition and MoveRotation and
 * forwards its collisions and trigger entries to that car.
 */
using UnityEngine;

public class GE_InvisCollider : MonoBehaviour 
{
	public GE_PlayerCar parentCar;

	void Start () 
	{
	
	}

	void OnCollisionEnter(Collision col)
    {
		this.parentCar.collide(col);
	}

	void OnTriggerEnter(Collider other)
	{
		this.parentCar.trigger(other);
	}
	
	void Update () 
	{
		if (this.parentCar != null)
		{
			this.GetComponent<Rigidbody>().MovePosition(this.parentCar.transform.position);
			this.GetComponent<Rigidbody>().MoveRotation(this.parentCar.transform.rotation);
		}
	}
}
