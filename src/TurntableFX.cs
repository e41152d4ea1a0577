/*
 * Rotation rates about x and y, an x-rotation range and easing.
 */
using UnityEngine;
public class TurntableFX : MonoBehaviour {
	public float xRotationRate;
	public float yRotationRate;
	public float minRotX;
	public float maxRotX;
	public float easing;
}
