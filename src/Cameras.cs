using UnityEngine;

// Reaches the game's cameras: main is the CordyCamera on Unity's main camera.
public static class Cameras
{
	public static CordyCamera main { get { var c = Camera.main; return c ? c.GetComponent<CordyCamera>() : null; } }
}
