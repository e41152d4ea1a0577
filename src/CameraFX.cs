/*
 * Holds a set of CordyCamera attributes and exposes ApplyAttribs as a Dispatcher signal handler.
 */
using UnityEngine;

public class CameraFX : MonoBehaviour
{
	public CordyCamera.Attribs attribs;

	public void ApplyAttribs(Dispatcher sender)
	{
	}

	private void OnDrawGizmos()
	{
	}
}
