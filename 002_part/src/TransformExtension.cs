using UnityEngine;

/// Transform helpers.
public static class TransformExtension {

	/// Puts every child back at its parent's origin.
	public static void ResetPositions(this Transform t) {
		foreach (Transform child in t) {
			child.localPosition = Vector3.zero;
		}
	}
}
