/*
 * Jump controller that always allows entering and leaving. Jump and SuperJump take a doCheck flag
 * and a forceAlreadyApplied flag, and SuperJump also takes a factor that defaults to 1. The public
 * fields tune jump force, minimum duration, air control and the speeds for breaking objects, and
 * IBreaker provides the break hook.
 */
using UnityEngine;
using System;


public class CordyJump : MonoBehaviour, ICordyController, IBreaker {
    
    /// <summary>
    /// A constant rather than an inspector field, so it is the same for every instance.
    /// </summary>
    public const float ultraJumpForce = 24f;
    public float jumpForce;
    public float superJumpForce;
    public float minimumJumpDuration;
    public float airControl;
    public float airControlMaxSpeed;
    public float airControlDragStartTime;
    public float airControlDragFactor;
    public float airControlStopFactor;

	public float breakObjectEnterSpeed;
    public float breakObjectExitSpeed;

	Cordy mCordy;
	float mTick;
	bool mWantsSuperJump;
	bool mIsSuperJump;
	bool mIsUltraJump;
	bool mIsLongJump;

	float mMaxJumpHeight;
	bool mSkipJumpForce;
	float mSuperFactor;

	bool canBreakObject;
	bool canBreakObjectNow;


	public event Action onJump;

	/// Stand targets the robot can jump to, kept by StandTargetTrigger.
	public static readonly System.Collections.Generic.List<MonoBehaviour> targets = new System.Collections.Generic.List<MonoBehaviour>();

	void IBreaker.OnBreak () {
	}


	public void Jump(bool doCheck, bool forceAlreadyApplied=false) {

	}

	public void SuperJump(bool doCheck, float superFactor=1f, bool forceAlreadyApplied=false) {

	}

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		

	}
	
	public void EnterController(ICordyController previousController) {

	}
	
	public void FixedUpdateController() {


	}
	
	public void LeaveController(ICordyController nextController) {
		
	}
}
