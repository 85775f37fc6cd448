/*
 * Declares a component whose Start and Update are empty, so it adds no behavior.
 */
using UnityEngine;
using MGExtensions;

public class UIO_Notification : MonoBehaviour
{
	
		public UIO_Notification()
		{
		}
	
		private void Start ()
		{
	
		}
	
		private void Update ()
		{
	
		}
}
