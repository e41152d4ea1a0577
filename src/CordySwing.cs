/*
 * A controller that swings the robot toward an outlet. SwingTo must run before entering, since
 * CanEnterController requires a target and the pull reads the outlet parameters it stores. Each
 * physics step either pulls the robot toward the outlet and applies air steering, or ends the
 * swing when speed has dropped off and either a detach was requested or speed is under
 * breakVelocity. Ending goes through Unswing, which returns control to walking, marks the outlet
 * charged without side effects and limits horizontal speed.
 */
using UnityEngine;
using Play;

public class CordySwing : MonoBehaviour, ICordyController, IBreaker {

	public float plugHookeWhenVertical;
	public float plugHookeWhenHorizontal;
	public float mysteriousEnergyGain;
	public float impulselessPullFactor;
	public float airControlHorizontalAcceleration;
	public float breakVelocity;

	private Cordy mCordy;
	private CordyThrow mCordyThrow;
	private Outlet mTarget;
	private Collider mTargetCollider;
	private Plug mPlug;
	private bool mDetachRequested;
	/// <summary>
	/// Squared speed from the last pulling step, compared with the current one to detect a drop.
	/// </summary>
	private float mPrevVelSq;

	// Outlet params
	private float maxPullDist;
	private float pullSpeedFactor;

	// Local params and variables
	private float pullTime;
	/// <summary>
	/// Cap for pullTime, so the blend from vertical to horizontal pull strength in PullCordy lasts
	/// one second.
	/// </summary>
	private const float maxPullTime = 1f;

	/// <summary>
	/// Breaking something during a swing drops back to walking and marks the outlet charged.
	/// </summary>
	void IBreaker.OnBreak() {
		mCordy.SetController(mCordy.cordyWalk);
		if (mTarget != null) {
			mTarget.SetChargedNoSideEffects();
		}
	}

	public void SwingTo(Outlet outlet) {
		mTarget = outlet;
		mTargetCollider = mTarget.GetComponentInChildren<Collider>();
		pullTime = 0f;
		// Pull parameters come from the outlet, and pullTime restarts so each swing begins at the
		// vertical strength.
		maxPullDist = outlet.swingDistIfNoSwingTarget;
		pullSpeedFactor = outlet.swingPullSpeedFactor;
		// Seeds the speed-drop test, so the first step compares against the speed at the moment of
		// the swing.
		mPrevVelSq = mCordy.playerVelocity.sqrMagnitude;
	}

	public void Unswing() {
		mCordy.SetController(mCordy.cordyWalk);
		if (mTarget != null) {
			if (mTarget.swingThroughTarget) {
				// The swing-through target is reset before the outlet is marked charged.
				mTarget.swingThroughTarget.ResetPositions();
			}
			mTarget.SetChargedNoSideEffects();
		}
		// Only x is clamped to plus or minus naturalMaxSpeed, so leftover swing speed stays within
		// the walking limit; y is untouched.
		mCordy.playerVelocity.x = Mathf.Clamp(
			mCordy.playerVelocity.x,
			-mCordy.cordyWalk.naturalMaxSpeed,
			mCordy.cordyWalk.naturalMaxSpeed);
	}

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => mTarget != null;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		mCordy = cordy;
		mCordyThrow = mCordy.GetComponent<CordyThrow>();
	}

	public void EnterController(ICordyController previousController) {
		// A new swing starts without a pending detach.
		mDetachRequested = false;
	}

	public void FixedUpdateController() {
		float velSq = mCordy.playerVelocity.sqrMagnitude;
		// Ends when speed is under 1 or its square fell below 0.64 (0.8 squared) of the last
		// step's, and also a detach is pending or speed is under breakVelocity. Prev 100, now 60,
		// breakVelocity 5: the drop passes (60 < 64), but 60 is not below 25, so the swing
		// continues.
		if ((velSq < 1f || velSq < mPrevVelSq * 0.64f) && (mDetachRequested || velSq < breakVelocity * breakVelocity)) {
			Vector3 normal = mTarget.GetComponentInParent<PlaneBody>().planeNormal;
			// Velocity is passed through WithOrthogonal against the outlet's plane normal and cut
			// to a fifth before leaving.
			mCordy.playerVelocity = mCordy.playerVelocity.WithOrthogonal(normal) * 0.2f;
			Unswing();
		} else {
			PullCordy();
			AirControl();
			// Updated only while pulling, so the drop test compares consecutive pulling steps.
			mPrevVelSq = velSq;
		}
	}

	public void LeaveController(ICordyController nextController) {
	}

	private void PullCordy() {
		Vector3 plugPos = mTarget.transform.position;
		Vector3 targetPos = mCordy.transform.position;
		Vector3 toPlug = plugPos - targetPos;
		Vector3 pullDir = toPlug.normalized;

		float modifier = 1f - pullTime;
		// modifier falls quadratically from 1 to 0 as pullTime goes from 0 to 1. At pullTime 0.5
		// it is 0.25, so the pull sits a quarter of the way from the horizontal to the vertical
		// strength.
		modifier *= modifier;
		Vector3 plugHooke = Vector3.Lerp(
			pullDir * plugHookeWhenHorizontal,
			pullDir * plugHookeWhenVertical,
			modifier);
		// With impulselessPullFactor f, velocity is plugHooke times (1 - f) times the outlet's
		// speed factor; f of 1 gives zero velocity.
		Vector3 vel = (plugHooke - plugHooke * impulselessPullFactor) * pullSpeedFactor;

		mCordy.plugAttachPoint.position = this.Clip(targetPos + vel * Time.deltaTime);  // プレイヤーが巻き戻ってみえるのを防ぐ。
		// Velocity is replaced, not added to, so earlier momentum is dropped each step before the
		// mass-scaled term is added.
		mCordy.playerVelocity = vel;

		Vector3 plugHookeTotal = plugHooke * mCordy.mass;
		// The spring force scaled by mass and by mysteriousEnergyGain is added on top.
		mCordy.playerVelocity += plugHookeTotal * mysteriousEnergyGain;

		pullTime += Time.deltaTime;
		pullTime = Mathf.Min(pullTime, maxPullTime);
	}

	/// Keeps a point from passing the plug along the pull.
	private Vector3 Clip(Vector3 position) {
		Vector3 plugPos = mTarget.transform.position;
		// A negative dot means the point lies past the plug as seen from the robot, so the plug
		// position is returned instead.
		return (Vector3.Dot(plugPos - position, plugPos - mCordy.transform.position) < 0f) ? plugPos : position;
	}

	private void AirControl() {
		float velX = mCordy.playerVelocity.x;
		float steer = mCordy.cordyInput.moveDirection * airControlHorizontalAcceleration * Time.deltaTime;
		// steer carries the stick's sign. A positive velocity can only be raised toward steer and
		// any other only lowered, so input against the motion has no effect: velX 2 with steer 3
		// gives 3, with steer -3 stays 2.
		if(velX > 0.0f) {
			velX = Mathf.Max(velX, steer);
		} else {
			velX = Mathf.Min(velX, steer);
		}
		mCordy.playerVelocity.x = velX;
	}
}
