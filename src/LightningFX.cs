/*
 * A lightning effect component built around a LineRenderer and a material, with thicknesses from
 * start to end, a damp factor and an inner easing flag. A timer and next period sit beside the
 * anchors, and ComputeNextPosition returns a pair of Anchor values from a position.
 */
using UnityEngine;

public partial class LightningFX : MonoBehaviour {
	/// <summary>
	/// Radius and period each come as a min/max pair, both defaulting to 0.05 through 0.25.
	/// </summary>
	public float minRadius = 0.05f;
	public float maxRadius = 0.25f;
	public float minPeriod = 0.05f;
	public float maxPeriod = 0.25f;
	public Material lightningMaterial;
	public float startThickness = 25f;
	public float endThickness = 15f;
	public float damp = 1f;
	public bool doInnerEasing = true;

	Transform mRoot;
	Transform mCamRoot;
	Transform mInner;
	LineRenderer mLine;
	int mStartIndex;
	float mTimer;
	float mNextPeriod;
	bool mIsLiteMode;

	public void UniformlySpaceAnchorsOverLine(Vector3 start, Vector3 end) {
    }

	void Awake() {
    }

	public void Initialize() {
    }

	void Update() {
    }

	private void ComputeNextPosition(Vector3 pos, out LightningFX.Anchor p0, out LightningFX.Anchor p1) {
    }

	private void Draw() {
    }
}
