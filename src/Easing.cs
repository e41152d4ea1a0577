using UnityEngine;

// Easing curves over k in [0, 1].
public static class Easing
{
	public static class Exponential
	{
		/// <summary>
		/// Checking for k &gt;= 1 returns exactly 1, where the formula would give about 0.999.
		/// </summary>
		public static float Out(float k) { return k >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * k); }
	}

	public static class Circular
	{
		/// <summary>
		/// For k outside [0,2] the square root gets a negative argument and returns NaN.
		/// </summary>
		public static float Out(float k) { return Mathf.Sqrt(1f - (k - 1f) * (k - 1f)); }
	}
}
