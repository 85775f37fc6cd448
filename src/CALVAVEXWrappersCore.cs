/*
 * Keeps one hidden object that survives scene loads, holding the core component and any requested
 * component type, with each type added at most once.
 */
using UnityEngine;

public class CALVAVEXWrappersCore : MonoBehaviour
{
	[HideInInspector]
	public static CALVAVEXWrappersCore Instance;
	[HideInInspector]
	public static GameObject container;
	
	public static LogLevel LogLevel = LogLevel.All;
	
	public static T CreateComponentInstance<T>() where T : MonoBehaviour
	{
		if( container == null )
		{	
			container = new GameObject("CALVAVEXWrappersCore");
			DontDestroyOnLoad( container );
			
			container.hideFlags = HideFlags.HideAndDontSave;
			Instance = container.AddComponent<CALVAVEXWrappersCore>();
		}
		
		// Returns an existing component of type T, so repeated calls give back the same one.
		var comp = container.GetComponent<T>();
		if( comp == null )
			comp = container.AddComponent<T>();
		return comp;
	}
}
