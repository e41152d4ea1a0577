/*
 * A character body that walks along x, can be stunned, flipped over, thrown and pulled into a
 * gravity socket, and raises events for these changes. Start caches its parts, hooks its sensor
 * and its Outlet, and broadcasts OnCrabotStarted so components such as CrabotFX and
 * SimpleCrabotInput subscribe only once it is ready. A static bot lets its outlet pull the robot
 * in and swaps collider friction as it stuns and recovers. Update runs the stun timer, pushes a
 * moving bot forward and turns the ground rotor; FixedUpdate keeps the facing in step with
 * movingSpeed's sign.
 */
using UnityEngine;

[RequireComponent(typeof(Outlet))]
public partial class Crabot : CharacterBody, IThrowable, IGravitySocketPullee
{
	public enum Status
	{
		Moving,
		Stunned,
		FlippedOver
	}

	public Status status;

	public bool canBeStunned;

	public bool flipOnStun;

	public bool isStatic;

	public float movingSpeed;

	public float playerTrampolineFactor;

	public float stunTimeout;

	public float movingForceLimit;

	private Collider mCollider;

	private Sensor mSensor;

	private CrabotRig mRig;

	private Outlet mOutlet;

	/// <summary>
	/// Seconds spent stunned, reset to zero at the timeout.
	/// </summary>
	private float mStunTimer;

	/// <summary>
	/// -1 means no throw recovery is running; otherwise seconds since the last throw, counted up to
	/// 0.75.
	/// </summary>
	private float mTimeFromLastThrow;

	/// <summary>
	/// +1 or -1, the side the push in Update goes toward along x, kept in step with movingSpeed's
	/// sign by FixedUpdate.
	/// </summary>
	private float mMovingDirectionSign;

	/// <summary>
	/// Compared with zero to choose between flipping and reversing, and in a static bot's recovery.
	/// </summary>
	private float mFlipCoolDown;

	private Plug mPlug;

	private ThrowHelper mThrowHelper;

	/// <summary>
	/// True from a throw until recovery ends in Update; while set, the walking push is skipped.
	/// </summary>
	private bool mThrown;

	private bool isFrozen;

	private CrabotFX mFX;

	public event Dispatcher.Callback onStunned = delegate
	{
	};

	public event Dispatcher.Callback onFlipped = delegate
	{
	};

	public event Dispatcher.Callback onUnflipped = delegate
	{
	};

	public event Dispatcher.Callback onUnstunned = delegate
	{
	};

	public event Dispatcher.Callback onTurnAround = delegate
	{
	};

	void IGravitySocketPullee.AddForce(Vector3 force)
	{
		// Any socket pull force flips the bot over; the force itself is not applied.
		FlippedOver(this);
	}

	void IGravitySocketPullee.Freeze(Vector3 position, bool disablePlaneConstraints)
	{
		// Pins the bot at the given position with all rigidbody motion frozen and its collider
		// off.
		base.transform.position = position;
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		GetComponent<Collider>().enabled = false;
		isFrozen = true;
	}

	void IThrowable.BeginPull(Plug plug)
	{
		// Each pull makes a new helper, and a bot already flipped over charges its outlet when the
		// pull begins.
		mThrowHelper = new ThrowHelper(this);
		if (status == Status.FlippedOver)
		{
			mOutlet.DoCharge();
		}
	}

	void IThrowable.BeganPull()
	{
		mPlug = GetComponent<Plug>();
	}

	void IThrowable.Throw(Vector3 direction)
	{
		// A helper from a pull runs first; the thrown-state setup below follows either way.
		if (mThrowHelper != null)
		{
			mThrowHelper.OnThrow();
		}
		// Zero starts the throw recovery counted in Update. Setting movingSpeed to 0 makes
		// Mathf.Sign give 1, so a non-static bot heading toward -x turns around on the next
		// FixedUpdate.
		mTimeFromLastThrow = 0f;
		mThrown = true;
		movingSpeed = 0f;
	}

	public void ReverseDirection(Dispatcher sender)
	{
		// Turns 180° unless stunned while not stunnable, or flipped over with cool-down left. Only
		// the facing turns; mMovingDirectionSign, which sets the push direction in Update, is
		// unchanged.
		if ((canBeStunned || status != Status.Stunned) && (mFlipCoolDown <= 0f || status != Status.FlippedOver))
		{
			base.transform.eulerAngles += Vector3.up * 180f;
		}
	}

	public void ToggleCanBeStunned(Dispatcher sender)
	{
		canBeStunned = !canBeStunned;
	}

	public void Stun(Dispatcher sender)
	{
		// Signals are ignored unless the state matches: only a moving bot is stunned, only a
		// stunned one is unstunned.
		if (status == Status.Moving)
		{
			Stun();
		}
	}

	public void Unstun(Dispatcher sender)
	{
		if (status == Status.Stunned)
		{
			Unstun();
		}
	}

