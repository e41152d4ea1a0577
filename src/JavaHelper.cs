using UnityEngine;

#if UNITY_ANDROID
public class JavaHelper
{
	public const float				DPI					= 72;
	public const ANDROID_VERSION	Version				= ANDROID_VERSION.UNKNOWN;
	public const string				PackagePath			= "";
	public const string				DeviceID			= "Unknown Device";
	public const int			    TotalMemory			= 0;
	public const int				CPUMHz				= 0;
	public const string				GLVersion			= "";
	public const string				GLVendor			= "";
	public const string				GLRendererName		= "";
	public const string				PhoneModel			= "";
	public const bool				DoesKeyBoardExist	= true;
	public const bool				IsSlideOpen			= false;
	public const int				ProcessCount		= 0;
	public const int				ServiceCount		= 0;

	public static bool				IsBadMultitouch		= false;


}
#endif
