/*
 * Unity component that holds Inspector-set references to two renderers, sleep and wake textures, a
 * chassis material, a door, an animation player, a look-at transform and a power-up sound. Its
 * Start, Main and Dispatcher-driven effect coroutines each end on their first step without
 * yielding a value.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Maze : MonoBehaviour
{
	[SerializeField]
	public Renderer mountainMoverChasis;
	[SerializeField]
	public Renderer mountainMoverScreen;
	[SerializeField]
	public AnimationPlayer mountainMoverPlayer;
	[SerializeField]
	public Transform mountainMoverLookAt;
	[SerializeField]
	public Texture2D sleepScreen;
	[SerializeField]
	public Texture2D wakeScreen;
	[SerializeField]
	public Material chasisMat;
	[SerializeField]
	public Door outDoor;
	[SerializeField]
	public AudioSource moutainMoverPowerUpSound;
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, and this one completes immediately.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield break;
	}
	public virtual IEnumerator DoMountainMoverFX(Dispatcher sender)
	{
		yield break;
	}
	public virtual IEnumerator Main()
	{
		yield break;
	}
}
