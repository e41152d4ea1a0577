/*
 * Partial class for the robot's plug throw, reporting blocked plugs and charges, connects,
 * charges, throws and pulled outlets through events. ThrowTo checks invincibility and, for outlets
 * that require it, the robot's facing against the plane normal before taking control and setting
 * mIsPulling. While pulling and neither discharging nor swinging, FixedUpdate restarts the pull
 * coroutine every physics step. A single mRoutine field holds whichever coroutine runs, so each
 * start stops the previous one.
 */
using UnityEngine;
using System.Collections;
using Play;
using System;

public partial class CordyThrow : MonoBehaviour {

	public Plug plugPrefab;
	public float plugSpeed;
	public float chargeDelay;
	public bool allowChargeZoom;

	public event Action onPlugBlocked = delegate {};
	public event Action onPlugConnect = delegate {};
	public event Action onBeginSwing = delegate {};
	public event Action onBeginCharge = delegate {};
	public event Action onChargeBlocked = delegate {};
	public event Action onThrow = delegate {};
	public event Action<Outlet> onOutletPulled = delegate {};

	private Cordy mCordy;
	private Outlet mTarget;
	private Plug mPlug;
	private IEnumerator mRoutine;
	private bool mIsRetracting;
	private bool mIsShooting;
	private bool mIsDischarging;
	private bool mIsSwinging;
	private bool mIsPulling;
	private Outlet mLifted;
	
	public void ThrowTo(Outlet outlet) {
		if (mCordy.isInvincible) return;

		if (outlet.mustBeAlignedWithPlaneNormal) {
			Vector3 normal = outlet.GetComponentInParent<PlaneBody>().planeNormal;
			Vector3 playerForward = mCordy.transform.forward;
			float dot = Vector3.Dot(normal, playerForward);
			// The dot of plane normal and facing must exceed maxDistFromPlane; with 0.1, a robot
			// facing at 90° to the normal (dot 0) is blocked.
			if (dot <= outlet.maxDistFromPlane) {
				var sfx = mCordy.cordySFX;
				if (sfx) {
					// The blocked sound plays here only when the robot has a CordySFX.
					EzSoundFx.Create(gameObject, sfx.throwBlocked.clip);
				}
				onPlugBlocked();
				return;
			}
		}
		// Target and pull flag are set after SetController; FixedUpdate picks up the pull on the
		// next physics step.
		mCordy.SetController(this);
		mTarget = outlet;
		mIsPulling = true;
	}

	public void ThrowHeldObject() {
		if (mCordy.isInvincible) return;

		if (mCordy.pickup) {
			// Stopping the stored coroutine first keeps only one routine alive in mRoutine.
			if (mRoutine != null) {
				StopCoroutine(mRoutine);
			}
			mRoutine = PullToTarget(mCordy.pickup);
			StartCoroutine(mRoutine);
		}
	}

	void Start() {
		// A pickup held at start is thrown right away.
		if (mCordy.pickup) {
			ThrowHeldObject();
		}
	}

	public void ThrowCord() {
		if (mRoutine != null) {
			StopCoroutine(mRoutine);
		}
		mRoutine = ThrowCoroutine();
		StartCoroutine(mRoutine);
	}

	void FixedUpdate() {
		// Restarted on every step while the flags hold, so the pull coroutine begins anew each
		// FixedUpdate until a flag changes.
		if (mIsPulling && !mIsDischarging && !mIsSwinging) {
			if (mRoutine != null) {
				StopCoroutine(mRoutine);
			}
			mRoutine = PullCoroutine();
			StartCoroutine(mRoutine);
		}
	}

	private void Leave() {
		// Clears the retract, swing and pull flags together so FixedUpdate stops restarting the
		// pull; shooting and discharging flags are left alone.
		mCordy.SetController(mCordy.cordyWalk);
		mIsRetracting = false;
		mIsSwinging = false;
		mIsPulling = false;
	}

	private void FrameCordyAndOutlet(CordyCamera cam) {
		// Frames both the robot and the target outlet, so mTarget must be set.
		cam.Frame(0.5f, new Transform[] { mCordy.transform, mTarget.transform }, 1f);
	}
}
