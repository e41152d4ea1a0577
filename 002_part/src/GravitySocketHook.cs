using UnityEngine;

public class GravitySocketHook : MonoBehaviour
{
	IGravitySocketPullee mPullee;

	void Awake()
	{
		// Resolved once in Awake.
		mPullee = gameObject.GetInterface<IGravitySocketPullee>();
	}
}
