/*
 * Holds top and bottom teeth transforms and renderers, with Dispatcher handlers GoBright and
 * StartTeeth.
 */
using UnityEngine;

public class TotemFX : MonoBehaviour {
	public Transform topTeeth;
	public Transform bottomTeeth;
	Renderer[] mRenderers;

	public void GoBright(Dispatcher sender) { 
	}


	public void StartTeeth(Dispatcher sender) { 
	}

	private void Start() {
    }
}
