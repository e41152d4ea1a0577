using UnityEngine;

// The kind of platform the game runs on, from Unity's runtime platform.
public static class Environment
{
	public enum PlatformType
	{
		ANDROID,
		IOS,
		WEB,
		OTHER
	}

	public static PlatformType platformType
	{
		get
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android: return PlatformType.ANDROID;
				case RuntimePlatform.IPhonePlayer: return PlatformType.IOS;
				case RuntimePlatform.OSXWebPlayer:
				case RuntimePlatform.WindowsWebPlayer:
				case RuntimePlatform.WebGLPlayer: return PlatformType.WEB;
				default: return PlatformType.OTHER;
			}
		}
	}
}
