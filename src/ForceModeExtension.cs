using UnityEngine;

/// Force-mode helpers.
public static class ForceModeExtension {

	/// The mass a force of this mode is divided by to give a velocity change.
	public static float BodyMass(this ForceMode mode, Rigidbody body) {
		return (mode == ForceMode.Force || mode == ForceMode.Impulse) ? body.mass : 1f;
	}
}
