using UnityEngine;

/// Transform helpers.
public static class TransformExtension {

	/// Puts every child back at its parent's origin.
	public static void ResetPositions(this Transform t) {
		foreach (Transform child in t) {
			child.localPosition = Vector3.zero;
		}
	}

	/// The first descendant named name, searched depth first, or null.
	public static Transform ExtractChildWithName(this Transform t, string name) {
		foreach (Transform child in t) {
			var found = child.name == name ? child : child.ExtractChildWithName(name);
			if (found) {
				return found;
			}
		}
		return null;
	}

	/// The descendant named after part (a PrefabProp or PFX name), or null.
	public static Transform GetChildTransform(this Transform t, System.Enum part) {
		return t.ExtractChildWithName(part.ToString());
	}

	/// The direct child named name, or null.
	public static Transform GetChildByName(this Transform t, string name) {
		foreach (Transform child in t) {
			if (child.name == name) {
				return child;
			}
		}
		return null;
	}

	/// The normal of the surface the transform lays out: its up axis.
	public static Vector3 NormalOfSurface(this Transform t) {
		return t.up;
	}
}
