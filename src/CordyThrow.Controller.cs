using UnityEngine;
using System.Collections;

/// The controller side of CordyThrow: the cord's flight to an outlet and the throw of a held pickup.
public partial class CordyThrow : ICordyController {

	private float mCordLength;

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		mCordy = cordy;
	}

	public void EnterController(ICordyController previousController) {
		mCordLength = 0f;
	}

	public void FixedUpdateController() {
	}

	public void LeaveController(ICordyController nextController) {
		mIsRetracting = false;
		mIsSwinging = false;
		mIsPulling = false;
	}

	/// <summary>
	/// One physics step of the cord's flight; once it reaches the outlet the outlet is plugged and
	/// the robot swings to it, pulls it or charges from it, by the outlet's move type.
	/// </summary>
	private IEnumerator PullCoroutine() {
		mCordLength += plugSpeed * Time.deltaTime;
		if (mCordLength < Vector3.Distance(mCordy.transform.position, mTarget.transform.position)) {
			yield break;
		}
		mTarget.DoPlug();
		onPlugConnect();
		if (mTarget.moveType == Outlet.MoveType.PullCordyToThis) {
			mIsSwinging = true;
			onBeginSwing();
			var swing = GetComponent<CordySwing>();
			swing.SwingTo(mTarget);
			mCordy.SetController(swing);
		} else if (mTarget.moveType == Outlet.MoveType.PullThisToCordy) {
			onOutletPulled(mTarget);
			Leave();
		} else {
			mIsDischarging = true;
			onBeginCharge();
			yield return new WaitForSeconds(chargeDelay);
			mIsDischarging = false;
			mTarget.DoCharge();
			Leave();
		}
	}

	/// <summary>
	/// Lifts the held pickup for a frame, then throws it along the robot's facing.
	/// </summary>
	private IEnumerator PullToTarget(PlaneBody pickup) {
		var throwable = pickup.GetComponent<IThrowable>();
		using (var helper = new ThrowHelper(throwable)) {
			helper.OnBeganPull();
			throwable.BeganPull();
			yield return null;
			helper.OnThrow();
			throwable.Throw(mCordy.transform.forward);
		}
		pickup.isHeld = false;
		mCordy.pickup = null;
		mRoutine = null;
		onThrow();
	}

	/// <summary>
	/// Shoots the cord at nothing for a frame and returns to walking.
	/// </summary>
	private IEnumerator ThrowCoroutine() {
		mIsShooting = true;
		onThrow();
		yield return null;
		mIsShooting = false;
		Leave();
	}
}
