using UnityEngine;

// The running platform: its kind and step settings.
public static class Platform
{
	public enum Kind { Android, OuyaLite }
	public const Kind OuyaLite = Kind.OuyaLite;

	public static float fixedDeltaTime { get { return Time.fixedDeltaTime; } }
}
