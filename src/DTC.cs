using UnityEngine;

// Names of the game's shared sound effects.
public class DTC : MonoBehaviour
{
	public static DTC instance;

	public string beepSfx;
	public string launchSfx;
	public string allowGearsSfx;

	void Awake()
	{
		instance = this;
	}
}
