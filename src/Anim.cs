using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IDisposable; call Dispose to release what Initialize set up.
/// </summary>
public class Anim : MonoBehaviour, IDisposable, IAnimCommandReceiver {
	public const int kTopAnimLayerIndex = 1;
	public const int kTopClearLayerIndex = 2;
	const float kFadeRate = 4f;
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
	Coroutine mFade;
	public IAnimCommandReceiver commandReceiver;
	public Vector3 renderingTranslate;

	/// <summary>
	/// The anim's time inside the current track, after speed and loop type.
	/// </summary>
	public float currentTime {
		get {
			switch (loopType) {
				case LoopType.Loop: return length > 0f ? Mathf.Repeat(time, length) : 0f;
				case LoopType.PingPong: return Mathf.PingPong(time, length);
				default: return Mathf.Clamp(time, 0f, length);
			}
		}
	}

	public bool visible {
		get { return mRenderEnabled; }
		set { EnableRendering(value); }
	}

	public AnimLayer this[string name] {
		get { return mLayerDict[name]; }
	}

	public AnimLayer[] LayerOrderCopy {
		get { return (AnimLayer[])mLayers.Clone(); }
	}

	/// <summary>
	/// Where the marker layer of that name sits at the start of the track.
	/// </summary>
	public Vector3 GetMarker(int track, string marker) {
		AnimNode[] nodes = GetLayer(marker).tracks[track].nodes;
		return nodes.Length > 0 ? nodes[0].position : Vector3.zero;
	}

	public AnimLayer GetLayer(string name) {
		return mLayerDict[name];
	}

	/// <summary>
	/// A sprite of this anim by object name.
	/// </summary>
	public Sprite Get(string name) {
		foreach (Sprite s in GetComponentsInChildren<Sprite>(true)) {
			if (s.name == name) return s;
		}
		return null;
	}

	/// <summary>
	/// A sprite of this anim by its atlas symbol name.
	/// </summary>
	public Sprite sprite(string symbolName) {
		return mBatch.mAtlas.sprite(symbolName);
	}

	public Frame[] sprites(params string[] symbolNames) {
		return Array.ConvertAll(symbolNames, n => (Frame)sprite(n));
	}

	public SpriteBatch GetBatch(string name) {
		foreach (SpriteBatch b in GetComponentsInChildren<SpriteBatch>(true)) {
			if (b.name == name) return b;
		}
		return null;
	}

	public State GetState(string trackName) {
		return new State { anim = this, track = Array.FindIndex(mLayers[0].tracks, t => t.name == trackName) };
	}

	public struct State {
		internal Anim anim;
		internal int track;

		public void PlayA() {
			anim.PlayTrack(track, 1f, LoopType.Clamp);
		}
	}

	/// <summary>
	/// Fades the anim's layers in or out.
	/// </summary>
	public void Toggle(bool show) {
		StopFading();
		mFade = StartCoroutine(Fade(show ? 1f : 0f));
	}

	public void HideAnim() {
		Toggle(false);
	}

	public void ImmediateHideHUD() {
		StopFading();
		SetAlpha(0f);
	}

	public void StopFading() {
		if (mFade != null) StopCoroutine(mFade);
		mFade = null;
	}

	IEnumerator Fade(float to) {
		float a = mLayers.Length > 0 ? mLayers[0].alpha : to;
		while (a != to) {
			a = Mathf.MoveTowards(a, to, Time.deltaTime * kFadeRate);
			SetAlpha(a);
			yield return null;
		}
		mFade = null;
	}

	void SetAlpha(float a) {
		foreach (AnimLayer layer in mLayers) layer.alpha = a;
	}

	/// <summary>
	/// Plays the track named by the command on this anim's layers.
	/// </summary>
	public IEnumerator StartAnimation(string trackName) {
		PlayTrack(GetState(trackName).track, speed, loopType);
		yield break;
	}

	/// <summary>
	/// Sends the command as a message to this anim's object.
	/// </summary>
	public IEnumerator ReceiveCommand(string command) {
		SendMessage(command, SendMessageOptions.DontRequireReceiver);
		yield break;
	}

