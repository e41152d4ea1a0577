using UnityEngine;

/// A one-off effect spawned from a resource path under a joint.
public static class FXActor {

	/// <summary>
	/// The effect is removed after delay plus lifetime; a lifetime of 0 leaves it to itself.
	/// </summary>
	public static GameObject Create(string path, Vector3 localPosition, Quaternion localRotation, float delay, float lifetime, Transform parent) {
		var prefab = Resources.Load(path) as GameObject;
		var go = prefab ? Object.Instantiate(prefab) : new GameObject(path);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = localRotation;
		if (lifetime > 0f) {
			Object.Destroy(go, delay + lifetime);
		}
		return go;
	}
}
