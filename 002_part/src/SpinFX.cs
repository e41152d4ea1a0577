using UnityEngine;
public class SpinFX : MonoBehaviour {
	/// <summary>
	/// Rate in degrees per second. A negative value spins the other way.
	/// </summary>
	public float degreesPerSecond;
	public TimeCategory timeType;
	public bool disableInLiteMode;
	Renderer mRenderer;
	Transform mRoot;
	private void Start() {
    }

	private void Update() {
    }
}
