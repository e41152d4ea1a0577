using UnityEngine;
public class TouchableFX : MonoBehaviour {
	/// <summary>
	/// 2π as a float, used to turn flashesPerSecond into a phase.
	/// </summary>
	const float kTwoPi = 6.2831855f;
	public float flashesPerSecond;
	public float maxIntensity;
	TouchableFX.Status mStatus;
	Material mMaterial;
	float mCurrent;
	bool mAscending;
	DialogFX mDialog;

	/// <summary>
	/// Locked is a separate state from Off and Flashing.
	/// </summary>
	public enum Status {
		Off,
		Flashing,
		Locked
	}

	public void StartFlashing(Dispatcher sender) {
    }

	public void StopFlashing(Dispatcher sender) {
    }

	public void Lock(Dispatcher sender) {
    }

	private void Awake() {
    }

	private void Update() {
    }

	private void SetTint(float u) {
    }
    }
