using System.Collections.Generic;
using UnityEngine;

public class PlatformGlobals {

	public enum Platform{
		PLATFORM_ANDROID = 1,
		PLATFORM_IOS =2,
		PLATFORM_OTHER = 3
	}
	
	public static Dictionary<string,int> ClientIdMap = new Dictionary<string, int>()
	{
		 { "none", 0}, 
		 { "phone", 1}, 
		 { "tablet", 2}, 
		 { "iphone", 3}, 
		 { "ipad", 4 }, 
		 { "ipod", 5 }, 
		 { "idefault", 6 },
	};

	static int clientId = -1;

	public static string AdNetworkTag {
		get {
			return string.Empty;
		}
	}

	public static int ClientId {
		get {
			if(clientId != -1)	
				return clientId;

			string deviceType = SystemInfo.deviceType.ToString();
			string deviceModel = SystemInfo.deviceModel;
			Utilities.Log("Device Type - " + deviceType + " - DeviceModel - " + deviceModel);
			
			clientId = getClientId(deviceType);
			return clientId;
		}
	}

	static string deviceId = string.Empty;

	public const string PlatformName = "android";

	private static int getClientId(string deviceType)
	{
		int nClientId = 0;
		if (GetPlatform() == Platform.PLATFORM_ANDROID)
		{
			if(deviceType == "PHONE" || deviceType.ToLower() == "handheld")
				ClientIdMap.TryGetValue("phone", out nClientId);
			else
				ClientIdMap.TryGetValue("tablet", out nClientId);

		}
		else if (GetPlatform() == Platform.PLATFORM_IOS)
		{
			
		}
		else
		{
			ClientIdMap.TryGetValue("none", out nClientId);
		}
		return nClientId;
	}

	public static Platform GetPlatform(){
	#if UNITY_ANDROID
		return Platform.PLATFORM_ANDROID;
	#elif UNITY_IOS
		return Platform.PLATFORM_IOS;
	#else
		return Platform.PLATFORM_OTHER;
	#endif
	}

	public static string GetPlatformName(){
		switch(GetPlatform()){
		case Platform.PLATFORM_ANDROID:
			return PlatformName;
		}
		return null;
	}

	public const uint BUNDLE_VERSION_CODE = 1;


	public const string BUNDLE_VERSION = "1";
	public const uint GAME_ID = 1;
	public const string APP_STORE_URL = "market://details?id=com.example.cardgame"; // Android
	public const string PROVIDER = "PlayStore"; // Android

	public static string DeviceId {
		get {
			if(deviceId.Length > 0) 
				return deviceId;

#if UNITY_EDITOR_OSX
			deviceId = "Editor OSX";
#else
			deviceId = SystemInfo.deviceUniqueIdentifier;
#endif

			return deviceId;
			
		}
	}

}
