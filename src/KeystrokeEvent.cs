/*
 * Each frame, when the configured key goes down, passes itself to onKeyDown through the inherited
 * Fire.
 */
using UnityEngine;

public class KeystrokeEvent : Dispatcher {
	public KeyCode key;
	public event Callback onKeyDown;

	void Update() {
		if (Input.GetKeyDown(key)) Fire(onKeyDown, this);
	}
}
