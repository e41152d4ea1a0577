using System;
using UnityEngine;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(AnimationPlayer))]
public class Rig : MonoBehaviour {
	[HideInInspector]
	public float twist;
	Transform mRoot;
	Transform mRotor;
	Animation mAnim;
	AnimationPlayer mPlayer;
	/// <summary>
	/// Counter of pauses for easing, so pauses can nest.
	/// </summary>
	int mEasePauseCount;
	Action<Rig> mOnEasedRotor;
	// The split state put last, until its tail plays.
	IAnimationState mSplit;

	/// <summary>
	/// Subscribing and unsubscribing lock on this instance, so handlers can be added and removed
	/// from different threads.
	/// </summary>
	public event Action<Rig> onEasedRotor {
		add {
		    lock (this) {
			mOnEasedRotor+=value;}
		}
		remove {
			lock(this) {
				mOnEasedRotor-=value;
			}
		}
	}

	public void EaseTwist() {
    }
    public void EnableRotor(bool flag) {
            }

	public void Snap() {
            }

	public void SetRotorTarget(Vector3 position, Quaternion rotation) {
        }

	public void ResetRotorTarget() {
        }

	public void SaveRotor() {
    }

	public void RestoreRotor() {
    }

	public void Unparent(Transform toNode) {
    }
	public void Reparent() {
    }

	public void EaseRotor() {
        }

	/// <summary>
	/// Plays the state on the rig's Animation now, on the state's layer; one already playing runs on.
	/// </summary>
	public void PutSync(IAnimationState state) {
		var anim = GetComponent<Animation>();
		state.Initialize(anim);
		PutSync(anim[state.GetName()]);
		if (state.GetNextState() != null) {
			mSplit = state;
		}
	}

	/// <summary>
	/// A split state goes on with its tail once its head has ended.
	/// </summary>
	void Update() {
		var next = mSplit != null ? mSplit.UpdateState(TimeCategory.Game) : null;
		if (next != mSplit) {
			mSplit = null;
			PutSync(next);
		}
	}

	public void PutSync(AnimationState state) {
		if (state != null && !state.enabled) {
			GetComponent<Animation>().Play(state.name);
		}
	}

	/// <summary>
	/// The rig's clip state of this rig's motion, running at the speed of the base clip playing now.
	/// </summary>
	public AnimationState SyncSpeedWithSpit(Play.Motion motion) {
		if (motion.rig != name) {
			return null;
		}
		var anim = GetComponent<Animation>();
		motion.Initialize(anim);
		var state = motion.clipState;
		foreach (AnimationState playing in anim) {
			if (state != null && playing.enabled && playing.layer == state.layer) {
				state.speed = playing.speed;
			}
		}
		return state;
	}

	protected virtual void Awake() {
	}
    }
