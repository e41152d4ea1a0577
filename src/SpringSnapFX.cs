/*
 * Springs a set of transforms with stiffness, slop and damping, with options to add snappers
 * automatically and hide them until Snap.
 */
using UnityEngine;

public class SpringSnapFX : MonoBehaviour {
	public Transform[] whipperSnappers;
	public float springStiffness;
	public float springStiffnessSlop;
	public float dampening;
	public bool autoAddSnappers;
	public bool hideSnappersUntilSnap;
	bool mDirty;
	bool mStarted;
	public void Awake() {
	}

	public void Snap(Dispatcher sender) {
	}

	private void OnDrawGizmos() {
	}
}
