using System.Collections;
using UnityEngine;

// Frame-counted tweens run as coroutines.
public static class FastAnimCoro
{
	public static float easeInOutCirc(float t)
	{
		return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f : (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) * 0.5f;
	}

	/// <summary>
	/// Turns t about its local z from its current angle to angle (degrees) over the given frames.
	/// </summary>
	public static IEnumerator RotateTo(Transform t, float angle, float frames, System.Func<float, float> ease)
	{
		var from = t.localEulerAngles.z;
		for (float i = 1f; i <= frames; ++i)
		{
			t.localRotation = Quaternion.Euler(t.localEulerAngles.x, t.localEulerAngles.y, Mathf.LerpUnclamped(from, angle, ease(i / frames)));
			yield return null;
		}
	}
}
