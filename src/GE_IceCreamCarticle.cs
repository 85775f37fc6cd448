/*
 * Shows a projectile as a blob until its first collision, then freezes its rigidbody, hides the
 * blob and turns on child 0 as a splat facing along the impact velocity.
 */
using UnityEngine;

public class GE_IceCreamCarticle : MonoBehaviour 
{
	public Material blobMaterial;
	public Material splatMaterial;

	void Awake () 
	{
		this.GetComponent<MeshRenderer>().sharedMaterial = blobMaterial;
	}

	void OnCollisionEnter(Collision other)
    {
		// Velocity is read before the body is frozen.
		Vector3 velocity = this.GetComponent<Rigidbody>().velocity;
		this.GetComponent<Rigidbody>().isKinematic = true;
		this.GetComponent<MeshRenderer>().enabled = false;
		this.transform.GetChild(0).gameObject.SetActive(true);

		this.transform.GetChild(0).transform.LookAt(this.transform.position + velocity, Vector3.up);
		this.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial = splatMaterial;
	}
}
