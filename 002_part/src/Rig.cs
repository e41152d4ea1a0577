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

	protected virtual void Awake() {
	}
    }
