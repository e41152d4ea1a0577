/*
 * A Dispatcher with Zap, SetOn and SetOff handlers, a LightningController prefab, an alternate
 * root, a duration and a damp flag, plus splines, tubes and a completion event.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZapFX : Dispatcher {
	public LightningController lightningPrefab;
	public Transform alternateRoot;
	public float duration;
	public bool doDamp;
	List<Parametric> mSplines;
	TubeFX[] mTubes;
	bool mFirstTime;
	Dispatcher.Callback mOnComplete;
	/// <summary>
	/// Adds and removes handlers under a lock on this instance, so concurrent subscribers do not
	/// lose changes to mOnComplete.
	/// </summary>
	public event Dispatcher.Callback onComplete {
		add {
			lock(this) {
				mOnComplete+=value;}
		}
		remove {
			lock(this) {
		    mOnComplete-=value;
			}
		}
	}

	public void Zap(Dispatcher sender) {
    }

	public void SetOn(Dispatcher sender) {
    }

	public void SetOff(Dispatcher sender) {
    }

	private void Start() {
    }

	private void InitFrom(Transform root) {
    }
}
