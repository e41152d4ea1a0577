using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

// A value run from 0 to 1 over a duration after a delay; it stops early once its owner is destroyed.
public class FinAnim
{
	static Runner sRunner;

	public event Action<float> onUpdate;

	/// <summary>
	/// Seconds from Start until this animation has completed once; a delay that chains another after it.
	/// </summary>
	public float singleComplete;

	public static FinAnim Start(float duration, float delay, Object owner = null)
	{
		var anim = new FinAnim { singleComplete = delay + duration };
		if (!sRunner)
		{
			sRunner = new GameObject("FinAnim").AddComponent<Runner>();
		}
		sRunner.StartCoroutine(anim.Run(duration, delay, owner, owner != null));
		return anim;
	}

	IEnumerator Run(float duration, float delay, Object owner, bool owned)
	{
		yield return new WaitForSeconds(delay);
		for (float t = 0f; !owned || owner; t += Time.deltaTime)
		{
			float u = duration > 0f ? Mathf.Min(t / duration, 1f) : 1f;
			if (onUpdate != null) onUpdate(u);
			if (u >= 1f) yield break;
			yield return null;
		}
	}

	class Runner : MonoBehaviour {}
}
