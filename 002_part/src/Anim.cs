using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IDisposable; call Dispose to release what Initialize set up.
/// </summary>
public class Anim : MonoBehaviour, IDisposable {
	public LoopType loopType;
	public int currentTrackIndex;
	/// <summary>
	/// Not serialized, so length must be recomputed at runtime.
	/// </summary>
	[NonSerialized]
	public float length;
	public float speed;
	public float time;
	SpriteBatch mBatch;
	AnimLayer[] mLayers;
	/// <summary>
	/// Looks up layers by name alongside the mLayers array.
	/// </summary>
	Dictionary<string, AnimLayer> mLayerDict;
	bool mRenderEnabled;
	public void EnableRendering(bool enable) {
	}

	public void SetAnimTrack(Anim anim, AnimTrack[] tracks, int index) {
	}

	public void PlayTrack(int index, float speed, LoopType loopType) {
	}

	public void SetTrackIndex(int index) {
	}

	public void Reset(float time) {
	}

	private void Update() {
	}

	public void Dispose() {
	}

	public void Initialize(SpriteBatch batch) {
	}

	internal void UpdateTime() {
	}

	internal void UpdateLayers() {
	}
}
