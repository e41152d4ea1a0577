using System;
using System.Collections;
using UnityEngine;

// One tween of a transform's position or scale, eased by name, then its callbacks.
public class SequenceAnimation
{
	public Transform target;
	public bool scale;
	public Vector3 from, to;
	public float duration, delay;
	public string easing;
	public Action<SequenceAnimation> onDone;

	/// <summary>
	/// Seconds per frame when the clip's length is shown as the given number of frames.
	/// </summary>
	public static float GetDelayForAnimation(AnimationState state, int frames)
	{
		return state.length / frames;
	}

	public IEnumerator Run()
	{
		for (float t = -delay; t < duration; t += Time.deltaTime)
		{
			if (t >= 0f)
				Set(Vector3.LerpUnclamped(from, to, Ease(t / duration)));
			yield return null;
		}
		Set(to);
		if (onDone != null)
			onDone(this);
	}

	void Set(Vector3 v)
	{
		if (scale) target.localScale = v;
		else target.localPosition = v;
	}

	float Ease(float k)
	{
		switch ((easing ?? "").ToLowerInvariant())
		{
			case "easeoutcubic": return 1f - Mathf.Pow(1f - k, 3f);
			case "easeinoutcubic": return k < 0.5f ? 4f * k * k * k : 1f - Mathf.Pow(-2f * k + 2f, 3f) / 2f;
			case "easeoutelastic": return k >= 1f ? 1f : Mathf.Pow(2f, -10f * k) * Mathf.Sin((k * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
			default: return k;
		}
	}
}
