/*
 * A component holding a parent transform, with a Start hook.
 */
using UnityEngine;
public class ReparentOnStart : MonoBehaviour {
	public Transform parent;

	private void Start() {
	}
}
