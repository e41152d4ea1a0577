/*
 * A tube with resolutions along and around, inner and outer radii and materials, and a
 * SetGlowRatio call.
 */
using UnityEngine;
public class TubeFX : MonoBehaviour {
	public int resolutionAlong;
	public int resolutionAround;
	public float outerRadius;
	public float innerRadius;
	public Material innerMaterial;
	public Material outerMaterial;
	Material mInnerInst;
	public void SetGlowRatio(float u) {
    }

	void Start() {
    }
}
