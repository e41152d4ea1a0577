using UnityEngine;

// Small lookups.
public static class Utils
{
	/// <summary>
	/// The T components under t, inactive ones included.
	/// </summary>
	public static T[] Get<T>(Transform t) where T : Component
	{
		return t.GetComponentsInChildren<T>(true);
	}
}
