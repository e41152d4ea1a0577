using UnityEngine;

/// One finger followed from its first contact until it lifts.
public class TouchRef {

	public int fingerId;
	public Vector2 position;

	public TouchRef(Touch touch) {
		fingerId = touch.fingerId;
		position = touch.position;
	}
}
