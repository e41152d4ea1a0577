using UnityEngine;

// Short-lived decoration objects.
public static class NiceObject
{
	/// <summary>
	/// A sparkle object centred at center and sized to size, removed after duration seconds.
	/// </summary>
	public static GameObject Sparkle(Vector3 center, Vector2 size, float duration)
	{
		var go = new GameObject("Sparkle");
		go.transform.position = center;
		go.transform.localScale = new Vector3(size.x, size.y, 1f);
		Object.Destroy(go, duration);
		return go;
	}
}
