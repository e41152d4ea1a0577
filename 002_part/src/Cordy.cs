using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Requires CordyStatus on the same object, which Awake can fetch.
/// </summary>
[RequireComponent(typeof(CordyStatus))]
public class Cordy : CharacterBody {

	[Serializable]
    public class InertParams {
        /// <summary>
        /// Distance used for the ground check while inert.
        /// </summary>
        public float groundCheck;
    }

	public enum InputDirection {
        None,
        Left,
        Right
    }

	public InertParams inert;

	public delegate void ControllerEvent(ICordyController prev, ICordyController next);
    public event ControllerEvent onControllerDidChange;

	public event Action onLeftTurn;
	public event Action onRightTurn;
	
	public Iris irisPrefab;
	
	public bool hasGrabPowerup = false;

	/// <summary>
	/// Single static reference to the active instance; a second instance would replace it.
	/// </summary>
	static Cordy cInst;

    private CordyRig mRig;
    private CordyStatus mStatus;
    private CapsuleCollider mCollider;
    private CordyThrow mThrow;
    
    private ICordyController mCurrentController;
    private ICordyController mLastRequestedController;

    /// <summary>
    /// A pending controller switch; force lets it replace the current controller even when it would
    /// normally be refused.
    /// </summary>
    struct ControllerRequest {
        public ICordyController controller;
        public bool force;
    }
    /// <summary>
    /// Requests are queued so switches happen in order rather than mid-update.
    /// </summary>
    private Queue<ControllerRequest> mNextControllers;
    
    private bool mSnapToPlane;

    private Sensor mSensor;

    private bool mInert;
    private float mInertSpeed;
    
    private InputDirection mInputDirection = InputDirection.Right;
    /// <summary>
    /// Counters of consecutive frames without input, used so brief gaps do not drop held input at
    /// once.
    /// </summary>
    private int mInputNoneCount;
    /// <summary>
    /// Number of input modules registered through RegisterInputModule.
    /// </summary>
    private int mRegisteredInputCount;
    private bool mInputJump;
    private int mInputNoJumpCount;
    private bool mInputAction;
    private int mInputNoActionCount;
    
    /// <summary>
    /// Set once Start has run, so listeners can tell whether startup already happened.
    /// </summary>
    private bool mIsStarted;

	public void RunToTheRight(Dispatcher sender) {

	}

	public void RunToTheLeft(Dispatcher sender) {

	}

	public void StopRunning(Dispatcher sender) {

	}

    public void EnableInert(bool flag) {

	}


	public InputDirection inputDirection {
		set {

		}
	}

	public bool JumpHeld {
		set {

		}
	}

	public bool ActionHeld {
		set {

		}
	}

	public void EnableSnapToPlane(bool enable) {

	}
    
    public void EnableCollision(bool enable) {

	}
	
	public void RegisterInputModule() {

	}

    /// <summary>
    /// Shorthand for the generic overload without forcing.
    /// </summary>
    public void RequestController<T>() where T : MonoBehaviour, ICordyController {
		

	}
	
	public void RequestController<T>(bool force) where T : MonoBehaviour, ICordyController {
		
	}

	public void RequestController(ICordyController next, bool force) {

	}

	
	public void SaveSpawnPoint() {

	}
	
	protected override void Awake () {
		

	}
	
	void Start() {

	}
	
	void LateUpdate() {

	}

	protected override void FixedUpdate() {
		

	}
	
	void OnTriggerEnter(Collider c) {

	}

	void OnDestroy() {

	}

	/// <summary>
	/// Sets the plane without the extra effects SetPlane applies.
	/// </summary>
	public void SetPlaneNoSideEffects(Plane plane) {
		
	}

	public override void SetPlane(Plane plane, bool force = false) {

	}
	
	/// <summary>
	/// Applies queued controller requests and raises onControllerDidChange with the previous and
	/// next controller.
	/// </summary>
	void HandleControllerChange() {
		
	}

}
