/*
 * A Dispatcher the robot can plug into and charge. Touch queries mark it touchable only while
 * uncharged and the player holds at least chargeRequired charge. Awake finds a parent PlaneBody, a
 * parent IThrowable and a non-kinematic parent Rigidbody. Charging snaps the plane body by -90°,
 * dispatches onCharged and, for movable parents, holds the body in place for a frame and widens
 * the input sphere. DoCharge adds one unit of charge to the player's status and raises
 * onIdempotentCharge.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class Outlet : Dispatcher, ITouchable {

	[Serializable]
	public class InputSphere {
		public float radius;
	}

	public enum MoveType {
		Static,
		PullCordyToThis,
		PullThisToCordy
	}

	public MoveType moveType;
	public int chargeRequired = 1;
	public int chargeRequiredInEditor = 1;
	public InputSphere inputSphere;
	public bool mustBeAlignedWithPlaneNormal = false;
	public float maxDistFromPlane = 0.1f;
	public Transform plugSpinObject;
	public Transform swingThroughTarget;
	public float swingDistIfNoSwingTarget;  // プレイヤー移動入力がSwingTargetでなく普通のOutletだったときにSwingに必要なプレイヤーとプラグの距離
	public float swingPullSpeedFactor = 1f;

	// Priority Hint
	public bool isHighPriority;
	public float priorityBoost = 0f;

	public event Callback onPlugged = delegate {};
	public event Callback onCharged = delegate {};
	public event Action onIdempotentCharge = delegate {};

	private PlaneBody mPlaneBody;
	private IThrowable mThrowable;
	private Transform mRoot;
	private Renderer mModelRenderer;
	private bool mCharged;
	private CordyStatus mCordyStatus;
	private Rigidbody mParentDynamicRigidbody;

	void ITouchable.GetTouchableInfo(out bool canBeTouched, out bool couldBeTouched, out bool shouldBeTouched, out bool highPriority, out float priorityBoost) {
		// Example: chargeRequired 2 with 1 charge gives canBeTouched false and couldBeTouched
		// true; once charged, both are false.
		canBeTouched = (mCordyStatus != null && !mCharged && mCordyStatus.chargeCount >= chargeRequired);
		couldBeTouched = !mCharged && !canBeTouched;
		shouldBeTouched = false;
		highPriority = isHighPriority;
		priorityBoost = this.priorityBoost;
	}

	protected override void Awake() {
		base.Awake();
		mPlaneBody = GetComponentInParent<PlaneBody>();
		mThrowable = GetComponentInParent<IThrowable>();
		var body = GetComponentInParent<Rigidbody>();
		// Only a non-kinematic parent body is kept, so a kinematic parent counts as static here.
		mParentDynamicRigidbody = body && !body.isKinematic ? body : null;
	}

	void Start() {
		// Takes the first CordyStatus found in the scene; if none exists it stays null and the
		// outlet is never touchable.
		mCordyStatus = FindObjectOfType<CordyStatus>();
	}

	public MonoBehaviour GetMonoBehavior() {
		return this;
	}

	public void ChargeThisBabyUp(Dispatcher sender) {
		if (mPlaneBody) {
			// Without a PlaneBody it logs an error and carries on.
			mPlaneBody.OffsetDegree(-90f);
		} else {
			Debug.LogError("Outlet: Can't snap because I don't have a PlaneBody.");
		}

		DispatchNext(onCharged, sender);

		if (mParentDynamicRigidbody || mThrowable != null) {
			// The position hold starts after onCharged is dispatched.
			StartCoroutine(SaveRigidbodyPositionForThrow());
		}

		if ((mParentDynamicRigidbody || mThrowable != null) && moveType != MoveType.PullCordyToThis) {
			// Each charge multiplies the radius by 1.5, so repeats compound: 1 becomes 1.5, then
			// 2.25.
			inputSphere.radius *= 1.5f;
		}
	}

	public void DoPlug() {
		DispatchNext(onPlugged, this);
	}

	public void DoCharge() {
		// Needs the CordyStatus found in Start; the overflow past the cap goes out through that
		// status's onCharge.
		mCordyStatus.Charge(1);
		onIdempotentCharge();
	}

	public void DoBlockCharge() {
		// Raises the same event as DoCharge without changing any charge.
		onIdempotentCharge();
	}

	public void SetChargedNoSideEffects() {
		// Marks the outlet charged; no event is raised.
		mCharged = true;
	}

	/// <summary>
	/// Holds the charged body where it was plugged for one frame, so a throw starts there.
	/// </summary>
	IEnumerator SaveRigidbodyPositionForThrow() {
		// Prefers the non-kinematic parent body; otherwise uses the throwable's plane body's
		// rigidbody.
		var body = mParentDynamicRigidbody ? mParentDynamicRigidbody : mThrowable.AsPlaneBody().rigidbody;
		var position = body.position;
		// Waiting a frame lets physics run before the saved position is written back.
		yield return null;
		body.position = position;
	}

	void OnDestroy() {
		// BroadcastMessage reaches components on this object and its children; no receiver is
		// required.
		gameObject.BroadcastMessage("Signal", SendMessageOptions.DontRequireReceiver);
	}
}