	/// <summary>
	/// Plays the named track on the layer at layerIndex.
	/// </summary>
	public void SwitchState(string state, int layerIndex) {
		mLayers[layerIndex].Play(state);
		CurrentState = state;
	}

	/// <summary>
	/// The track that SwitchState last played.
	/// </summary>
	public string CurrentState { get; private set; }

	/// <summary>
	/// Plays the context's track on its layer; unless restart, a track already playing goes on.
	/// </summary>
	public void Apply(AnimContext context, bool restart) {
		if (restart || CurrentState != context.state) {
			SwitchState(context.state, context.layerIndex);
		}
	}

	public void EnableRendering(bool enable) {
		mRenderEnabled = enable;
		foreach (AnimLayer layer in mLayers) layer.EnableRendering(enable);
	}

	public void SetAnimTrack(Anim anim, AnimTrack[] tracks, int index) {
	}

	public void PlayTrack(int index, float speed, LoopType loopType) {
		SetTrackIndex(index);
		this.speed = speed;
		this.loopType = loopType;
		Reset(0f);
	}

	public void SetTrackIndex(int index) {
		currentTrackIndex = index;
		length = 0f;
		foreach (AnimLayer layer in mLayers) {
			if (index < layer.tracks.Length) length = Mathf.Max(length, layer.tracks[index].length);
		}
	}

	public void Reset(float time) {
		this.time = time;
		foreach (AnimLayer layer in mLayers) {
			if (layer.mRoot != null) layer.ResetNode(time);
		}
	}

	private void Update() {
		if (mLayers == null) return;
		UpdateTime();
		UpdateLayers();
	}

	public void Dispose() {
	}

	public void Initialize(SpriteBatch batch) {
		mBatch = batch;
		if (commandReceiver == null) commandReceiver = this;
		mLayers = GetComponentsInChildren<AnimLayer>(true);
		mLayerDict = new Dictionary<string, AnimLayer>();
		foreach (AnimLayer layer in mLayers) {
			layer.mAnim = this;
			layer.Initialize();
			mLayerDict[layer.name] = layer;
		}
		mRenderEnabled = true;
		SetTrackIndex(currentTrackIndex);
	}

	internal void UpdateTime() {
		time += Time.deltaTime * speed;
	}

	internal void UpdateLayers() {
		foreach (AnimLayer layer in mLayers) {
			if (layer.mRoot != null && layer.gameObject.activeInHierarchy) layer.UpdateLayer();
		}
	}

	/// <summary>
	/// Tweens the position of the object cached under cacheID from one value to another over duration,
	/// after delay; then runs the callbacks in order.
	/// </summary>
	public CoroutineHandle RetweenPosition(Vector3 from, float duration, Vector3 to, float delay, int cacheID, Action<SequenceAnimation> onDone, Action<SequenceAnimation> then, string easing = null) {
		return Retween(false, from, duration, to, delay, cacheID, Iterators.MethodAdd(onDone, then), easing);
	}

	public CoroutineHandle RetweenScale(Vector3 from, float duration, Vector3 to, float delay, int cacheID, Action<SequenceAnimation> onDone, Action<SequenceAnimation> then, string easing = null) {
		return Retween(true, from, duration, to, delay, cacheID, Iterators.MethodAdd(onDone, then), easing);
	}

	public CoroutineHandle RetweenScale(Vector3 from, float duration, Vector3 to, float delay, int cacheID, Action<SequenceAnimation> onDone, string easing = null) {
		return Retween(true, from, duration, to, delay, cacheID, onDone, easing);
	}

	public CoroutineHandle RetweenScale(Vector3 from, float duration, Vector3 to, float delay, int cacheID, string easing = null) {
		return Retween(true, from, duration, to, delay, cacheID, null, easing);
	}

	CoroutineHandle Retween(bool scale, Vector3 from, float duration, Vector3 to, float delay, int cacheID, Action<SequenceAnimation> onDone, string easing) {
		var tween = new SequenceAnimation { target = CacheExtension.Get(cacheID), scale = scale, from = from, to = to, duration = duration, delay = delay, onDone = onDone, easing = easing };
		return UpdateMgr.inst.StartSequence(tween.target.gameObject, tween.Run());
	}
}
