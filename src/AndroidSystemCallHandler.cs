using UnityEngine;


#if UNITY_ANDROID
public class AndroidSystemCallHandler : MonoBehaviour
{
	public System.Action onBackButton;
	public System.Action onMenuButton;

	private static AndroidSystemCallHandler sInst;

	private void Update()
	{
	}

	public void DoAndroidVibratePressImpact()
	{
		Handheld.Vibrate();
	}
}
#endif
