/*
 * Glides an object by a per-frame velocity that shrinks by a fixed factor each frame.
 */
using UnityEngine;
using MGExtensions;

public class GE_VelcityFalloff : MonoBehaviour
{
		public Vector3 velocity = Vector3.zero;
		public float falloff = 0.95f;
		
		public GE_VelcityFalloff()
		{
		}
	
		private void Update ()
		{
				gameObject.transform.position += velocity;
				// Works per frame, not per second: with 0.95 the speed is about 0.6 of its start
				// after 10 frames, and total travel approaches 20 times the initial velocity.
				velocity *= falloff;
		}
}
