using UnityEngine;

public class BreakerHook : MonoBehaviour
{
	IBreaker[] mBreakers;

	/// <summary>
	/// mBreakers is filled in Awake, so calling this before Awake finds no array.
	/// </summary>
	public void OnBreak()
	{
		// Broadcast event to all attached mBreakers
		foreach(IBreaker breaker in mBreakers) {
			breaker.OnBreak();
		}
	}

	void Awake()
	{
		// Get at all attached mBreakers
		mBreakers = GetComponents<IBreaker>();
	}
}