	public void Flip(Dispatcher sender)
	{
		// Only a bot that cannot be stunned reacts: with no cool-down left it flips over,
		// otherwise it reverses unless already flipped or stunned.
		if (!canBeStunned)
		{
			if (mFlipCoolDown <= 0f)
			{
				FlippedOver(sender);
			}
			else if (status != Status.FlippedOver && status != Status.Stunned)
			{
				ReverseDirection(sender);
			}
		}
	}

	public void SetSpeed(float speed)
	{
		movingSpeed = speed;
	}

	private void OnBecomeVisible()
	{
		base.enabled = true;
		if (GetComponentsInChildren<MeshRenderer>(includeInactive: true).Length == 0)
		{
			GetComponentInChildren<Renderer>(includeInactive: true).enabled = true;
		}
		GetComponentsInChildren<MeshRenderer>(includeInactive: true).SetVisiblesAll(yes: true);
	}

	private void Start()
	{
		// Cool-down starts positive, so Flip reverses rather than flips until it drops to zero.
		mFlipCoolDown = 1f;
		// -1 marks no throw in progress.
		mTimeFromLastThrow = -1f;
		// The facing read as a signed angle: -1 for a bot turned left, else 1 (Mathf.Sign returns 1 for 0).
		mMovingDirectionSign = Mathf.Sign(Mathf.DeltaAngle(0f, base.transform.eulerAngles.y));
		mCollider = GetComponent<Collider>();
		mSensor = GetComponentInChildren<Sensor>();
		mSensor.onEnter += OnEnterSensor;
		mRig = GetComponentInChildren<CrabotRig>();
		mOutlet = GetComponent<Outlet>();
		// Being plugged turns the bot around, subject to ReverseDirection's checks.
		mOutlet.onPlugged += ReverseDirection;
		mFX = GetComponent<CrabotFX>();
		// Broadcast after every reference is cached, so receivers can read the bot's state and
		// subscribe to its events.
		BroadcastMessage("OnCrabotStarted", this, SendMessageOptions.DontRequireReceiver);
		if (isStatic)
		{
			// A static bot lets its outlet pull the robot to it and is always stunnable.
			mOutlet.moveType = Outlet.MoveType.PullCordyToThis;
			canBeStunned = true;
			onStunned += delegate
			{
				SetSpeed(0f);
				// Friction rises to 10 while stunned and goes back to 0.6 static and 0.3 dynamic
				// on recovery.
				mCollider.material.staticFriction = 10f;
				mCollider.material.dynamicFriction = 10f;
			};
			onUnstunned += delegate
			{
				if (mFlipCoolDown <= 0f)
				{
					SetSpeed(movingSpeed);
				}
				else
				{
					// With cool-down left, recovery makes the bot unstunnable instead of restoring
					// speed.
					canBeStunned = false;
				}
				mCollider.material.staticFriction = 0.6f;
				mCollider.material.dynamicFriction = 0.3f;
			};
			onUnflipped += delegate
			{
				if (mFlipCoolDown <= 0f)
				{
					SetSpeed(movingSpeed);
				}
				mCollider.material.staticFriction = 0.6f;
				mCollider.material.dynamicFriction = 0.3f;
			};
		}
	}

	private void OnEnterSensor(Collider c)
	{
		Cordy cordy = null;
		var cordyOnCollider = c.GetComponent<Cordy>();
		if (cordyOnCollider)
		{
			cordy = cordyOnCollider;
		}
		else
		{
			var cordyInParents = c.GetComponentInParents<Cordy>();
			if (cordyInParents)
			{
				cordy = cordyInParents;
			}
		}
		if (cordy)
		{
			// A grounded robot touching a moving bot stuns it; an airborne robot touching a
			// stunned one bounces off, flipping it first when flipOnStun is set.
			if (status == Status.Moving && cordy.isGrounded)
			{
				Stun();
			}
			else if (status == Status.Stunned && !cordy.isGrounded)
			{
				if (flipOnStun)
				{
					FlippedOver(this);
				}
				Vector3 planeNormal = cordy.planeNormal;
				Vector3 toBot = base.transform.position - cordy.transform.position;
				// If the bot lies behind the robot's plane normal, the push vector is first passed
				// through WithOrthogonal against world forward.
				if (Vector3.Dot(toBot, planeNormal) < 0f)
				{
					toBot = toBot.WithOrthogonal(Vector3.forward);
				}
				// The robot's velocity is replaced by the normalized direction, passed through
				// WithOrthogonal with its plane normal, times playerTrampolineFactor.
				cordy.playerVelocity = toBot.normalized.WithOrthogonal(planeNormal) * playerTrampolineFactor;
			}
		}
	}

