using UnityEngine;



/// <summary>
/// Turns touches and axes into Cordy input.
/// </summary>
public class CordyInput : MonoBehaviour {
	
    /// <summary>
    /// Portion of the screen reserved for move touches.
    /// </summary>
    public float moveTouchAreaPercent;
    
    private Cordy mCordy;
    private CordyHang mHang;
    private CordyJump mJump;
    private CordyPull mPull;
    private TouchRef mCurrentTouch;
    private MetagameHelper mMeta;
    private ITouchable mCachedBestTouchTarget;
    /// <summary>
    /// Last nonzero twist, kept so selection holds when twist returns to zero.
    /// </summary>
    private float lastNonzeroSelectionTwist;
	/// <summary>
	/// Previous axis value, used to detect new presses.
	/// </summary>
	private float prevVerticalAxis;


	public void EnableInput(Dispatcher sender) {

	}

	public void DisableInput(Dispatcher sender) {

	}

	private void OnCordyStarted(Cordy c) {

	}

	private void Update() {

	}

	private void OnTouchEnd(TouchRef touch) {

	}

}
