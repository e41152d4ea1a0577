/*
 * Unity component holding a screen, an outlet, a dim colour, two rotors and a door joint. Its
 * three Dispatcher-driven coroutines, Start and Main each stop on their first step without
 * yielding.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Maze03 : MonoBehaviour
{
	public Renderer screen;
	public Outlet outlet;
	public Color dimColor;
	public Transform rotor1;
	public Transform rotor2;
	public Transform doorJoint;
	private Renderer[] outletRenderers;
	public virtual IEnumerator DoBossIGCS(Dispatcher sender)
	{
		yield break;
	}
	public virtual IEnumerator OnScreenFlipped(Dispatcher sender)
	{
		yield break;
	}
	public virtual IEnumerator TestEverything(Dispatcher sender)
	{
		yield break;
	}
	/// <summary>
	/// Unity starts this as a coroutine, which completes before any frame passes.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield break;
	}
	public virtual IEnumerator Main()
	{
		yield break;
	}
}
