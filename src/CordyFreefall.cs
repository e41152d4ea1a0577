/*
 * Controller for free fall and launches. It implements ICordyController, always accepting entry
 * and exit, and IBreaker, so it has a hook for breaking objects. Air control, the break thresholds
 * and maxFloatTime are tuning values, while speed, moveDir and launchYThreshold are set from
 * outside. The private fields hold fall time, maximum fall speed, maximum jump height and time
 * since a break.
 */
using UnityEngine;


public class CordyFreefall : MonoBehaviour, ICordyController, IBreaker {
    
	public float airControl;
	public float airControlMaxSpeed;
	public float airControlDragFactor;
	
    public float breakObjectPeakHeightDiff;
    public float breakObjectSpeed;

	public float maxFloatTime;

	[HideInInspector]
	public float speed;
	/// <summary>
	/// Launch direction and the height a launch aims for, set by a launcher.
	/// </summary>
	[HideInInspector]
	public Vector3 moveDir;
	[HideInInspector]
	public float launchYThreshold;


	Cordy mCordy;

	float mFallTime;
	float mMaxFallSpeed;
	float mMaxJumpHeight;
	float mTimeSinceBreak;
	bool mFluttering;
	bool mbeingLaunched;

	void IBreaker.OnBreak () {
		
	}

	public bool IsLaunched {
		set {

		}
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
	
	void AddAdditionalGravityInAir() {
		
	}
}
