using UnityEngine;


/// <summary>
/// Crossfades from one state to another over a set duration.
/// </summary>
class TransitionState : IAnimationState {
	
	
	IAnimationState mFrom;
	IAnimationState mTo;
	
	/// <summary>
	/// Elapsed and total blend time; a zero duration would need care when dividing.
	/// </summary>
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

}
