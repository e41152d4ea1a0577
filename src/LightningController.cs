/*
 * Holds a cooldown time, a root transform, a set of LightningFX effects and a material, with damp,
 * hide and initialize calls.
 */
using UnityEngine;

public class LightningController : MonoBehaviour {
	public float coolDownTime = 1f;

	Transform mRoot;
	LightningFX[] mEffects;
	Material mMat;

	public void DampAndDestroy() {
            }

	public void Damp() {
            }

	public void Hide() {
    }

	public void Initialize() {
    }

	private void Awake() {
    }
}
