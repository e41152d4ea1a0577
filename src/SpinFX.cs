using UnityEngine;
public class SpinFX : MonoBehaviour {
	/// <summary>
	/// Rate in degrees per second. A negative value spins the other way.
	/// </summary>
	public float degreesPerSecond;
	public float revolutionsPerSecond {
		get { return degreesPerSecond / 360f; }
		set { degreesPerSecond = value * 360f; }
	}
	/// <summary>
	/// Extra angle in degrees, turned by hand on top of the spin.
	/// </summary>
	public float rotation;
	public TimeCategory timeType;
	public bool disableInLiteMode;
	Renderer mRenderer;
	Transform mRoot;
	private void Start() {
    }

	private void Update() {
    }
}
