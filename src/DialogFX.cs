/*
 * Needs an AudioSource on its object; holds an image, a scale factor, an active-by-default flag
 * and two animation clip names, and takes Remove, Disable and Enable signals.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DialogFX : MonoBehaviour
{
	private const string kIdle = "balloonIdle1";

	private const string kPopUp = "balloonPopUp1";

	public bool activeByDefault;

	public Texture2D image;

	public float scaleFactor;

	private Animation mAnim;

	private Transform mRoot;

	private Camera mCamera;

	private Transform mCameraRoot;

	private AudioSource mSource;

	public void Remove(Dispatcher d)
	{
	}

	public void Disable(Dispatcher d)
	{
	}

	public void Enable(Dispatcher d)
	{
	}

	private void Awake()
	{
	}

	private void LateUpdate()
	{
	}
}
