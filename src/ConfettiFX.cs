/*
 * A Dispatcher that holds the piece count, piece prefabs, rotation speed and scale for confetti,
 * with a Reposition step for one Transform.
 */
using UnityEngine;

public class ConfettiFX : Dispatcher
{
	public int numPieces;

	public float rotationSpeed;

	public GameObject[] piecePrefabs;

	public float scale;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Reposition(Transform t)
	{
	}
}