	protected override void FixedUpdate()
	{
		// Grounding is updated for every bot; only non-static bots run the base physics step.
		UpdateGrounded();
		if (!isStatic)
		{
			base.FixedUpdate();
		}
		// A flexible object up to one unit below is deformed at the hit point on every physics
		// step.
		if (Physics.Raycast(base.transform.position, Vector3.down, out var hitInfo, 1f, Layers.ToggleableColliders))
		{
			FlexibleObject flexible = hitInfo.transform.GetComponent<FlexibleObject>();
			if (flexible != null)
			{
				flexible.Deform(hitInfo);
			}
		}
		// When movingSpeed's sign disagrees, the stored sign flips and the bot turns 180°; zero
		// speed counts as positive.
		if (!isStatic && mMovingDirectionSign != Mathf.Sign(movingSpeed))
		{
			mMovingDirectionSign = -mMovingDirectionSign;
			base.transform.eulerAngles += Vector3.up * 180f;
		}
	}

	private void Update()
	{
		// A static bot only runs the stun timer, and only while stunned.
		if (isStatic)
		{
			if (status == Status.Stunned)
			{
				UpdateStunTimer();
			}
			return;
		}
		UpdateStunTimer();
		RaycastHit hitInfo;
		if (!mThrown && base.isGrounded && Physics.Raycast(base.transform.position, Vector3.down, out hitInfo, 1f, Layers.ToggleableColliders))
		{
			FlexibleObject flexible = hitInfo.transform.GetComponent<FlexibleObject>();
			if (flexible != null)
			{
				flexible.Deform(hitInfo);
			}
		}
		// While thrown, a NoWalking tag on the outlet's spin object or transform stops the body
		// dead.
		if (mThrown && TagUtil.AnyTag((Component component) => component.CompareTag("NoWalking"), mOutlet.plugSpinObject, mOutlet.transform))
		{
			velocity = Vector3.zero;
		}
		else
		{
			// Speed is velocity x times 3.6, so 2 units per second gives 7.2, compared with
			// movingForceLimit and used for the rotor spin.
			float speed = Mathf.Abs(velocity.x) * 3.6f;
			if (status == Status.Moving && speed <= movingForceLimit && !mThrown)
			{
				var weight = Physics.gravity.y * GetComponent<Rigidbody>().mass;
				var friction = coulombFriction;
				// frictionModel blends two pushes toward the moving side: -weight alone, and
				// -weight scaled by coulombFriction; at 1 only the first applies, at 0 only the
				// second.
				var force = (frictionModel * -weight * Vector3.right * mMovingDirectionSign + (1f - frictionModel) * -weight * Vector3.right * friction * mMovingDirectionSign) * Time.deltaTime;
				GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
				// z velocity is zeroed after the push, keeping the body in its plane.
				GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.WithZ(0f);
				// A torque about z matching the push size is applied, opposite in sign to the
				// direction sign.
				GetComponent<Rigidbody>().AddTorque(Vector3.forward * -mMovingDirectionSign * force.magnitude, ForceMode.VelocityChange);
			}
			if (status != Status.Moving)
			{
				// A stunned bot spins its ground rotor once stunned for at least a second with a
				// robot nearby whose walk controller is enabled.
				if (status == Status.Stunned && FindNearbyCordy(out var cordy) && mStunTimer >= 1f && cordy.cordyWalk.enabled)
				{
					mFX.groundRotor.Rotate(Vector3.up, Mathf.Sign(base.transform.rotation.y) * Full360Turn(-5f * Time.deltaTime * 60f));
				}
				return;
			}
			// At a timer of zero or less, the HorizontalAxis child is set to the direction sign
			// and the timer is held at zero.
			if (mStunTimer <= 0f)
			{
				if (GetComponentInChildren<HorizontalAxis>() != null)
				{
					GetComponentInChildren<HorizontalAxis>().Set((int)mMovingDirectionSign);
				}
				mStunTimer = 0f;
			}
			float throwRecoveryTime = 0.75f;
			// Throw recovery: after Throw sets it to 0, time is added each frame until 0.75 s,
			// then it returns to -1 and mThrown clears.
			if (mTimeFromLastThrow != -1f && mTimeFromLastThrow < throwRecoveryTime)
			{
				mTimeFromLastThrow += Time.deltaTime;
			}
			else
			{
				mTimeFromLastThrow = -1f;
				mThrown = false;
			}
			float y = Mathf.DeltaAngle(0f, base.transform.eulerAngles.y);
			// The rotor turns about world x by the renderer width times the turned angle over
			// 3.14, signed by the facing.
			mFX.groundRotor.Rotate(new Vector3(GetComponentInChildren<MeshRenderer>().bounds.size.x * Full360Turn(speed * Mathf.Sign(y) * Time.deltaTime) / 3.14f, 0f, 0f), Space.World);
		}
	}

	private void OnDestroy()
	{
		if (mPlug)
		{
			// Retracts a held plug so its spin part returns under the plug's own root.
			mPlug.OnRetract();
		}
	}

	private void UpdateStunTimer()
	{
		if (status == Status.Stunned)
		{
			mStunTimer += Time.deltaTime;
			// With stunTimeout 2, the bot is unstunned after about 2 s of frames and the timer
			// starts again at 0.
			if (mStunTimer >= stunTimeout)
			{
				mStunTimer = 0f;
				Unstun();
			}
		}
	}
}
