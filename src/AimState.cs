/*
 * Presents a set of aim clips to the animation player as one IAnimationState. The getters carry
 * the logic: GetName returns overrideName, GetBlendTime returns blendTime whatever the previous
 * state, and IsPlaying, GetNormalizedTime and GetCurrentWeight read mEnabledCount, mTime and
 * mWeight. UpdateState keeps this state current, and GetNextState never chains to another state.
 */
using System;
using UnityEngine;

public class AimState : MonoBehaviour, IAnimationState {
   
	[Serializable]
	public class AnimationData {
		public string nameOverride;
		public AnimationClip clip;
		public float degrees;
		
		internal AnimationState state;

	}
	
	public string overrideName;
	public float blendTime;
	public float degrees;
	public float speed;
	public float startTime;
    public WrapMode wrapMode;
	
	public AnimationData[] clips;
	AnimationData mBase, mNext;
	float mWeight;
	int mEnabledCount;
	
	float mTime;
	
	void IAnimationState.Initialize(Animation animation)
	{

	}
	
	void IAnimationState.ClearWeight() {

	}
	
	void IAnimationState.SetWeight(float weight) {

	}
	
	void IAnimationState.SetEnable(bool enable) {

	}

	void IAnimationState.SetNormalizedTime(float time) {

	}
	
	void IAnimationState.SetLayer(int layer) {

	}

	string IAnimationState.GetName() {
		return overrideName;
	}

	IAnimationState IAnimationState.UpdateState(TimeCategory timeType) {
		return this;
	}

	float IAnimationState.GetBlendTime(IAnimationState previousState) {
		return blendTime;
	}

	bool IAnimationState.IsPlaying() {
		// Counts as playing while at least one enable is outstanding; a count of zero or below
		// reads as stopped.
		return mEnabledCount > 0;
	}

	float IAnimationState.GetNormalizedTime() {
		return mTime;
	}

	IAnimationState IAnimationState.GetNextState() {
		return null;
	}

	float IAnimationState.GetCurrentWeight() {
		return mWeight;
	}


	private void SetDegrees()
	{

	}
	
	private void SetBaseNext(AnimationData b, AnimationData n)
	{

	}
}
