/*
 * Controller for a frozen character. It implements IFreezable, with mFreezeCount counting freezes,
 * and ICordyController.
 */
using UnityEngine;
using System;


public class CordyFreezed : MonoBehaviour, ICordyController, IFreezable {
    
	public float groundCheck;
	public float groundStickSpeed;

	public event Action onFreezed;
	

	Cordy mCordy;
	int mFreezeCount;
	FreezeTrigger mTrigger;

	// from IFreezable

	public void Freeze(Dispatcher dispatcher) {

	}

	public void Unfreeze(Dispatcher dispatcher) {

	}

	public void EnableFreeze(bool flag, FreezeTrigger trigger) {

	}

	// from ICordyController

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	/// <summary>
	/// Leaving is refused while any freeze is outstanding, so an unforced request to switch away is
	/// dropped; a forced SetController still switches.
	/// </summary>
	public bool CanLeaveController(ICordyController nextController) => mFreezeCount == 0;

	public void InitializeController(Cordy cordy) {
	}
	
	public void EnterController(ICordyController previousController) {

	}
	
	public void FixedUpdateController() {

	}
	
	public void LeaveController(ICordyController nextController) {
		
	}
}
