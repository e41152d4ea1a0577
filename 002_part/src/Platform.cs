using UnityEngine;

// The running platform's step settings.
public static class Platform
{
	public static float fixedDeltaTime { get { return Time.fixedDeltaTime; } }
}
