/*
 * The walking controller. Each physics step it handles breaking into objects at speed, slope
 * gravity, drag choice, an easing path while input is disabled, slope boosts on the ground or
 * extra gravity in the air, stick acceleration and braking, and a final speed clamp.
 * FixedUpdateController changes only playerVelocity.x. onWalk is raised midway, so listeners see
 * the velocity after slope gravity but before steering. A frame-counting cap can limit speed after
 * the clamp, and sensor callbacks keep sets of nearby barrels and other bodies.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class CordyWalk : MonoBehaviour, ICordyController, IBreaker {
	
	/// <summary>
	/// Slope boost tuning; slopeBoostUp is used when the ground angle is zero or positive,
	/// slopeBoostDown otherwise.
	/// </summary>
	[Serializable]
	public class SlopeBoostParams {
		public float maxSpeed;
		public float multifier;
		public float liftingMultifier;
	}

	[Serializable]
	public class ObjstacleCollisionParams {
		public float forcePower;
	}

	public float unhinderedDrag;  // 引っかかりなく移動中の摩擦係数
	public float inputDisabledIdleDrag;  // 入力された移動命令がnoneかつ静止した時の摩擦係数
	public float forceXAccelerate;  // 入力移動命令と進行方向が同一のとき、1フレームで加算する速度(値はプレイヤーの重量にも依存する)
	public float forceXDecelerateSlow;
	public float forceXDecelerateFast;
	public float forceXDecelerateTurning;
	public float naturalMaxSpeed;
	public float slopeMaxSpeed;
	public float liftingExtraGravity;
	public float maxPushBoostSpeed;
	public float pushBoostFactor;
	public float breakObjectEnterSpeed;
	public float breakObjectExitSpeed;
	public float storedVelocityRestoreThreshold;
	public SlopeBoostParams slopeBoostUp;
	public SlopeBoostParams slopeBoostDown;
	public float boostBlendTime = 1f;
	public ObjstacleCollisionParams obstacleCollision;
	public float liftingDrag;  // 持ち上げられている時の摩擦係数

	public event Action onWalk = delegate {};

	private Cordy mCordy;
	private float mOrigDrag;
	/// <summary>
	/// Cleared on entering from most controllers and set again once speed falls below
	/// breakObjectExitSpeed, so the robot must slow down before it can break another object.
	/// </summary>
	private bool canBreakObjectNow = true;
	/// <summary>
	/// Carries the boost value between steps; zero makes the next step derive it from the current
	/// speed.
	/// </summary>
	private float mBoostTimer;
	/// <summary>
	/// Set while a reverse input is braking, so braking and its speed cap continue on later steps.
	/// </summary>
	private bool mDecelerating;

	private HashSet<Barrel> mNearbyBarrels = new HashSet<Barrel>();
	private HashSet<PlaneBody> mNearbyBlocks = new HashSet<PlaneBody>();
	private CordyThrow mThrowState;

	/// <summary>
	/// Frame-counting cap: while mCurrentCap is positive, speed is limited to mCurrentCap / 60 and
	/// the count drops by one each step.
	/// </summary>
	private struct SpeedCap {
		public int mCurrentCap;
		public float mTick;
	}

	private SpeedCap mSpeedCap;
	private CordyInput mCordyInput;
	private MoveWithPlatforms mMoveWithPlatforms;

	void IBreaker.OnBreak() {
		float dist = 1f;
		float polarity = 1f;
		// Bounces off: velocity becomes breakObjectExitSpeed along +x, or along -x when a 1-unit
		// ray along the robot's forward hits something; y and z become zero.
		if (Physics.Raycast(mCordy.transform.position, mCordy.transform.forward, dist)) {
			polarity = -1f;
		}
		Vector3 vel = new Vector3(breakObjectExitSpeed * polarity, 0f, 0f);
		mCordy.playerVelocity = vel;
	}

	public void Smack(Vector3 force, ForceMode mode) {
		// If the two positions coincide, Normalize leaves a zero vector and the resulting velocity
		// is zero.
		var dir = mCordy.transform.position - transform.position;
		dir.Normalize();
		// Speed is the force magnitude divided by BodyMass for the mode; the force's own direction
		// is ignored before the stun starts.
		mCordy.playerVelocity = dir * (force.magnitude / mode.BodyMass(mCordy.rigidbody));
		mCordy.cordyStunned.Stun(null);
	}

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		mCordy = cordy;
		mCordyInput = cordy.cordyInput;
	}

	public void EnterController(ICordyController previousController) {
		if (previousController != null) {
			var swing = (previousController as CordySwing);
			// Arriving from a swing while airborne keeps breaking enabled; any other non-null
			// previous controller disables it until the robot slows.
			bool swingFromTheAir = (swing && !mCordy.isGrounded);
			if (!swingFromTheAir) {
				canBreakObjectNow = false;
			}
		}
	}

	public void FixedUpdateController() {
		// デバッグ用
		if(mCordy.isGrounded) {
			Debug.DrawRay(mCordy.transform.position, mCordy.planeNormal, Color.red);
		}

		// Outside Play mode horizontal motion is stopped and nothing else runs, not even onWalk.
		if (mCordy.gameModel.mode != GameModel.GameMode.Play) {
			mCordy.playerVelocity.x = 0f;
			return;
		}

		// Speed before this step's changes, used for the breaking gate and to choose the boost
		// path.
		float prevSpeed = Mathf.Abs(mCordy.playerVelocity.x);

		if (!canBreakObjectNow) {
			if (prevSpeed < breakObjectExitSpeed) {
				canBreakObjectNow = true;
			}
		} else if (prevSpeed > breakObjectEnterSpeed) {
			// Sweeps a sphere at 96% of the robot's radius from a quarter unit left up to its
			// position; only hits on colliders with a rigidbody count.
			if (Physics.SphereCast(mCordy.transform.position - Vector3.right * 0.25f, mCordy.collider.radius * 0.96f, Vector3.right, out var hit, 0.25f) && hit.collider.attachedRigidbody) {
				var breakable = hit.collider.GetComponentInParent<IBreaker>();
				if (breakable != null) {
					breakable.OnBreak();
				}
			}
		}

		float planeAccel = mCordy.planeGravity;

		// Floors slope gravity just below zero, so an opposing slope slows the robot by at most
		// 1e-5 per second while a helping slope adds fully.
		planeAccel = Mathf.Max(planeAccel, -1.0e-5f);

		mCordy.playerVelocity.x += planeAccel * Time.deltaTime;

		// プレイヤーの移動入力インターフェースも兼ねているため、プレイヤー更新処理から呼んでよい
		onWalk();

		bool pickupHeld = mCordy.pickup && mCordy.pickup.isHeld;
		// Heavier drag while carrying a held pickup, while lifting or with input disabled; the
		// unhindered drag otherwise.
		if (pickupHeld || mCordy.isLifting || mCordyInput.isUserInputDisabled) {
			mCordy.rigidbody.drag = liftingDrag;
		} else {
			mCordy.rigidbody.drag = unhinderedDrag;
		}

		var currSpeed = Mathf.Abs(mCordy.playerVelocity.x);

		// With input disabled and below natural speed, the robot is turned to its facing, eased
		// toward rest, and the rest of the step is skipped.
		if (mCordyInput.isUserInputDisabled && currSpeed < naturalMaxSpeed) {
			// Multiplying by forward.x gives the velocity the facing's sign.
			mCordy.playerVelocity.x = Mathf.Min(Mathf.Abs(mCordy.playerVelocity.x), naturalMaxSpeed) * mCordy.transform.forward.x;
			mCordy.rigidbody.drag = inputDisabledIdleDrag;
			float magnitude = Mathf.Max(currSpeed, 2.0f);
			float currSign = Mathf.Sign(mCordy.playerVelocity.x);
			// Lerp toward 0 by 4 times deltaTime: at 50 Hz a speed of 0.5 is first lifted to 2,
			// then kept at 92%, giving 1.84.
			float signedMag = Mathf.Lerp(magnitude, 0.0f, 4.0f * Time.deltaTime) * currSign;
			mCordy.playerVelocity.x = signedMag;
			return;
		}

		float nmSpeed = naturalMaxSpeed;
		if (pickupHeld) {
			// While carrying, the speed target is 40% of natural max or the current speed,
			// whichever is lower.
			nmSpeed = Mathf.Min(naturalMaxSpeed * 0.4f, currSpeed);
			currSpeed = 0.0f;
		}
		// currSpeed is reused as the final clamp limit: zero while carrying a held pickup, so that
		// step ends with zero horizontal speed, else maxPushBoostSpeed.
		currSpeed = pickupHeld ? 0f : maxPushBoostSpeed;

		if (mCordy.isGrounded) {
			// Ground normal from the PlaneBody above the ground collider, or straight up when none
			// is found.
			Vector3 dir = mCordy.groundBelow?.GetComponentInParent<PlaneBody>()?.planeNormal ?? Vector3.up;
			// Example: normal (0.5, 0.866, 0) gives angleRad of about 0.524 (30°) and selects
			// slopeBoostUp.
			float angleRad = Mathf.Asin(dir.x);

			SlopeBoostParams boostParams = (angleRad >= 0) ? slopeBoostUp : slopeBoostDown;
			// Here ascending means the previous speed was at or below natural max, not the slope's
			// direction.
			bool ascending = (prevSpeed <= naturalMaxSpeed);
			float prevBoostTimer = mBoostTimer;
			float boostMag;

			if (ascending) {
				if (prevBoostTimer == 0.0f) {
					prevBoostTimer = (mCordy.playerVelocity.x - naturalMaxSpeed) / (Physics.gravity.normalized.x * boostParams.multifier);
				}
				// t is 0 at a timer of 0, so the clamp limit is then naturalMaxSpeed; with
				// boostBlendTime 1 and a timer of 0.5, t is about -0.632.
				float t = Mathf.Exp(-2 * boostBlendTime * prevBoostTimer) - 1.0f;
				float nmMaxSpeed = naturalMaxSpeed + (boostParams.maxSpeed - naturalMaxSpeed) * t;
				// Boost is gravity's x times multifier times the slope angle in radians, added for
				// one step and then clamped symmetrically.
				boostMag = Physics.gravity.x * boostParams.multifier * angleRad;
				mCordy.playerVelocity.x = Mathf.Clamp(mCordy.playerVelocity.x + boostMag * Time.deltaTime, -nmMaxSpeed, nmMaxSpeed);
				// mBoostTimer is recomputed from the new speed for the next step.
				mBoostTimer = (naturalMaxSpeed - mCordy.playerVelocity.x) / (Physics.gravity.normalized.x * boostParams.multifier);
			} else {
				if (prevBoostTimer == 0.0f) {
					prevBoostTimer = (naturalMaxSpeed - mCordy.playerVelocity.x) / (Physics.gravity.normalized.x * boostParams.multifier);
				}
				boostMag = Physics.gravity.x * boostParams.multifier * angleRad;
				// Approach gets naturalMaxSpeed as the target and the negated boost for this step
				// as its amount.
				mCordy.playerVelocity.x = MathUtil.Approach(mCordy.playerVelocity.x, naturalMaxSpeed, -boostMag * Time.deltaTime);
				mBoostTimer = (mCordy.playerVelocity.x - naturalMaxSpeed) / (Physics.gravity.normalized.x * boostParams.multifier);
			}
		} else {
			// In the air, gravity's x scaled by liftingExtraGravity is added instead of any slope
			// boost.
			mCordy.playerVelocity.x += Physics.gravity.x * liftingExtraGravity * Time.deltaTime;
		}

		//////////////////////////////////////////
		//             左右移動処理               //
		//////////////////////////////////////////
		var playerVelX = mCordy.playerVelocity.x;
		var stickX = mCordyInput.moveDirection;
		var nextDir = 0f;
		const float dirThreshold = 0.001f;

		// Stick values within ±0.001 count as no direction.
		if (stickX > dirThreshold) {
			nextDir = 1f;
		} else if (stickX < -dirThreshold) {
			nextDir = -1f;
		}

		float fac;

		// Slow braking applies while velocity along the stick is at most nmSpeed + 0.2, fast above
		// it: nmSpeed 5, stick 1 and velocity 6 pick fast.
		var slowOrFastDecel = (stickX * playerVelX <= nmSpeed + 0.2f) ? forceXDecelerateSlow : forceXDecelerateFast;
		// A stick pushing against the current motion uses the turning deceleration; at zero speed
		// Mathf.Sign gives 1, so a left push counts as turning.
		var decelerationForce = (nextDir != 0f && nextDir != Mathf.Sign(mCordy.playerVelocity.x)) ?
			forceXDecelerateTurning : slowOrFastDecel;

		if (Mathf.Approximately(stickX, 0f)) {
			// 入力がないときは惰性で動く
			fac = 0;
		} else if (stickX * playerVelX >= 0f) {
			// 加速
			fac = forceXAccelerate * stickX;
			// At or above the speed target, acceleration stops and braking grows by the excess
			// over naturalMaxSpeed, then is cut to a tenth: force 10 with excess 2 gives 1.2.
			if (stickX * playerVelX >= nmSpeed) {
				decelerationForce += (stickX * playerVelX) - naturalMaxSpeed;
				decelerationForce = Mathf.Lerp(0f, decelerationForce, 0.1f);
				fac = 0.0f;
			}
		} else {
			// 減速、切り替えし
			fac = decelerationForce * stickX;
		}

		// Runs when there is steering force, braking is already under way, or the stick opposes
		// the velocity the step started with.
		if (fac != 0 || mDecelerating || playerVelX * nextDir < 0f) {
			// 移動入力方向とは逆方向に減速させる
			if (mCordy.playerVelocity.x < -0.0001f) {
				mCordy.playerVelocity.x += fac * Time.deltaTime * mCordy.pushPower;
			} else if (mCordy.playerVelocity.x > 0.0001f) {
				mCordy.playerVelocity.x += fac * Time.deltaTime * mCordy.pushPower;
			} else {
				mCordy.playerVelocity.x += fac * Time.deltaTime * mCordy.pushPower;
				mDecelerating = false;
			}

			// When the stick opposes the new velocity, braking is applied, and a step that would
			// cross zero stops at zero instead: velocity 0.05 with a braking step of 0.1 ends at
			// 0.
			if (stickX * mCordy.playerVelocity.x < 0.0f) {
				var signedDecel = -(Mathf.Sign(mCordy.playerVelocity.x) * decelerationForce * Time.deltaTime);
				if (mCordy.playerVelocity.x * (mCordy.playerVelocity.x + signedDecel) < 0.0f) {
					mCordy.playerVelocity.x = 0f;
					mDecelerating = false;
				} else {
					mCordy.playerVelocity.x += signedDecel;
					mDecelerating = true;
				}
			}

			// 減速系入力（カメラや移動入力を切り替えし）で逆方向に加速してしまわないように調整
			if (playerVelX * nextDir < 0f || mDecelerating) {
				// 元の速さを上限に落とす
				var currSign = Mathf.Sign(mCordy.playerVelocity.x);
				var currVel = Mathf.Abs(mCordy.playerVelocity.x);
				// Above nmSpeed, the braking budget first removes excess above naturalMaxSpeed and
				// half of the rest applies down to nmSpeed. Natural 5, nmSpeed 2, speed 6, budget
				// 1.5: 1 reaches 5, then 0.25 more leaves 4.75.
				if (currVel > nmSpeed) {
					// 摩擦で減速するので変更を保存
					var newVel = currVel;
					var decel = decelerationForce * Time.deltaTime;
					if (newVel > naturalMaxSpeed) {
						var used = Mathf.Min(newVel - naturalMaxSpeed, decel);
						newVel -= used;
						decel -= used;
					}
					if (newVel > nmSpeed) {
						newVel -= Mathf.Min(newVel - nmSpeed, decel * 0.5f);
					}
					mCordy.playerVelocity.x = newVel * currSign;
				}
			}
		}

		// 力の向きと速さを求める
		mCordy.playerVelocity.x = Mathf.Clamp(mCordy.playerVelocity.x, -currSpeed, currSpeed);
		
		// After the clamp, an active cap limits speed to mCurrentCap / 60; ResetSpeedCap's value
		// of 1 allows 1/60 for a single step.
		if (mSpeedCap.mCurrentCap > 0) {
			float sign = Mathf.Sign(mCordy.playerVelocity.x);
			float cap = (float)mSpeedCap.mCurrentCap / 60f;
			mCordy.playerVelocity.x = Mathf.Clamp(Mathf.Abs(mCordy.playerVelocity.x), 0f, cap) * sign;
			mSpeedCap.mCurrentCap--;
		}
	}

	public void LeaveController(ICordyController nextController) {
	}

	private void OnSensorEnter(Collider c) {
		PlaneBody body = c.GetComponentInParent<PlaneBody>();
		// A body with a Barrel goes only into the barrel set; other PlaneBodies go into the block
		// set.
		var barrel = (body ? body.GetComponent<Barrel>() : null);
		if (barrel) {
			mNearbyBarrels.Add(barrel);
		} else if (body) {
			mNearbyBlocks.Add(body);
		}
	}

	private void OnSensorExit(Collider c) {
		PlaneBody body = c.GetComponentInParent<PlaneBody>();
		if (body) {
			// Exit removes the body from both sets, since it may be in either.
			mNearbyBarrels.Remove(body.GetComponent<Barrel>());
			mNearbyBlocks.Remove(body);
		}
	}

	private void ResetSpeedCap() {
		mSpeedCap.mCurrentCap = 1;
	}
}
