/*
 * Tracks the door currently in focus and switches the character to this controller on request.
 * Focus and Unfocus set the target. TryEnterDoor stores the focused door's GameObject in
 * enteredDoor and forces the switch through Cordy.SetController, doing nothing when no door is
 * focused.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Controls Cordy's state while entering a door.
/// </summary>
[RequireComponent(typeof(Cordy))]
public class CordyEnterDoor : MonoBehaviour, ICordyController {
	
    
	public float speed;
	
	
	Door mFocus;
	IEnumerator mEnterDoorTask;
	bool mHasLeft;
	bool mIsReverse;

	[HideInInspector]
	public GameObject enteredDoor;
	
	
	public void Focus(Door door) {
		mFocus = door;
	}

	public void Unfocus(Door door) {
		// Clears the focus only when the exiting door is the focused one, so an older door's exit
		// does not drop a newer focus.
		if (mFocus == door) {
			mFocus = null;
		}
	}

	public void TryEnterDoor(Dispatcher sender) {
		if (mFocus == null) {
			return;
		}
		enteredDoor = mFocus.gameObject;
		GetComponent<Cordy>().SetController(this);
	}

	public void DoLevelChange() {
		TryEnterDoor(null);
	}

    // from ICordyController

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
