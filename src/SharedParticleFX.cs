/*
 * Shares particle emitters among instances through a static map from prefab to ParticlesData,
 * which holds the emitters, what uses them, a played count and a refcount. PlayOrder offers round
 * robin, seesaw or random, and Play's duration defaults to infinity.
 */
using UnityEngine;
using System.Collections.Generic;
public class SharedParticleFX : MonoBehaviour {
	public GameObject ParticlesPrefab;
	public SharedParticleFX.PlayOrder playOrder;
	SharedParticleFX.ParticlesData mParticleData;
	/// <summary>
	/// Static, so one map serves every instance of this class; it starts null.
	/// </summary>
	private static Dictionary<GameObject, SharedParticleFX.ParticlesData> ParticleDataMap = null;

	private void Start() {
    }

	private void OnDestroy() {
    }

	public void Play(float duration = float.PositiveInfinity) {
    }

	public void Play(Vector3 position, float duration = float.PositiveInfinity) {
    }
	private class ParticlesData {
		public List<ParticleEmitter> sharedParticles;
		public List<GameObject> sharedParticlesInUseBy;
		public int sharedParticlePlayedCount;
		public int sharedParticlesRefcount;
	}

public enum PlayOrder {
		RoundRobin,
		Seesaw,
		Random
	}
}
