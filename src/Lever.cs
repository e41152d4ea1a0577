using UnityEngine;

[AddComponentMenu("Gameplay/Lever")]
[RequireComponent(typeof(TouchableFX))]
public class Lever : Dispatcher
{
	public const float kEpsilon = 0.001f; // We consider reaching almost-forward or backward as complete

	public float initialPosition = 0.5f;     // [0.0f, 1.0f] for lever-forward or lever-back alignment on startup
	public bool autoEnableInput = false;     // Whether to enable input automatically at start
	public float fovDegrees = 30.0f;         // Angular motion of the lever
	public bool doEasing = false;            // Whether to ease lever-back when released
	public float easing = 0.0f;              // Optional easing distance

	float mTarget = 0.5f;
	float mAmount;
	bool mIsFlipped;
	bool mEnabled;
	
	Transform mRotor;
	Transform mHandle;
	
	SphereCollider mSphere;
	TouchRef mCurrentTouch;

	TouchableFX mEffects;

	new public event Callback onDragStarted;
	new public event Callback onDragEnded;
	new public event Callback onFlipRight;
	new public event Callback onFlipLeft;

	// External callbacks
	public void ReturnToInitialPosition(Dispatcher dispatcher)
	{
		// Use this callback to force the lever back to the default state; will show as an animated move
		if(doEasing)
		{
			// With easing, only the target moves and Update animates toward it. Without easing,
			// both values snap at once.
			mTarget = initialPosition;
		}
		else
		{
			mAmount = initialPosition;
			mTarget = initialPosition;
		}
	}
	
	public void EnableInput(Dispatcher dispatcher)
	{
		mEnabled = true;
	}
	
	public void DisableInput(Dispatcher dispatcher)
	{
		mEnabled = false;
		// Dropping the touch stops handle tracking right away.
		mCurrentTouch = null;
	}
	
	void Start()
	{
		mRotor = transform.GetChildTransform(PrefabProp.Rotor);
		mEffects = GetComponent<TouchableFX>();
		mAmount = initialPosition;
		mTarget = initialPosition;
		mEnabled = autoEnableInput;
	}

	// Update is called once per frame
	void Update()
	{

		// Clamped every frame, so targets outside 0 to 1 are pinned to the range.
		mTarget = Mathf.Clamp(mTarget, 0.0f, 1.0f);
		if (Mathf.Abs(mTarget - mAmount) > 10000.0f* float.Epsilon) {
			var delta = mTarget - mAmount;
			// Moves 10% of the remaining gap each frame; from 0 toward 1 that gives 0.1, 0.19,
			// 0.271.
			mAmount += delta * 0.1f; // a 'mix value' lerp towards the end point
		}
		// Amount 0 gives +fov, 1 gives -fov, and 0.5 leaves the lever upright.
		mRotor.localRotation = Quaternion.AngleAxis(Mathf.Lerp(+fovDegrees, -fovDegrees, mAmount), Vector3.right);

		// Only perform expensive computations if we have a touch point
		if(!ReferenceEquals(mCurrentTouch, null))
		{
			Vector3 endPoint = mEffects.ConvertTouchToLocalPoint(mCurrentTouch);
			// The handle sits 3 units below the touch point in local space.
			mHandle.localPosition = endPoint - Vector3.up * 3.0f;
		}
	}

	void OnDestroy()
	{

	}

	void OnTouchEnd(TouchRef touch)
	{
	}

	// Event for flips
	void CheckFlipped()
	{
	}
}
