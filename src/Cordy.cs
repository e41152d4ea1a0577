/*
 * Drives the character body. On Awake it registers itself as the static instance, caches its
 * sibling and child components, and disables every ICordyController. RequestController only queues
 * controller switches, and HandleControllerChange applies them at the start of each FixedUpdate,
 * or at once through SetController. Each physics step folds outside velocity changes into
 * playerVelocity, lets the current controller adjust it, then writes it back to the Rigidbody.
 * LateUpdate turns the transform toward horizontal velocity and raises the turn events when facing
 * flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CordyStatus))]
public class Cordy : CharacterBody {

	[Serializable]
    public class InertParams {
        public float groundCheck;
    }

	public enum State {
		Walk,
		Physics,
		FreefallShot
	}

	[Serializable]
	public class ClampParams {
		public float Fast;
		public float Top;
		public float Bonus;
	}

	public enum InputDirection {
        None,
        Left,
        Right,
        /// <summary>
        /// These are aliases of None, so a comparison against NoOpinion or Zero matches None.
        /// </summary>
        NoOpinion = None,
        Zero = None
    }

	/// <summary>
	/// Doing: the player drives the robot.
	/// </summary>
	public enum Mode { Doing }
	public enum Autopilot { None }

	/// <summary>
	/// Where a scripted sequence steers the robot, and about what.
	/// </summary>
	public class Motion {
		public Autopilot about;
		public Vector3 targetPosition;
	}

	public InertParams inert;
	public ClampParams clamp = new ClampParams();

	public delegate void ControllerEvent(ICordyController prev, ICordyController next);
    public event ControllerEvent onControllerDidChange;

	public event Action onLeftTurn;
	public event Action onRightTurn;
	
	public Iris irisPrefab;
	
	public bool hasGrabPowerup = false;

	public float pushPower = 1f;
	public float normalRadius = 0.5f;
	public float alternateRadius = 0.5f;
	public Transform plugAttachPoint;
	public GameModel gameModel = new GameModel();

	[HideInInspector]
	public Vector3 playerVelocity;
	[HideInInspector]
	public bool isInvincible;
	[HideInInspector]
	public bool isLifting;
	[HideInInspector]
	public PlaneBody pickup;
	[HideInInspector]
	public Vector3 lookRequest;
	[HideInInspector]
	public Mode mMode;
	[HideInInspector]
	public Motion motion = new Motion();
	[HideInInspector]
	public GameObject clampingObject;

	/// <summary>
	/// Set in Awake, so the last instance to wake becomes the static instance. The input and Clamp
	/// accessors dereference it and throw if no instance has woken.
	/// </summary>
	static Cordy cInst;

    private CordyRig mRig;
    private CordyStatus mStatus;
    private CapsuleCollider mCollider;
    private CordyThrow mThrow;
    
    private ICordyController mCurrentController;
    /// <summary>
    /// Holds the most recent request, even one that HandleControllerChange later rejects.
    /// </summary>
    private ICordyController mLastRequestedController;

    struct ControllerRequest {
        public ICordyController controller;
        public bool force;
    }
    /// <summary>
    /// Requests are applied in arrival order, and each is checked against the controller that is
    /// current when it is applied, not when it was made.
    /// </summary>
    private Queue<ControllerRequest> mNextControllers;
    
    private bool mSnapToPlane;

    private Sensor mSensor;

    private bool mInert;
    private float mInertSpeed;
    
    private InputDirection mInputDirection = InputDirection.Right;
    private int mInputNoneCount;
    private int mRegisteredInputCount;
    private bool mInputJump;
    private int mInputNoJumpCount;
    private bool mInputAction;
    private int mInputNoActionCount;
    
    private bool mIsStarted;
    /// <summary>
    /// Coupling state as of the last UpdateCache call.
    /// </summary>
    private bool mCachedCouplings;
    /// <summary>
    /// The velocity handed to the body at the end of the last step.
    /// </summary>
    private Vector3 mHandedVelocity;

	public static Cordy inst { get { return cInst; } }
	public static Cordy instance { get { return cInst; } }
	public static Cordy current { get { return cInst; } }
	public static CordyInput input { get { return cInst.cordyInput; } }
	public static ClampParams Clamp { get { return cInst.clamp; } }

	public Rigidbody body { get; private set; }
	public new CapsuleCollider collider { get { return mCollider; } }
	public CordyStatus cordyStatus { get { return mStatus; } }
	public CordyThrow cordyThrow { get { return mThrow; } }
	public CordyInput cordyInput { get; private set; }
	public CordySFX cordySFX { get; private set; }
	public CordyStunned cordyStunned { get; private set; }
	public CordyWalk cordyWalk { get; private set; }
	public CordyFX cordyFX { get; private set; }
	public CordyFreefall freefall { get; private set; }
	public State state { get { return stateMachine.state; } }
	public ICordyController controller { get { return mCurrentController; } }
	public CordyStateMachine stateMachine { get; private set; }
	public Anim anim { get; private set; }
	public new CordyCamera camera { get { return Cameras.main; } }
	public Rigidbody groundBelow { get { return mGroundBody; } }
	public float mass { get { return body.mass; } }

	/// <summary>
	/// Gravity along the walking direction of the robot's plane.
	/// </summary>
	public float planeGravity {
		// Keeps only the world x component of gravity projected onto the plane. With gravity
		// (0,-9.81,0) and normal (0,0,1) the projection is unchanged and the result is 0.
		get { return Vector3.ProjectOnPlane(Physics.gravity, planeNormal).x; }
	}

	public bool CheckFullCharge() {
		// Any charge count at or above kMaxCharge counts as full, so overshoot still reads as
		// full.
		return mStatus.chargeCount >= CordyStatus.kMaxCharge;
	}

	/// <summary>
	/// Coupled: the cord holds the robot to an outlet.
	/// </summary>
	public bool IsCoupled() {
		return mCurrentController is CordySwing;
	}

	public bool CordyIsUnhanging() {
		// True for every controller other than CordyHang, and also when no controller is set.
		return !(mCurrentController is CordyHang);
	}

	/// <summary>
	/// Re-reads the cached coupling state; true when it changed since the last call.
	/// </summary>
	public bool UpdateCache(CachedAffectorUpdateType type) {
		// The type argument is not read. For example, entering CordySwing returns true once, then
		// false until the coupling state changes again.
		bool couplings = IsCoupled();
		bool changed = couplings != mCachedCouplings;
		mCachedCouplings = couplings;
		return changed;
	}

	public void NotifyLightAppDrop(AppDrop drop) {
		// Each drop adds one charge, whatever drop is passed.
		mStatus.Charge(1);
	}

	public void SetGlobalFloatParam(string name, float value) {
		Shader.SetGlobalFloat(name, value);
	}

	public void AccumulateVelocity(Vector3 velocity) {
		// Adds straight to the Rigidbody. The next FixedUpdate picks this up as part of the
		// body-velocity delta it folds into playerVelocity.
		body.velocity += velocity;
	}

	public (bool exists, int levelIndex, Vector3 position) GetHeatMapStat() {
		// levelIndex falls back to 0 when no World is current, so exists must be checked before
		// levelIndex is used.
		return (World.current != null, World.current != null ? World.current.levelIndex : 0, transform.position);
	}

	public void FaceMovementDirection(Vector3 direction) {
		// The direction is flattened to the horizontal, so a zero or purely vertical direction
		// leaves the facing unchanged.
		direction.y = 0f;
		if (direction.sqrMagnitude > 0f) {
			transform.forward = direction;
		}
	}

	public void SetRadius(CordyGameObject.CordyRadiusType type) {
		// Any type other than Normal selects alternateRadius.
		mCollider.radius = type == CordyGameObject.CordyRadiusType.Normal ? normalRadius : alternateRadius;
	}

	public void SetController(ICordyController next) {
		// The request is forced, so both controllers' checks are bypassed, and it is applied now
		// rather than at the next physics step. Requests queued earlier are applied first, in
		// order.
		RequestController(next, true);
		HandleControllerChange();
	}

	public void RunToTheRight(Dispatcher sender) {

	}

	public void RunToTheLeft(Dispatcher sender) {

	}

	public void StopRunning(Dispatcher sender) {

	}

    public void EnableInert(bool enable) {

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

    public void RequestController<T>() where T : MonoBehaviour, ICordyController {
		// Unforced, so the switch still has to pass the checks of both controllers.
		RequestController<T>(false);
	}
	
	public void RequestController<T>(bool force) where T : MonoBehaviour, ICordyController {
		// T must be on this GameObject; otherwise null is queued.
		RequestController(GetComponent<T>(), force);
	}

	public void RequestController(ICordyController next, bool force) {
		mLastRequestedController = next;
		// Only queues the request; nothing changes until HandleControllerChange drains the queue.
		mNextControllers.Enqueue(new ControllerRequest { controller = next, force = force });
	}

	
	public void SaveSpawnPoint() {

	}
	
	protected override void Awake () {
		base.Awake();
		cInst = this;
		body = rigidbody;
		mStatus = GetComponent<CordyStatus>();
		mRig = GetComponentInChildren<CordyRig>();
		anim = GetComponentInChildren<Anim>();
		mCollider = GetComponent<CapsuleCollider>();
		mThrow = GetComponent<CordyThrow>();
		cordyInput = GetComponent<CordyInput>();
		cordySFX = GetComponent<CordySFX>();
		cordyStunned = GetComponent<CordyStunned>();
		cordyWalk = GetComponent<CordyWalk>();
		cordyFX = GetComponentInChildren<CordyFX>();
		freefall = GetComponent<CordyFreefall>();
		// The queue must exist before Start, whose SetController enqueues into it.
		mNextControllers = new Queue<ControllerRequest>();
		stateMachine = new CordyStateMachine(this);
		// Only the current controller stays enabled.
		foreach (var c in GetComponents<ICordyController>()) {
			// Each controller is initialized once with this instance before any switch. It stays
			// disabled until HandleControllerChange enables it.
			c.InitializeController(this);
			c.AsBehaviour.enabled = false;
		}
	}
	
	void Start() {
		// Walking is the first controller and is applied at once. OnCordyStarted goes out only
		// after that, so receivers find a controller already in place.
		SetController(cordyWalk);
		mIsStarted = true;
		// Sent to this object and its children, then separately to the main camera; neither
		// requires a receiver.
		BroadcastMessage("OnCordyStarted", this, SendMessageOptions.DontRequireReceiver);
		if (Camera.main) {
			Camera.main.SendMessage("OnCordyStarted", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void LateUpdate() {
		// Facing flips are detected from the sign of forward.x before and after the turn. For
		// example, 0.9 → -0.9 raises onLeftTurn, and -0.9 → 0.9 raises onRightTurn.
		bool wasLeft = transform.forward.x < 0f;
		FaceMovementDirection(body.velocity);
		if (wasLeft != transform.forward.x < 0f) {
			(wasLeft ? onRightTurn : onLeftTurn)?.Invoke();
		}
	}

	protected override void FixedUpdate() {
		// Pending switches are applied first, so this step's FixedUpdateController runs on the new
		// controller.
		HandleControllerChange();
		UpdateGrounded();
		// What changed on the body since the last step (physics, a kick) joins what others set on playerVelocity.
		playerVelocity += body.velocity - mHandedVelocity;
		if (mCurrentController != null) {
			mCurrentController.FixedUpdateController();
		}
		// Written back and remembered together, so the next step's delta counts only changes made
		// after this point. For example, if (2,0,0) was handed and physics leaves (2,-0.2,0),
		// playerVelocity gains (0,-0.2,0) before the controller runs.
		body.velocity = mHandedVelocity = playerVelocity;
		base.FixedUpdate();
	}
	
	void OnTriggerEnter(Collider c) {

	}

	void OnDestroy() {

	}

	public void SetPlaneNoSideEffects(Plane plane) {
		
	}

	public override void SetPlane(Plane plane, bool force = false) {

	}
	
	void HandleControllerChange() {
		// Drains every pending request in one call, so several switches can happen in a single
		// step.
		while (mNextControllers.Count > 0) {
			var request = mNextControllers.Dequeue();
			var prev = mCurrentController;
			var next = request.controller;
			// A request for the current controller is dropped. An unforced request also needs prev
			// to allow leaving (not checked when there is no prev) and next to allow entering. A
			// rejected request is discarded, not retried.
			if (next == prev || (!request.force && ((prev != null && !prev.CanLeaveController(next)) || !next.CanEnterController(prev)))) {
				continue;
			}
			// The order is leave, disable, enable, enter, then notify, so the old controller is
			// switched off before the new one starts.
			if (prev != null) {
				prev.LeaveController(next);
				prev.AsBehaviour.enabled = false;
			}
			mCurrentController = next;
			next.AsBehaviour.enabled = true;
			next.EnterController(prev);
			// Fires once per applied switch, so draining several requests can notify several
			// times.
			if (onControllerDidChange != null) {
				onControllerDidChange(prev, next);
			}
		}
	}

}
