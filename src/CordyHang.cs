/*
 * Controller for hanging. CandidateForHang remembers the latest HangTrigger, Hang takes a trigger,
 * and MakeChoice takes a Choice that onDidMakeChoice reports. While this is Cordy's current
 * controller, Cordy.CordyIsUnhanging returns false.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// Controller that handles Cordy's state while she hangs.
/// </summary>
public class CordyHang : MonoBehaviour, ICordyController {
    
	public enum Choice {
		Undecided,
		ClimbUp,
		FallDown
	}

	public float hangOffsetY;
	public float hangOffsetX;
	public float climbDurationScale;
	

	public event Action<Choice> onDidMakeChoice;
	
	Cordy mCordy;
	HangTrigger mTrigger;
	IEnumerator mSequence;
	Choice mChoice;
	
	public void MakeChoice(Choice choice) {
		

	}
    
	public void Hang(HangTrigger trigger) {
		

	}

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	public bool CanLeaveController(ICordyController nextController) => true;

	public void CandidateForHang(HangTrigger trigger) {
		// Overwrites any earlier candidate, so the last trigger reported wins.
		mTrigger = trigger;
	}

	public void InitializeController(Cordy cordy) {
		

	}
	
	public void EnterController(ICordyController previousController) {

	}
	
	public void FixedUpdateController() {
		

	}
	
	public void LeaveController(ICordyController nextController) {
		
	}
}
