/*
 * A component with a maximum factor and horizontal and vertical anchors; each anchor enum runs
 * from Center through its edges, far and half positions.
 */
using UnityEngine;

public class RescaleScreenFX : MonoBehaviour {
	public float maxFactor;
	public RescaleScreenFX.XAnchor xAnchor;
	public RescaleScreenFX.YAnchor yAnchor;
	Transform mRoot;
	private void Awake() {
        }

	void Apply() {
        }

public enum XAnchor {
		Center,
		Left,
		Right,
		FarLeft,
		FarRight,
		HalfLeft,
		HalfRight
	}

	public enum YAnchor {
		Center,
		Top,
		Bottom,
		FarTop,
		FarBottom,
		HalfTop,
		HalfBottom
	}
}
