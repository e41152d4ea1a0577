using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Gameplay/Door")]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class Door : Dispatcher
{
	public enum CordyPositionFromDoor
	{
		LeftFromDoor,
		RightFromDoor,
		BackFromDoor
	}

	public Transform hinge;						//Rotatable hinge
	public AudioSource openSound;				//Opening sound
	public AudioSource closeSound;				//Closing sound
	public bool open = false;					//If we start opened (game data can overrule this in some cases)
	public float rate = 10.0f;					//Rate of opening / closing
	public float killOffForce = 3.0f;			//Override to control how hard we shove Cordy out the door
	public bool stayOpenAfterKick = false;		//Override to keep the door open after kicking Cordy out
	public bool defaultStartDoor = true;		//Determine if this door is the default starting point when playing the specified levels.
	public string toLevel;						//Using this tag will allow a Cordy state to enter
	public string fromLevel;					//Using this tag will allow a Cordy state to leave
	public List<string> fromLevels;				//Use this tag to allow doors to open/close for mult. specific levels
	public CordyPositionFromDoor cordyPositionFromDoor;	//Where Cordy should be placed outside the door
	public bool isGoalDoor = false;				//Override to cause our 'completion of the level'
	public EnterDoorTrigger enterDoorTrigger;	//Object responsible for letting Cordy touch doors

	new public event Callback onOpening;
	new public event Callback onClosing;

	/// <summary>
	/// Hinge fraction: 0 gives 0 degrees and 1 gives 90 degrees. ChangeState works with 1 minus
	/// this value.
	/// </summary>
	float mAmount;
	
	// Extra verification attributes
	BoxCollider mCollider;
	TagTrigger mExitTrigger;
	/// <summary>
	/// Set only by the first KickOutCordy call, which then returns without kicking.
	/// </summary>
	bool mIsReady = false; // disable firing of triggers until placed in idle state
	bool mKickComplete = false;

    Transform mRoot;

	// Hack in-game fix to make sure Cordy only talks about
	// kicking out once at any given time.
	static bool mAnyoneKickingCordyHack = false;

	/// <summary>
	/// Does nothing if already open. Otherwise any running close is cancelled first.
	/// </summary>
	public void Open(Dispatcher sender)
	{
		if(open) { return; }
		
		StopAllCoroutines();
        StartCoroutineWithAutoActivator(ChangeState(true));
	}
	
	public void Close(Dispatcher sender)
	{
		if(!open) { return; }

		StopAllCoroutines();
        StartCoroutineWithAutoActivator(ChangeState(false));
	}
	
	public void KickOutCordy(Dispatcher sender)
	{
		KickOutCordy();
	}

	/// <summary>
	/// Needs Cordy to have a CordyEnterDoor child and needs this door entered. Every early return
	/// happens before input is disabled.
	/// </summary>
	public void KickOutCordy()
	{
		// Get a reference to Cordy and the Door.cs logic
		Cordy cordy = Cordy.instance;
		CordyInput cordyInput = Cordy.input;
		CordyEnterDoor cordyDoorEnter = cordy.GetComponentInChildren<CordyEnterDoor>(true);

		if (cordyDoorEnter == null) {
			kick.vocally(gameObject,"Cannot find EnterDoor logic");
			return;
		}

		// The first call only arms the door; a later call performs the kick.
		if (!mIsReady) {
			mIsReady = true;
			kick.vocally(gameObject,"Not ready to kick out Cordy -- activate me!");
			return;
		}

		if (cordyDoorEnter.enteredDoor != gameObject) {
			kick.vocally(gameObject,"This door has not been properly entered",cordyDoorEnter.enteredDoor);
			return;
		}

			
		// Disable player input while we do the goal sequence;
		// make sure we don't do this multiple times, or we'll
		// get stuck with disabled input!
		cordyInput.enabledInput = false;

		// Compute the masked goal direction vector from the door
		// so we don't make Cordy fall off at an odd Y leveling
		var cordyGoalVector = transform.TransformDirection(new Vector3(1f, 0f, 0f));
		cordyGoalVector.y = 0f;

		PutCordyAtDoor(cordyPositionFromDoor);

		cordyDoorEnter.GetComponent<AutoActivator>().PriActivate(gameObject);
		
		if(!stayOpenAfterKick) {
			cordy.body.velocity = transform.TransformDirection(new Vector3(1, 0.2f, 0));
			// Direction (1, 0.2, 0) scaled by 10 times killOffForce on each axis; killOffForce 3
			// gives (30, 6, 0) before rotation.
			cordy.body.velocity = Vector3.Scale(cordy.body.velocity, new Vector3(10.0f * killOffForce, 10.0f * killOffForce, 10.0f * killOffForce));

			Close(this); // close door behind us... too confusing to escape otherwise
		}
		else {
			// Move in a guaranteed forward direction, placing Cordy past
			// the door plugin collider.
			cordy.body.velocity = cordyGoalVector;
			cordy.FaceMovementDirection(cordy.body.velocity);
			cordy.SetRadius(CordyGameObject.CordyRadiusType.Alternate);
		}

		cordy.stateMachine.EnterState(Cordy.State.Walk);
		
		if(isGoalDoor) {
			mKickComplete = true;
		}
		
		// Ensure that we play a beep so that we don't sound like we messed up
		sfxManager.instance.PlaySharedSfxAt(DTC.instance.beepSfx, this.transform.position);
	}

	/// <summary>
	/// The robot, which this door takes to its destination.
	/// </summary>
	public Cordy AsDestination()
	{
		return Cordy.instance;
	}

	public void PutCordyAtDoor(CordyPositionFromDoor cordyPos)
	{
		// Position Cordy just outside of the door in the requested direction.
		var backOutsideDisplacement = hinge.transform.TransformDirection(new Vector3(1f, 0f, -3.0f));
		backOutsideDisplacement.Normalize();
		backOutsideDisplacement.Scale(new Vector3(3.0f, 3.0f, 3.0f));

		var leftOutsideDisplacement = hinge.transform.TransformDirection(new Vector3(3.0f, 0f, -1.8f));
		leftOutsideDisplacement.Normalize();
		leftOutsideDisplacement.Scale(new Vector3(3.0f, 3.0f, 3.0f));

		var rightOutsideDisplacement = hinge.transform.TransformDirection(new Vector3(3.0f, 0f, 0.6f));
		rightOutsideDisplacement.Normalize();
		rightOutsideDisplacement.Scale(new Vector3(3.0f, 3.0f, 3.0f));


		Vector3 worldPosition;
		switch (cordyPos) {
			case CordyPositionFromDoor.RightFromDoor:
				worldPosition = hinge.position + rightOutsideDisplacement;
				break;
			case CordyPositionFromDoor.LeftFromDoor:
				worldPosition = hinge.position + leftOutsideDisplacement;
				break;
			default:
			case CordyPositionFromDoor.BackFromDoor:
				worldPosition = hinge.position + backOutsideDisplacement;
				break;
		}

		// Keeps Cordy's current height plus 0.1, whatever the hinge height.
		worldPosition.y = Cordy.instance.transform.root.position.y + 0.1f;

		Cordy.instance.transform.root.position = worldPosition;
	}

	public void Open()
	{
		Open(true);
	}

	public void Open(bool playSound)
	{
		// The sound plays only if the door is actually going to change state.
		if(playSound && !open && openSound != null) {
			openSound.Play();
		}
		Open(this);
	}

	public void Close()
	{
		if(open && closeSound != null) {
			closeSound.Play();
		}
		Close(this);
	}

	protected override void Awake()
	{
		base.Awake();
		mCollider = GetComponent<BoxCollider>();
		// mRoot is the hinge; all rotation is applied to it.
		mRoot = hinge;
		SetAmount(open ? 0.0f : 1.0f);
	}

	void Update()
	{
		// The collider is turned on once ready and open, and turned off while not ready and
		// closed.
		if(mIsReady && open && mCollider.enabled == false) {
			mCollider.enabled = true; // wait until movement completes
		}
		else if(!mIsReady && !open && mCollider.enabled == true) {
			mCollider.enabled = false; // disable as soon as we close
		}
	}


	[NotSignal]
	void SetAmount(float u)
	{
		var angles = mRoot.localEulerAngles;
		angles.y = Mathf.Lerp(0.0f, 90.0f, u);
		mRoot.localEulerAngles = angles;
		mAmount = u;
	}

	/// <summary>
	/// opening true opens the door, false closes it. rate is amount per second; the inner loop lasts
	/// Scale/rate seconds, 0.1 s at rate 10 and scale 1.
	/// </summary>
	IEnumerator ChangeState(bool opening)
	{
		var timeType = TimeCategory.Game;
		var rate = this.rate;

		// The body is made non-kinematic every time the door starts moving.
		rigidbody.isKinematic = false;
		while(true) {
			float currentAmount;
			float targetAmount;
			Callback eventCallback;
			if(opening) {
				currentAmount = 1.0f - mAmount;
				targetAmount = 1.0f;
				eventCallback = onOpening;
			}
			else {
				currentAmount = 1.0f - mAmount;
				targetAmount = 0.0f;
				eventCallback = onClosing;
			}

			// While the anchor's parent holds this door, the outer loop keeps running instead of
			// ending after one pass.
			bool didOverride = false; // if did override, then the anchor is active and we keep stepping
			if(CordyAnchorTransform.instance != null) {
				didOverride = CordyAnchorTransform.instance.anchor.parent.GetComponentInChildren<Door>() == this ? true : false;
				if (didOverride)
					CordyAnchorTransform.instance.GoToTransform(Cordy.instance.transform.root, this.transform, TimeCategoryHack.Scale(TimeCategory.Game) * 0.75f);
			}


			// The door is modeled at its maximum-open state by default,
			// so we track the 'open' amount as the opposite of 'how close
			// to closed' we are, with 0f = fully opened, 1f = fully closed.
			if(Mathf.Abs(currentAmount - targetAmount) < Mathf.Epsilon) {
				// The target is reached. If this is the start door, Cordy is placed and input is
				// disabled once.
				open = opening;
				if(defaultStartDoor) {
					Cordy cordy = Cordy.instance;
					CordyInput input = Cordy.input;
					cordy.body.velocity = new Vector3(0.0f, 0.0f, 0.0f);
					cordy.transform.root.position = transform.position + (transform.right * 0.5f);
					
					// Assume normal radius at start of door sequence; early door open/closing
					// blocks can get us out of the loop.
					cordy.SetRadius(CordyGameObject.CordyRadiusType.Normal);
					
					// Requires this door to have a child that has its own child.
					Transform start = transform.GetChild(0).GetChild(0);
					cordy.transform.root.forward = new Vector3(start.transform.forward.x, 0f, start.transform.forward.z);
					
					// Disable player input while we do the sequence; will be unpaused
					// at onStepDoorToPosition where we move just past the door
					input.enabledInput = false;
					
					// We don't need the door prior to this level anymore
					defaultStartDoor = false;
				}
				if(!didOverride) yield break;
			}

			if(eventCallback != null) {
				eventCallback(this);
			}

			var recentTime = TimeCategoryHack.Cache(timeType);
			var maxAmount = TimeCategoryHack.Scale(timeType) / rate;
			while(recentTime.Update() < maxAmount)
			{
				if(currentAmount > targetAmount) {
					// Moves rate*dt per frame, clamped at the target; rate 10 and dt 0.016 gives
					// 0.16.
					currentAmount -= rate * recentTime.deltaTime;
					if(currentAmount <= targetAmount) {
						currentAmount = targetAmount;
					}
				}
				else {
					currentAmount += rate * recentTime.deltaTime;
					if(currentAmount >= targetAmount) {
						currentAmount = targetAmount;
					}
				}

				// Convert the 'open' amount back into the hinge amount
				SetAmount(1.0f - currentAmount);
				yield return null;
			}

			// The time for a full swing is up, so the hinge lands on the target and the next
			// pass finishes.
			SetAmount(1.0f - targetAmount);
			if(CordyAnchorTransform.instance != null) yield return null;
		}
	}


}
