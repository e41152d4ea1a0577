using System;
using System.Collections;
using UnityEngine;

// Game-side helpers on MonoBehaviour.
public static class MonoBehaviourExtension
{
	/// <summary>
	/// Runs action once, seconds from now, on mb's coroutines.
	/// </summary>
	public static Coroutine AfterSeconds(this MonoBehaviour mb, float seconds, Action action)
	{
		return mb.StartCoroutine(DoAfterSeconds(seconds, action));
	}

	static IEnumerator DoAfterSeconds(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
