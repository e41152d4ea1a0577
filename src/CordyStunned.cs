/*
 * A controller that holds the robot stunned until a timer runs out, then returns control to
 * walking. Stun enables the component and raises onStunned with the sender. FixedUpdateController
 * advances the timer and lengthens the stun whenever hitCount has been raised above zero.
 */
using UnityEngine;

public class CordyStunned : Dispatcher, ICordyController {

	public float stunDuration;
	public float stunInterval;
	public int hitCount;

	public event Callback onStunned = delegate {};

	private Cordy mCordy;
	private float mTick;
	private float mExtraDuration;

	public void Stun(Dispatcher dispatcher) {
		enabled = true;
		onStunned(dispatcher);
	}

	public MonoBehaviour AsBehaviour => this;
	/// <summary>
	/// Entry and exit are always allowed, so any controller can switch to or from the stun.
	/// </summary>
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		mCordy = cordy;
	}

	public void EnterController(ICordyController previousController) {
	}

	/// <summary>
	/// A hit while stunned resets the timer and lengthens this stun by stunInterval; later stuns
	/// start from stunDuration again.
	/// </summary>
	public void FixedUpdateController() {
		// mTick counts time since the stun began or since the last hit was absorbed.
		mTick += Time.deltaTime;

		// Example: stunDuration 1 and stunInterval 0.5; a hit at 0.8 s resets mTick, and the stun
		// then needs 1.5 s more.
		if (mTick >= stunDuration + mExtraDuration) {
			hitCount = 0;
			mTick = 0f;
			mExtraDuration = 0f;
			// Counters are reset before control goes back through SetController to the walk
			// controller.
			mCordy.SetController(mCordy.cordyWalk);
		} else if (hitCount > 0) {
			// Hits are consumed here, so several hits within one step add only one stunInterval.
			hitCount = 0;
			mTick = 0f;
			mExtraDuration += stunInterval;
		}
	}

	public void LeaveController(ICordyController nextController) {
	}
}
