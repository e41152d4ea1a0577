/*
 * Wraps one AnimationClip as an IAnimationState, with blend times for each predecessor, an
 * optional follow-up state and named timed events. GetName falls back to the clip's name when
 * overwriteName is null or empty. GetNextState searches the states under the parent
 * AnimationPlayer for nextAnimation. The event names are reported as dynamic events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClipState : DynamicDispatcher, IAnimationState {
	
	[Serializable]
    public class EventData {
        public string eventName;
        public float time;
    }
	
	
	public string          overwriteName;
	public AnimationClip   clip;
	public WrapMode        wrapMode;
	public float           speed;
	public Transform       mixingTransform;
	public AnimationBlendMode blendMode;
	public float			defaultBlendTime;
	public string			nextAnimation;
	public BlendData[]		blendData;
	public float			time;
	public float			startTime;
	public EventData[]		eventData;
	
	AnimationState			mAnimationState;
	int						mEnableCount;
	Dictionary<string, BlendData> mBlendDict;
	float					mTime;
	
	bool					mUpdated;
	
	public event Action<ClipState> onStart;
	public event Action<ClipState> onEnd;

	public void Initialize(Animation animation) {

	}

    public void ClearWeight() {
		
    }

    [NotSignal]
    public void SetWeight(float weight) {
		
    }

    public void SetEnable(bool enable) {
    
    }

    [NotSignal]
    public void SetNormalizedTime(float time) {
    
    }

    public void SetLayer(int layer) {
    
    }

	public override IEnumerable<string> ListDynamicEvents() {
		// Yields each eventData name in array order, including any duplicates.
		foreach (var e in eventData) yield return e.eventName;
	}

	public string GetName() {
		return string.IsNullOrEmpty(overwriteName) ? clip.name : overwriteName;
	}

	public IAnimationState UpdateState(TimeCategory timeType) {
		return this;
	}

	public float GetBlendTime(IAnimationState previousState) {
		// The lookup is skipped when there is no previous state; otherwise the first entry whose
		// from matches wins. For example, an entry from "Walk" gives its duration, and no match
		// gives defaultBlendTime.
		var b = previousState == null ? null : Array.Find(blendData, d => d.from == previousState.GetName());
		return b != null ? b.duration : defaultBlendTime;
	}

	public bool IsPlaying() {
		return mEnableCount > 0;
	}

	public float GetNormalizedTime() {
		return mTime;
	}

	public IAnimationState GetNextState() {
		// Searches every IAnimationState under the nearest parent AnimationPlayer on each call and
		// returns the first with a matching name, or null.
		return string.IsNullOrEmpty(nextAnimation) ? null : Array.Find(GetComponentInParent<AnimationPlayer>().GetComponentsInChildren<IAnimationState>(), s => s.GetName() == nextAnimation);
	}

	public float GetCurrentWeight() {
		// Returns 0 until mAnimationState is set.
		return mAnimationState != null ? mAnimationState.weight : 0f;
	}
}
