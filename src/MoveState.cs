/*
 * An IAnimationState built from several clips, each with its own speed. mLow and mHigh index a
 * pair of clips, which GetNextLowAndHigh outputs. GetName returns stateName, IsPlaying reads
 * mEnabled rather than the enable count, and blend times come from blendData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveState : MonoBehaviour, IAnimationState {
	
	[Serializable]
	public class AnimationData {
		public string nameOverride;
		public AnimationClip clip;
		public float speed;
		
		[HideInInspector]
		public float normalizedSpeed;
	}
	
	public string stateName;
	public float speed;
	public float defaultBlendtime;     
	public BlendData[] blendData;

	public AnimationData[] animations;
	
	AnimationState[] mAnimationStates;
	int mAnimationCount;
	float mWeight;
	
	bool mEnabled;
	int mEnableCount;
	int mLow;
	int mHigh;
	float mNormalizedTime;
	
	Dictionary<string, BlendData> mBlendDict;

	public void Initialize(Animation animation) {

	}

	public void ClearWeight() {

	}

    [NotSignal]
    public void SetWeight(float weight) {
		
	}
	
	private void GetNextLowAndHigh(out int low, out int high) {
		low = 0;
		high = 0;
	}

	public void SetEnable(bool enable) {

	}
	
    [NotSignal]
	public void SetNormalizedTime(float time) {

	}
	
	
	public void SetLayer(int layer) {

	}

	public string GetName() {
		return stateName;
	}

	public IAnimationState UpdateState(TimeCategory timeType) {
		return this;
	}

	public float GetBlendTime(IAnimationState previousState) {
		// The first blendData entry whose from equals the previous state's name gives the
		// duration. A null previous state, or no match, gives defaultBlendtime.
		var b = previousState == null ? null : Array.Find(blendData, d => d.from == previousState.GetName());
		return b != null ? b.duration : defaultBlendtime;
	}

	public bool IsPlaying() {
		return mEnabled;
	}

	public float GetNormalizedTime() {
		return mNormalizedTime;
	}

	public IAnimationState GetNextState() {
		return null;
	}

	public float GetCurrentWeight() {
		return mWeight;
	}
}
