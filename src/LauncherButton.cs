using UnityEngine;

[AddComponentMenu("Gameplay/Launch Pad")]
public class LauncherButton : Dispatcher, IPressable
{
	public Transform launchTarget;              // Target to which we should launch Cordy
	public float launchHeight;                  // Custom height towards which we should launch the ball
	public float launchSpeed = 7.0f;     	    // Speed at which Cordy draws towards the target
	public bool useCustomCameraAttribs = false;
	public CordyCamera.Attribs customCameraAttribs;	// Experimental Override customCameraAttribs
	public Transform buttonCap;                 // Visual button cap
	public float extendDistance;                // Distance to drive button cap (local -Y)
	public float extendTime = 0.5f;             // Time to drive button cap to depressed position
	public float retractDelay = 3.0f;           // Time to wait before raising button cap again
	public float retractTime = 2.0f;            // Time to raise button cap to idle position
	
	CordyCamera mCamera;
	SharedSoundFX mSfx = null;
	bool mPressed = false;

	new public event Callback onPressed;

	// Use this for initialization
	void Start()
	{
		mCamera = Cordy.instance.camera;
	}
	
	// External event
	void InitiateLaunch(Dispatcher sender)
	{
		// Find controllers
		Cordy cordy = Cordy.instance;
		CordyFreefall freefall = cordy.freefall;
		
		// Trigger effects
		var pos = transform.position;
		sfxManager.instance.PlaySharedSfxAt(DTC.instance.launchSfx, pos);
		Spawn(PFX.Button.Launch, pos, transform.rotation);
		
		// Disable normal state machine
		cordy.stateMachine.DeferEnterState(Cordy.State.FreefallShot);
		
		// Cache original values
		float speed = cordy.body.velocity.magnitude;
		
		// Cancel the initial speed
		if(!Mathf.Approximately(speed, 0.0f))
		{
			cordy.AccumulateVelocity(-cordy.body.velocity.normalized*speed);
		}
		
		// Each boost is (value - Fast) / Top * Bonus above Fast, and 0 otherwise.
		float radialBoost = ((launchSpeed > Cordy.Clamp.Fast) ? ((launchSpeed - Cordy.Clamp.Fast) / Cordy.Clamp.Top * Cordy.Clamp.Bonus) : 0.0f);
		float velocityBonus = ((speed > Cordy.Clamp.Fast) ? ((speed - Cordy.Clamp.Fast) / Cordy.Clamp.Top * Cordy.Clamp.Bonus) : 0.0f);
		
		// Launch in the same direction that be currently face when starting, minus a bit of inclination as we will be going up
		Vector3 facing = cordy.transform.forward;

		// Horizontal facing only; y is zeroed before normalising.
		cordy.freefall.moveDir = new Vector3(facing.x, 0f, facing.z);
		cordy.freefall.moveDir.y = 0.0f;
		cordy.freefall.moveDir.Normalize();
		cordy.freefall.launchYThreshold = launchHeight;
		freefall.speed = launchSpeed;
		
		//Give it the extra boost if Cordy is going fast!
		freefall.speed += radialBoost + velocityBonus;
	}
	
	public void Press(Dispatcher sender)
	{
		const float kLatitudeAssistedSpinE = 20.0f;
		const int kPosAdherenceOffsYMin = -5;
		const int kPosAdherenceOffsYMax = 2;
		
		// Asserted even when the button is disabled or Cordy is in another state.
		assert.AreNotEqual(null, launchTarget, "No target is specified, cannot launch cordy!");
		
		// Do a preliminary check to make sure
		//We aren't already disabled.
		if(!enabled)
		{
			return;
		}
		
		// Check to make sure Cordy is using physics ball state
		var cordy = Cordy.instance;
		// Launches only from the Physics state.
		if(cordy.state != Cordy.State.Physics)
		{
			return;
		}
		
		//Spawn the matching effect at Cordy's position
		const float nearClampDistance = 15.0f;
		// FX spawn when Cordy has no clamping object or is more than 15 units from it.
		if(cordy.clampingObject == null ||
		   (cordy.clampingObject != null && Vector3.Distance(cordy.transform.position, cordy.clampingObject.transform.position) > nearClampDistance))
		{
			// The yaw of the rotation from the pad's up to Cordy's velocity picks Spin (20 or
			// more) or Boost.
			float headingMinLatitudeAngle = Quaternion.FromToRotation(transform.up, cordy.body.velocity).eulerAngles.y;
			if(headingMinLatitudeAngle >= kLatitudeAssistedSpinE)
				Spawn(PFX.BLE.Spin, cordy.transform.position, Quaternion.identity);
			else
				Spawn(PFX.BLE.Boost, cordy.transform.position, Quaternion.identity);
		}
		
		// Move Cordy in the direction of the target.
		// We must do this ahead of time so the launchPad does not constrain Cordy
		// as he jumps through.
		
		Vector3 directionalMixVectorToTarget = launchTarget.position - cordy.body.position + (Vector3.up*launchHeight);
		// Keeps Cordy's world y while x and z come from the target offset.
		Vector3 directionalMixVectorToVelTarget = cordy.body.transform.position;
		
		directionalMixVectorToVelTarget.x = directionalMixVectorToTarget.x;
		directionalMixVectorToVelTarget.z = directionalMixVectorToTarget.z;
		
		// Cordy moves only when more than 1 unit away, by 2 - (-5) = 7 units along the normalised
		// sum.
		if ((directionalMixVectorToTarget.magnitude > 1.0f)) {
			directionalMixVectorToVelTarget = Vector3.Normalize(new Vector3(directionalMixVectorToVelTarget.x, 0f, directionalMixVectorToVelTarget.z));
			
			Vector3 directionalMixVectorToTransform =  Vector3.Normalize(directionalMixVectorToVelTarget + directionalMixVectorToTarget)*(kPosAdherenceOffsYMax - kPosAdherenceOffsYMin);
			
			cordy.body.transform.position = cordy.body.position + directionalMixVectorToTransform;
		}
		
		if(onPressed != null) {
			onPressed(this);
		}
	}

	public void Press()
	{
		Press(this);
	}

	/// <summary>
	/// Places the named effect prefab from Resources (PFX/group/name), if there is one.
	/// </summary>
	void Spawn(System.Enum effect, Vector3 position, Quaternion rotation)
	{
		var prefab = Resources.Load("PFX/" + effect.GetType().Name + "/" + effect);
		if (prefab) {
			Instantiate(prefab, position, rotation);
		}
	}

	public bool CanPress(Collision presserCollision)
	{
		return enabled && Cordy.instance.state == Cordy.State.Physics;
	}

	public bool ShouldDisableOnPress()
	{
		return false;
	}
}
