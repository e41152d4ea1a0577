/*
 * Unity component holding Inspector-tunable spin, petal, star and laser-cannon timing values with
 * rotor, particle, effect and sound references. Its Main coroutine ends at once, and its zap
 * handler does nothing.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class PlanetCore : MonoBehaviour
{
	public Transform flowerRotor;
	public Transform flowerPetalsParent;
	public ParticleEmitter starParticles;
	public GameObject laserCannonFX;
	public AudioSource powerupSFX;
	public float spinDuration;
	public float maxSpinRate;
	public float petalSlowness;
	public float delayBetweenPetals;
	public int firstPetal;
	public bool reversePetalOrder;
	public float starDelay;
	private float starIncreaseRate;
	private float starIncreaseDuration;
	public float laserCannonDelay;
	private CordyInput input;
	private CordyCamera cordyCamera;
	/// <summary>
	/// Takes the sending Dispatcher and returns without reading it or changing any state.
	/// </summary>
	public virtual void OnZap(Dispatcher sender)
	{
	}
	public virtual IEnumerator Main()
	{
		yield break;
	}
}
