/*
 * Controller for pushing and pulling an IPullable target, implementing IPuller. State separates
 * idle, pushing and pulling, and slopeBoost tunes speed on slopes. mOrigDrag holds a drag value to
 * restore, and mIsGroundedTimer runs against GROUND_TIMER_MAX. The sensor callbacks receive
 * colliders entering, staying in and leaving the sensor.
 */
using System;
using UnityEngine;

public class CordyPull : MonoBehaviour, ICordyController, IPuller {
    
	public enum State {
		Idle,
		Pushing,
		Pulling
    }

	[Serializable]
    public class SlopeBoostParams {
        public float maxSpeed;
        public float multifier;
    }

	private const float GROUND_TIMER_MAX = 0.5f;
    
	public float idleDrag;
	public float forceX;
	public SlopeBoostParams slopeBoost;
		
	Cordy mCordy;
	float mOrigDrag;
	PullHook mPullHook;
	IPullable mPullTarget;
	bool mIsLeftFromCordy;
    
	State mState;
	float mIsGroundedTimer=0f;
	bool mIdleDragged;

	public void ClearPullTarget() {
		

	}

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void InitializeController(Cordy cordy) {
		

	}

	private void CheckPullDirection() {

	}

	public void EnterController(ICordyController previousController) {

	}

	public void FixedUpdateController() {

	}
	
	public void LeaveController(ICordyController nextController) {
		
	}
	
	void OnSensorEnterOrStay(Collider c) {
		
	}

	void OnSensorExit(Collider c) {

	}
}
