using UnityEngine;

// Complaints about misuse, logged with the object that complains.
public static class kick
{
	public static void vocally(GameObject who, string message, params object[] context)
	{
		Debug.LogWarning(who.name + ": " + message + (context.Length > 0 ? " " + string.Join(", ", context) : ""));
	}
}
