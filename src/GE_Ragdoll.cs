/*
 * Holds a chest rigidbody and three crash force settings as inspector fields, with no behavior of
 * its own.
 */
using UnityEngine;
using MGExtensions;
public class GE_Ragdoll : MGBaseObject
{
		public Rigidbody chestRoot;
		public float crashForce_forward = 10000.0f;
		public float crashForce_up = 12000.0f;
		public float crashForce_torque = 13230.0f;
		
		public GE_Ragdoll()
		{
		}
}
