/*
 * Holds spring stiffness, a stiffness slop and dampening for the scalee transforms, and takes a
 * Bump signal from a Dispatcher.
 */
using UnityEngine;

public class BumperFX : MonoBehaviour
{
	public Transform[] scalees;

	public float springStiffness;

	public float springStiffnessSlop;

	public float dampening;

	private int mBumping;

	private int mReBump;

	public void Bump(Dispatcher sender)
	{
	}

	private void StartAnim()
	{
	}
}
