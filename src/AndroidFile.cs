using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

#if UNITY_ANDROID
public class AndroidFile
{
	public AndroidFile()
	{
	}
	public static void SaveGameData(string fileName, byte[] data)
	{
	}
}
#endif
