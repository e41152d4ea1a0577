using UnityEngine;

/// Vector helpers.
public static class Vector3Extension {

	/// The part of v orthogonal to the given normal.
	public static Vector3 WithOrthogonal(this Vector3 v, Vector3 normal) {
		return Vector3.ProjectOnPlane(v, normal);
	}

	public static Vector3 WithZ(this Vector3 v, float z) {
		return new Vector3(v.x, v.y, z);
	}

	public static Vector3 ProjectOnPlane(this Vector3 v, Vector3 normal) {
		return Vector3.ProjectOnPlane(v, normal);
	}
}
