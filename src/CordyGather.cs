/*
 * Controller for collecting an item. GatherableApp describes an item by id and screen image,
 * Status names the stages from Idle to ChangingScreen, and onBeforeGather and onAfterGather
 * surround the gather. The timing fields set the length of each stage.
 */
using System;
using UnityEngine;

[Serializable]
public class GatherableApp {

	public string id;
	public Texture2D screenImage;
}

public class CordyGather : MonoBehaviour, ICordyController {
    
	public enum Status {
		Idle,
		WaitingForItem,
		LiftingUp,
		ChangingScreen,
	}
	


	[HideInInspector]
	public Status status;

	public float flyUpTime;
	
	public float shrinkDownTime;

	public float delayAfterTime;

	public float restoreScreenTime;

	Cordy mCordy;
	IGatherable mGatherable;
	GatherableApp mItem;
	Transform mItemRoot;

	public event Action onBeforeGather;
	public event Action onAfterGather;

	public void Gather(IGatherable gatherable) {

	}

    // from ICordyController

	public MonoBehaviour AsBehaviour => this;
	public bool CanEnterController(ICordyController previousController) => true;
	/// <summary>
	/// Leaving is allowed only in Idle. An unforced controller request made during any other stage
	/// is discarded by Cordy, not delayed.
	/// </summary>
	public bool CanLeaveController(ICordyController nextController) => status == Status.Idle;

	public void InitializeController(Cordy cordy) {

	}
	
	public void EnterController(ICordyController previousController) {
		

	}
	
	public void FixedUpdateController() {

	}
	
	public void LeaveController(ICordyController nextController) {
		
	}
}
