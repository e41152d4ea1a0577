/*
 * Unity component holding object, steps and socket references, with boss-flourish and Main
 * coroutines that finish on their first step.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Maze02 : MonoBehaviour
{
	public GameObject crabot;
	public GameObject steps;
	public Transform socket;
	private bool didFlourish;
	public virtual IEnumerator DoBossFlourish(Dispatcher sender)
	{
		yield break;
	}
	public virtual IEnumerator Main()
	{
		yield break;
	}
}
