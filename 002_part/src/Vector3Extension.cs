using UnityEngine;

/// Vector helpers.
public static class Vector3Extension {

	/// The part of v orthogonal to the given normal.
	public static Vector3 WithOrthogonal(this Vector3 v, Vector3 normal) {
		return Vector3.ProjectOnPlane(v, normal);
	}
}
