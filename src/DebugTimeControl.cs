/*
 * Sets the global game speed once on wake from the inspector value.
 */
using UnityEngine;
using System.Collections;
using TDCoroutine = System.Collections.IEnumerator;

public class DebugTimeControl : MonoBehaviour {

	public float timeScale = 0.5f;

	void Awake()
	{
		Time.timeScale = timeScale;
		// Scales the physics step with the time scale; 0.5 gives 0.01 seconds.
		Time.fixedDeltaTime = Time.timeScale * 0.02F;
	}
}
