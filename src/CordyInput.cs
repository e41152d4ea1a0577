/*
 * Turns keyboard, axis and touch input into a move direction each frame. Update adds the
 * Horizontal axis, the arrow and A/D keys and a held touch, clamps the sum to -1..1 and derives
 * the left and right flags, forcing zero while input is disabled. Jump and start presses are
 * polled directly, and UpdateCache reports changes in input permission.
 */
using UnityEngine;



public class CordyInput : MonoBehaviour {
	
    public float moveTouchAreaPercent;
    
    private Cordy mCordy;
    private CordyHang mHang;
    private CordyJump mJump;
    private CordyPull mPull;
    private TouchRef mCurrentTouch;
    private MetagameHelper mMeta;
    private ITouchable mCachedBestTouchTarget;
    private float lastNonzeroSelectionTwist;
	private float prevVerticalAxis;

	public bool enabledInput = true;
	[HideInInspector]
	public float moveDirection;
	[HideInInspector]
	public bool left, right;

	public bool isUserInputDisabled {
		get { return !enabledInput; }
	}

	private bool mCachedCanInput = true;

	public bool CanInput() {
		return enabledInput;
	}

	/// <summary>
	/// Re-reads the cached input permission; true when it changed since the last call.
	/// </summary>
	public bool UpdateCache(CachedAffectorUpdateType type) {
		// The type argument is not read. For example, after DisableInput the next call returns
		// true, then false until input is enabled again.
		bool canInput = CanInput();
		bool changed = canInput != mCachedCanInput;
		mCachedCanInput = canInput;
		return changed;
	}

	/// <summary>
	/// Drops the held move touch and the current direction.
	/// </summary>
	public void DoZeroDirectionAccel() {
		// The touch is forgotten and the still-held finger is not adopted again; only a new touch
		// beginning in the move area can steer.
		mCurrentTouch = null;
		moveDirection = 0f;
		left = right = false;
	}

	/// <summary>
	/// The input of the running platform; touch and keys share this one.
	/// </summary>
	public CordyInput PlatformInput() {
		return this;
	}

	public CordyInput Instance() {
		return this;
	}

	public bool DoPull() {
		return left || right;
	}

	public bool IsLeft() {
		return left;
	}

	public bool DoJump() {
		// Reads the held state, so it is true on every frame while the key or button is down.
		return Input.GetKey(KeyCode.Space) || Input.GetButton("Jump");
	}

	public bool PressedStart() {
		// Any touch that began this frame counts, as does Return pressed this frame.
		foreach (var touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) return true;
		}
		return Input.GetKeyDown(KeyCode.Return);
	}

	public void EnableInput(Dispatcher sender) {
		enabledInput = true;
	}

	public void DisableInput(Dispatcher sender) {
		enabledInput = false;
	}

	private void OnCordyStarted(Cordy c) {
		mCordy = c;
		if (GameObjectManager.Instance != null) {
			// Registers only when a GameObjectManager exists.
			GameObjectManager.Instance.cordyBehaviorEngagementEventsManager.mCordyBehaviorEngagementEvents.Add(this);
		}
	}

	private void Update() {
		float dir = Input.GetAxis("Horizontal");
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) dir -= 1f;
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) dir += 1f;

		// A touch that begins in the move area steers toward its side of the screen until it lifts.
		foreach (var touch in Input.touches) {
			// Adopted only when no touch is held and the touch began below moveTouchAreaPercent
			// percent of the screen height, measured from the bottom. For example, 30 on a
			// 1000-pixel screen accepts y below 300.
			if (mCurrentTouch == null && touch.phase == TouchPhase.Began && touch.position.y < Screen.height * moveTouchAreaPercent * 0.01f) {
				mCurrentTouch = new TouchRef(touch);
			}
			if (mCurrentTouch != null && touch.fingerId == mCurrentTouch.fingerId) {
				mCurrentTouch.position = touch.position;
				if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					OnTouchEnd(mCurrentTouch);
				}
			}
		}
		if (mCurrentTouch != null) {
			dir += (mCurrentTouch.position.x < Screen.width * 0.5f) ? -1f : 1f;
		}

		// The sources add up before clamping: axis 0.4 plus the right arrow gives 1.4, which
		// clamps to 1, and left and right keys together cancel. A held touch keeps being tracked
		// while input is disabled.
		moveDirection = enabledInput ? Mathf.Clamp(dir, -1f, 1f) : 0f;
		left = moveDirection < 0f;
		right = moveDirection > 0f;
	}

	private void OnTouchEnd(TouchRef touch) {
		if (touch == mCurrentTouch) {
			mCurrentTouch = null;
		}
	}

}
