/*
 * Holds three Noise settings, one per axis, plus a TimeCategory and a speed, with cached renderer,
 * root and time fields.
 */
using UnityEngine;

public class AmbientFX : MonoBehaviour
{
	public Noise noiseX;

	public Noise noiseY;

	public Noise noiseZ;

	public TimeCategory timeType;

	public float speed;

	private Renderer mRenderer;

	private Transform mRoot;

	private float mTime;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
