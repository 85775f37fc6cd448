/*
 * Turns the object to face the game camera every frame, once both the engine and its camera exist.
 */
using UnityEngine;

public class GE_LookAtCamera : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
		if (GE_GameEngine.instance != null && GE_GameEngine.instance.gameCamera != null)
		{
			this.transform.LookAt(GE_GameEngine.instance.gameCamera.transform);
		}
	}
}
