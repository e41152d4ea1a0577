using UnityEngine;

// Spins its object about the main camera's view direction.
public class CamDirSpinFX : MonoBehaviour
{
	public float revolutionsPerSecond;

	void Update()
	{
		Camera cam = Camera.main;
		if (cam) {
			transform.Rotate(cam.transform.forward, revolutionsPerSecond * 360f * Time.deltaTime, Space.World);
		}
	}
}
