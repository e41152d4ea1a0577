/*
 * A temporary state that blends from one IAnimationState to another over mDuration. It reports the
 * target state's name, play state and time as its own, and its blend time is its own duration.
 */
using UnityEngine;


class TransitionState : IAnimationState {
	
	
	IAnimationState mFrom;
	IAnimationState mTo;
	
	float mCurrent, mDuration;
	float mWeight;
	
	public TransitionState (IAnimationState from, IAnimationState to) {

	}

	public void Initialize(Animation animation) {

	}
	
	public void ClearWeight() {
		
	}
	
	public void SetWeight(float weight) {
		
	}

	public void SetEnable(bool enable) {
		
	}

	public void SetNormalizedTime(float time) {
		
	}
	
	public void SetLayer(int layer) {

	}

	public string GetName() {
		return mTo.GetName();
	}

	public IAnimationState UpdateState(TimeCategory timeType) {
		// Stays current while mCurrent is below mDuration, then hands back mTo, so a zero duration
		// ends at the first update.
		return mCurrent < mDuration ? this : mTo;
	}

	public float GetBlendTime(IAnimationState previousState) {
		return mDuration;
	}

	public bool IsPlaying() {
		return mTo.IsPlaying();
	}

	public float GetNormalizedTime() {
		return mTo.GetNormalizedTime();
	}

	public IAnimationState GetNextState() {
		return mTo;
	}

	public float GetCurrentWeight() {
		return mWeight;
	}

}
