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

	/// <summary>
	/// The touch's screen point on the plane through this object facing the main camera, in local space.
	/// </summary>
	public Vector3 ConvertTouchToLocalPoint(TouchRef touch) {
		var cam = Camera.main.transform;
		float depth = Vector3.Dot(transform.position - cam.position, cam.forward);
		return transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, depth)));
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
