/*
 * Extends CharacterFX for the character. It keeps the facial-expression textures, a reference to
 * each controller component, and the animation states played through an AnimationPlayer: move
 * blends, aim states and single states. OnControllerDidChange has the signature of Cordy's
 * controller-change event, and OnCordyStarted has the signature of the start message Cordy
 * broadcasts. The per-frame Update sits beside separate update helpers for walking, falling,
 * jumping, gathering, throwing, swinging and pulling.
 */
using UnityEngine;

public class CordyFX : CharacterFX {

	[System.Serializable]
	public class FacialExpressions {

		public Texture2D walk;
		public Texture2D run;
		public Texture2D pullUp;
		public Texture2D falling;

	}

	public FacialExpressions faces;
    public float maxGroundDistanceForMoveAnimation;
    public float landingAnimationDistance;
    public LightningController lightningPrefab;

	[System.NonSerialized]
	public bool disableWalkFX;
	/// <summary>
	/// Set by a scripted sequence that steers the rig itself through rigBank (degrees).
	/// </summary>
	[System.NonSerialized]
	public bool block;
	/// <summary>
	/// Bank angle in degrees, read together with the block flag described above.
	/// </summary>
	[System.NonSerialized]
	public float rigBank;




	Cordy mCordy;
    CordyWalk mWalk;
    CordyHang mHang;
    CordyJump mJump;
    CordyGather mGather;
    CordyThrow mThrow;
    CordyEnterDoor mEnterDoor;
    
    AnimationPlayer mPlayer;

    MoveState mMoveState;
    MoveState mPushMove;
    MoveState mPullMove;
    
    AimState mShootAim;
    AimState mChargeAim;
    AimState mRetractAim;
    
    /// <summary>
    /// A Unity AnimationState, unlike the IAnimationState fields that follow it.
    /// </summary>
    AnimationState mIdleState;
    IAnimationState mJumpState;
    IAnimationState mHangState;
    IAnimationState mClimbState;
    IAnimationState mFallState;
    IAnimationState mLandState;
    IAnimationState mSkidState;
    IAnimationState mPullSkid;
    IAnimationState mPushSkid;
    IAnimationState mPush;
    IAnimationState mSuperJump;
    IAnimationState mUltraJump;
    IAnimationState mLongJump;
    IAnimationState mBalance;
    IAnimationState mSpin;
    IAnimationState mSwing1;
    IAnimationState mSlideL;
    IAnimationState mSlideR;
    IAnimationState mLaunched;
    
    ClipState mGetAppState;
    
    Cordy.InputDirection mLastInputDirection = Cordy.InputDirection.None;
	bool mIsShowingLifting;

	void OnCordyStarted(Cordy c) {
      
    }

	void OnBeginSwing() {

	}

	void OnBeginCharge() {

	}

	void OnHangChoice(CordyHang.Choice choice) {
	
	
	}

    void OnControllerDidChange(ICordyController prev, ICordyController next) {

	}

	void Update () {
		
	}

	void UpdatePullAnimation() {

	}

    /// <summary>
    /// The flag is passed by ref, so the caller's useDefaultIdleWeight can be changed here.
    /// </summary>
    void UpdateSwingAnimation(ref bool useDefaultIdleWeight) {
	
	}

	void UpdateWalkAnimation() {

	}

	void FaceInputFacing() {
		
	}

	void UpdateFallAnimation() {
		
	}
	
	void UpdateJumpAnimation() {

	}

	void UpdateGatherAnimation() {

	}

	void UpdateThrowAnimation() {

	}
}
