/*
 * Holds a rotor transform and renderers, with Dispatcher handlers GoBright and StartMill.
 */
using UnityEngine;

public class WindmillFX : MonoBehaviour {
	public Transform rotor;
	Renderer[] mRenderers;
	public void GoBright(Dispatcher sender) { 
    }

	public void StartMill(Dispatcher sender) { 
    }

	private void Start() {
    }
}
