/*
 * Lazily builds one shared instance whose constructor asks the Android bridge class for its
 * singleton, and setSdkKey passes the key on to that object.
 */
using UnityEngine;

public class AppLovinConfig
{
	static AppLovinConfig mInstance;
	
	static readonly string AndroidBridge = "com.supersonic.unity.androidbridge.AndroidBridge";
	
	public static AppLovinConfig Instance {
		get {
			if (mInstance == null) {
				mInstance = new AppLovinConfig();
			}
			
			return mInstance;
		}
	}
	
	private static AndroidJavaObject _androidBridge;
	
	public AppLovinConfig() {
		using (var pluginClass = new AndroidJavaClass (AndroidBridge)) {
			_androidBridge = pluginClass.CallStatic<AndroidJavaObject> ("getInstance");
		}
	}
	
	/// <summary>
	/// Relies on the constructor having fetched the bridge, normally by reading Instance first.
	/// </summary>
	public void setSdkKey(string key) {
		_androidBridge.Call ("setAppLovinSDKKey", key);
	}
}
