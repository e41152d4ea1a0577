using System;
using System.Collections;
using UnityEngine;

// Frame-stepped tweens for coroutines, with their easing curves over u in [0, 1].
public static class FastAnimCoro
{
	public static float easeOutCubic(float u) { u -= 1f; return u * u * u + 1f; }
	public static float easeInOutCubic(float u) { return u < 0.5f ? 4f * u * u * u : 1f + 4f * (u - 1f) * (u - 1f) * (u - 1f); }
	public static float easeInOutSine(float u) { return 0.5f - 0.5f * Mathf.Cos(Mathf.PI * u); }
	public static float easeInOutCirc(float t)
	{
		return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f : (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) * 0.5f;
	}

	/// <summary>
	/// Turns t's local z angle to degrees over the given number of frames; onStep gets u after each step.
	/// </summary>
	public static IEnumerator RotateTo(Transform t, float degrees, float frames, Func<float, float> ease, Action<float> onStep = null)
	{
		float from = t.localEulerAngles.z;
		return Tween(frames, u => {
			var e = t.localEulerAngles;
			e.z = Mathf.LerpUnclamped(from, degrees, ease(u));
			t.localEulerAngles = e;
		}, onStep);
	}

	/// <summary>
	/// Scales t uniformly to scale over the given number of frames.
	/// </summary>
	public static IEnumerator ScaleTo(Transform t, float scale, float frames, Func<float, float> ease)
	{
		Vector3 from = t.localScale;
		return Tween(frames, u => t.localScale = Vector3.LerpUnclamped(from, Vector3.one * scale, ease(u)), null);
	}

	static IEnumerator Tween(float frames, Action<float> apply, Action<float> onStep)
	{
		for (float i = 1f; ; i += 1f)
		{
			float u = Mathf.Min(i / frames, 1f);
			apply(u);
			if (onStep != null) onStep(u);
			if (u >= 1f) yield break;
			yield return null;
		}
	}
}
