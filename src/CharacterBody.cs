using UnityEngine;

public class CharacterBody : PlaneBody
{
	
	/// <summary>
	/// About 0.707. Ground normals steeper than 45 degrees fall outside this cosine.
	/// </summary>
	public static float kShallowGroundFovCos = Mathf.Cos(45.0f * Mathf.Deg2Rad); // cosine of 45 degrees

	// Casting specifics for shortcuts
	public const float kCastSlop = 0.25f;
	public const float kGroundSlop = 0.1f;
	public const float kGroundCastDistance = 1.8000001f;
	public const float kWhiskerCastDistance = 0.79999995f;
	public const float kSnapDistance = 0.4f;
	public const float kGroundedTimeWindow = 0.1f;
	
	/// <summary>
	/// This field is static, so every CharacterBody shares one value.
	/// </summary>
	public static float kGroundFovCos = 0; // value changes based on ground slope
												// can read this to know what slopes you're standing on
	
	protected bool mGrounded = false;		// Grounded if hittest ground, plus small time window
	protected Rigidbody mGroundBody = null; // ground body; contains translation of grounded velocity
	protected float mGroundDistance = 0;	// distance to the ground
	protected float mTimeSinceGrounded = 0; // manage time window

	protected bool mTryEdgeStick = false;
	protected bool mJustDidEdgeStick = false;
	protected bool mJustTriedEdgeStick = false;
	protected float mTimeSinceEdgeStick = 0;
	
	// Cache sensor and layer masks
	Sensor mNeigh;
	int mLayerMask;

	public bool isGrounded
	{
		get { return mGrounded; }
	}

	protected override void Awake()
	{
		// Default raycast layers minus this object's own layer, so casts never hit the character
		// itself.
		mLayerMask = Physics.DefaultRaycastLayers & ~(1 << gameObject.layer);
		base.Awake();
	}

	// Ground is a surface below within kGroundCastDistance whose normal lies within the shallow ground cone;
	// after losing it, the body still counts as grounded for kGroundedTimeWindow.
	public virtual void UpdateGrounded()
	{
		RaycastHit hit;
		if (Physics.Raycast(transform.position, Vector3.down, out hit, kGroundCastDistance, mLayerMask) && hit.normal.y >= kShallowGroundFovCos)
		{
			mGrounded = true;
			mGroundBody = hit.rigidbody;
			mGroundDistance = hit.distance;
			mTimeSinceGrounded = 0;
		}
		else
		{
			mTimeSinceGrounded += Time.fixedDeltaTime;
			if (mTimeSinceGrounded > kGroundedTimeWindow)
			{
				mGrounded = false;
				mGroundBody = null;
			}
		}
	}
}
