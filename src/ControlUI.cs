/*
 * Turns touches into on-screen button presses for Cordy and keeps those buttons in step with her
 * abilities and the phone's slide state. The touch handlers decide which TouchRef owns each entry
 * of mButtons. Update then advances each button's PressAnimationState, resets everything on bad
 * multitouch, calls Fire for the button names and runs the pulse animations. The State* methods
 * switch mState and share the flash and pulse flags that Update and DoProgrammaticAnimations read.
 * Buttons are structs in an array, so each edit goes through the array element or through a copy
 * that is stored back.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ControlUI : MonoBehaviour
{
    // Shrink effective target widths for slide toggle and arrows buttons
    public const float extraTouchRangeFactor = 0.5f;

    /// <summary>
    /// These give readable arguments to ForceControlModeViaUpdateCallForControls, as used in
    /// DoFlash and Update.
    /// </summary>
    private const bool SHOW = true;
    private const bool HIDE = false;

    private static ControlUI sInst;
    public bool canBuyLevel = false;

    public bool DBG_IsSlideOpen = false;
    /// <summary>
    /// Holds the slide state that Update last read from JavaHelper.IsSlideOpen.
    /// </summary>
    static bool DBG_savedIsSlideOpen = false;

    /// <summary>
    /// Hiding turns multitouch off and marks every button unpressable, and showing undoes both.
    /// mTouch and mPressed are not changed here.
    /// </summary>
    public void SetControlsHiddenState(bool hideControls)
    {
        enableMultitouch = !hideControls;

        if (hideControls)
        {
            // Disable all buttons
            for (int index=0; index < mButtons.Length; index++)
            {
                // Button is a struct, so the copy is changed and then stored back; without the
                // store the array would keep the old flag.
                ControlUI.Button button = mButtons[index];
                button.mInputPressable = false;
                mButtons[index] = button;
            }
        }
        else
        {
            // Re-enable all buttons
            for (int index=0; index < mButtons.Length; index++)
            {
                ControlUI.Button button = mButtons[index];
                button.mInputPressable = true;
                mButtons[index] = button;
            }
        }
    }

    private Anim mArrows;

    private Cordy mCordy;
    private CordyInput mCordyInput;
    private CordyJump mJump;
    private CordyHang mHang;
    private CordyPull mPull;

    /// <summary>
    /// mButtons is indexed by casting these values, as in mButtons[(int)ButtonName.JumpJ], which is
    /// index 3. Update fires every name except NullButton.
    /// </summary>
    public enum ButtonName
    {
        NullButton = 0,
        WalkL,
        WalkR,
        JumpJ,
        GrabA,
        PushL,
        PushR,
        PullL,
        PullR,
        PullUpLJ,
        PullUpRJ,
        DropA,

        HighlightL,
        HighlightR,
        HighlightA,
        HighlightJ,

        HintL,
        HintR,
        HintA,
        HintJ,

        EnterDoorA,
        ShootCordA,
        ThrowA,
    }

    /// <summary>
    /// This is the number of ButtonName values, 23 counting NullButton.
    /// </summary>
    private static int cTypeCount = System.Enum.GetValues(typeof(ButtonName)).Length;

    /// <summary>
    /// Update moves Released and Pressing buttons to Releasing once the press is gone. It sends a
    /// held PushL or PushR from Pressed to Releasing, and a pending flash turns one Releasing
    /// button back to Pressing.
    /// </summary>
    public enum PressAnimationState
    {
        Released = 0,
        Pressing,
        Pressed,
        Releasing,
    }

    /// <summary>
    /// mTouch is the finger that owns the button, mPressed is whether it counts as pressed, and
    /// mInputPressable is whether touches may press it at all.
    /// </summary>
    private struct Button
    {
        public ButtonName mName;

        public AnimLayer mLayer;
        public Sprite mSprite;

        public PressAnimationState mPressAnimationState;
        public bool mInputPressable;
        public bool mPressed;

        public TouchRef mTouch;
        public bool mHackForNexusOne;

        public bool mWasVisible; // Used to queue the pressed animation when a button becomes visible
        /// <summary>
        /// When set, a touch that finds the button not yet visible unpresses it and resets it to
        /// Released. When clear, such a touch is only dropped.
        /// </summary>
        public bool mDisallowPressOnAppearance;
    }

    private Button[] mButtons;
    /// <summary>
    /// Holds touches queued for cancellation. HandleCanceledInput ends and clears them each frame,
    /// and a loss of input clears the list without ending them.
    /// </summary>
    private List<TouchRef> mCanceledTouch;

    public enum State
    {
        Disabled = 0,
        Standard,
        CanGrabR,
        CanGrabL,
        GrabR,
        GrabL,
        HangL,
        HangR,
        Flash,
        CanBuyLevel,
        CanEnterDoor,
        CanThrow,
        CanShoot,
        CanDetach
    }

    /// <summary>
    /// Written by the State* methods; several of them compare their argument against the value held
    /// here before changing it.
    /// </summary>
    public State mState;

    /// <summary>
    /// Set by the hang, grab and can-grab state methods. In a jump pulse it picks which pull-up
    /// button plays Press.
    /// </summary>
    private Cordy.InputDirection mDirection;
    /// <summary>
    /// Reset to zero by StateFlash, and by StateStandard when its argument is CanDetach.
    /// </summary>
    private int mJumpHeldCount;
    private int mActionHeldCount;
    /// <summary>
    /// Raised by state changes that call for a flash. The first button that Update finds in
    /// Releasing consumes it and replays Pressing.
    /// </summary>
    private bool mDoFlash;
    private float animTimer;

    /// <summary>
    /// True while a pulse animation runs. DoProgrammaticAnimations starts and ends it, and several
    /// state methods clear it.
    /// </summary>
    private bool mDoingPulse;
    private PulseType mPulseType;
    /// <summary>
    /// Counts the outstanding EnablePulse calls for the current mPulseType.
    /// </summary>
    private int mExternalPulseCount;

    /// <summary>
    /// Set by the touch handlers when a usable button is pressed with no owning touch. Update then
    /// resets every button, and no pulse starts while the flag is set.
    /// </summary>
    private bool mBadMultiTouch;

    // This mode has the touch input always enabled and ignores the state of the slide toggle button and the location of the arrows UI
    private bool mNoAutoHideMode = false;

    /// <summary>
    /// True while the slide is open, which hides the buttons. Update refreshes it each frame unless
    /// mNoAutoHideMode is on.
    /// </summary>
    private static bool mOpenPhoneHiddenButtons;
    /// <summary>
    /// Compared against the slide state: with true, the buttons show only while the slide is
    /// closed.
    /// </summary>
    private static bool SHOW_UNLESS_OPEN = true;

    public enum PulseType
    {
        Action,
        Movement,
        Jump,
    }

    private static bool UpdatePhysicalPhoneStatus_isFirstTime = true;
    /// <summary>
    /// The guard flag is static, so the body runs once per process and seeds the slide state from
    /// saved progress.
    /// </summary>
    private void UpdatePhysicalPhoneStatus_InitIfFirstTime()
    {
        if (!UpdatePhysicalPhoneStatus_isFirstTime) return;

        // Get initial state based on last unity run time info saved in files in Cry
        mOpenPhoneHiddenButtons = !Game.Instance.Progress.outsideOfPhysicalPhoneMode;
        UpdatePhysicalPhoneStatus_isFirstTime = false;
    }

    private static bool wasSlideOpen = false;
    /// <summary>
    /// Vibrates if the quality setting asks for it, then clears canBuyLevel, stops Cordy's input
    /// acceleration and hides the controls.
    /// </summary>
    public void DoFlash(Dispatcher sender)
    {
        if (QualitySettingsManager.qualitySettings.useButtonPressVibration) {
            // skip I phone only check because android is same
            {
                // The vibration is skipped when no system call handler is available.
                AndroidSystemCallHandler systemHandler = GameObjectManager.Instance.androidSystemCallHandler;
                if (systemHandler != null)
                {
                    systemHandler.DoAndroidVibratePressImpact();
                }
            }
        }

        canBuyLevel = false; // controlled by CanBuyLevel()

        // force Cordy to walk stopped in her current direction to avoid continuing a walk or pull after lost input control
        if (mCordyInput != null) {
            mCordyInput.DoZeroDirectionAccel();
        }

        // hide the controls while it's a cutscene to avoid touch inputs and no arrows leaving the control screen stuck
        ForceControlModeViaUpdateCallForControls(HIDE);
        // Only when wasSlideOpen is set does this reset the slide flags, restore the time slider
        // and refresh the HUD slide.
        if (wasSlideOpen)
        {
            wasSlideOpen = false; // reset
            mOpenPhoneHiddenButtons = false; // restore it to closed
//Restore what timeSlider was showing how so PhysPhone manager can work...
            TimeController.Instance.SetTimeSlider(true);

//When coming back, possible to forget slider openness unless updated here... so update it...
            HUD.Instance.DoUpdateSlideAndAnyHUDUnderIfOpen(false); // this would be bad timing to have update HUD
        }
    }

    /// <summary>
    /// Fires the button's name once if it was pressed, so the release gets reported, and clears the
    /// touch either way. Pass ref mButtons[i] to change the stored element, or pass a copy and
    /// store it back afterwards.
    /// </summary>
    private void ReleaseButton(ref Button btn)
    {
        if (btn.mPressed)
        {
            btn.mPressed = false;
            Fire(btn.mName);
        }

        btn.mTouch = null;
    }
    /// <summary>
    /// A touch inside a button no touch owns can claim it.
    /// </summary>
    private void OnTouchEnd(TouchRef touch)
    {
        // Every button is checked against this touch, so one ending touch can both claim free
        // buttons and release the one it owned.
        for (int i = 0; i < mButtons.Length; ++i)
        {
            Button btn = mButtons[i];

            // A button is usable if it is pressable or may press on appearance. It must also be
            // unowned, have a sprite, and contain the touch within its layer's area scaled by
            // extraTouchRangeFactor.
            if ((btn.mInputPressable || !btn.mDisallowPressOnAppearance) && btn.mTouch == null && btn.mSprite != null && btn.mLayer.Contains(touch, extraTouchRangeFactor))
            {
                // A visible, pressable button becomes pressed, is owned by this touch and starts
                // its Pressing animation.
                if (btn.mWasVisible && btn.mInputPressable)
                {
                    btn.mPressed |= btn.mInputPressable;
                    btn.mPressAnimationState = PressAnimationState.Pressing;
                    btn.mTouch = touch;
                    btn.mHackForNexusOne = btn.mInputPressable;
                }
                else if (!btn.mDisallowPressOnAppearance)
                {
                    btn.mTouch = null;
                }
                else
                {
                    btn.mTouch = null;
                    btn.mPressed = false;
                    btn.mPressAnimationState = PressAnimationState.Released;
                }
                // The edited copy is stored back into the array.
                mButtons[i] = btn;
            }
            else if (btn.mTouch == touch)
            {
                // The touch that holds this button has ended: the button lets it go.
                ReleaseButton(ref btn);
                mButtons[i] = btn;
            }

            // A usable button left pressed with no owner marks bad multitouch. The flag only
            // accumulates here, and Update clears it.
            if (btn.mInputPressable || !btn.mDisallowPressOnAppearance)
            {
                mBadMultiTouch |= btn.mTouch == null && btn.mPressed;
            }
        }
    }

    /// <summary>
    /// Handles a finger that already owns a button, with the same margin as OnTouchEnd.
    /// </summary>
    private void OnTouchMove(TouchRef touch)
    {
        for (int i = 0; i < mButtons.Length; ++i)
        {
            Button btn = mButtons[i];
            // Both flags are taken before anything changes in this pass, so the checks below see
            // the state from before the move.
            bool wasPressAnimationPlaying = (btn.mPressAnimationState == PressAnimationState.Pressing
                                             || btn.mPressAnimationState == PressAnimationState.Pressed);
            // Alpha comes from the sprite, or else from the layer. With neither, the button counts
            // as not transparent.
            bool wasZeroAlpha = (btn.mSprite != null ? btn.mSprite.GetAlpha() == 0f
                                 : (btn.mLayer != null ? btn.mLayer.GetAlpha() == 0f : false));

            // Only the button this touch already owns is updated.
            if ((btn.mInputPressable || !btn.mDisallowPressOnAppearance) && btn.mTouch == touch && btn.mSprite != null)
            {
                // drag finger onto button -or- comes back into visible range
                btn.mPressed = btn.mLayer.Contains(touch, extraTouchRangeFactor);

                // The animation restarts only for a new press on a button that is neither
                // animating already nor fully transparent.
                if (btn.mPressed && !wasPressAnimationPlaying && !wasZeroAlpha)
                {
                    btn.mWasVisible = btn.mSprite.GetAlpha() > 0.0f;
                    if (btn.mWasVisible)
                    {
                        btn.mPressAnimationState = PressAnimationState.Pressing;
                    }
                    else if (!btn.mDisallowPressOnAppearance)
                    {
                        btn.mTouch = null;
                    }
                    else
                    {
                        btn.mTouch = null;
                        btn.mPressed = false;
                        btn.mPressAnimationState = PressAnimationState.Released;
                    }
                }
                mButtons[i] = btn;
            }

            if (btn.mInputPressable || !btn.mDisallowPressOnAppearance)
            {
                // Same accumulation rule as in OnTouchEnd.
                mBadMultiTouch |= btn.mTouch == null && btn.mPressed;
            }
        }
    }


    private void HandleCanceledInput()
    {
        if (mCanceledTouch.Count > 0)
        {
            for (int i = 0; i < mCanceledTouch.Count; ++i)
            {
                var touch = mCanceledTouch[i];
                // Each canceled touch is ended like a lifted finger before it goes back to the
                // pool, because OnTouchEnd compares it by reference with each button's owner.
                OnTouchEnd(touch);
                Input.ReturnTouchToPool(touch);
            }
            mCanceledTouch.Clear();
        }
    }

    void Update()
    {
        // Touches are read, and canceled ones ended, before any button state moves on this frame.
        ReadTouches();
        HandleCanceledInput();

        // Unless mNoAutoHideMode is on, the slide state decides whether the controls show.
        if (!mNoAutoHideMode)
        {
            UpdatePhysicalPhoneStatus_InitIfFirstTime();

            //Game logic wants to hide/show the game controls
            // update for phone ala doc press... final GC changes buttons
            ControlUI gameControls = ControlUI.Instance;
            if (gameControls != null)
            {
                {
                    mOpenPhoneHiddenButtons = JavaHelper.IsSlideOpen;

                    DBG_savedIsSlideOpen = mOpenPhoneHiddenButtons;
                }

                // SHOW_UNLESS_OPEN is true, so an open slide (mOpenPhoneHiddenButtons true) gives
                // true == false, which means hide. A closed slide gives true == true, which means
                // show.
                bool currentShowHUDButtons = (SHOW_UNLESS_OPEN == !(mOpenPhoneHiddenButtons));
                if (currentShowHUDButtons)
                {
                    gameControls.ForceControlModeViaUpdateCallForControls(SHOW); // it's already shown...
                }
                else
                {
                    // hack during pop or to avoid resuming while paused
                    if ((!Game.Instance.MenuPaused && !Game.Instance.WindowActive) || DialogPopup.IsPopupActive())
                    {
                        gameControls.ForceControlModeViaUpdateCallForControls(HIDE);

                        // force Cordy to walk stopped in her current direction to avoid continuing a walk or pull after lost input control
                        if (gameControls.mCordyInput != null) {
                            gameControls.mCordyInput.DoZeroDirectionAccel();
                        }
                    }
                }

                // Called every frame, after the show or hide request has been made.
                gameControls.DoUpdateControlsQueuedForIfItIsTime();
            }
        }

        if (mCordy == null)
        {
            // Find Cordy if she has been instantiated since
            GameObject cordy_ob = GameObject.Find("Cordy");
            if (cordy_ob != null)
            {
                mCordy = cordy_ob.GetInterface<Cordy>();
            }
        }

        // Acts only on frames where UpdateCache reports a coupling change.
        if (mCordy != null
            && mCordy.UpdateCache(CachedAffectorUpdateType.coupling_change))
        {
            // When coupled, jump and grab are fired. When uncoupled, the jump button is released;
            // ReleaseButton already fires JumpJ if the button was held, so with unlockedJump JumpJ
            // can be fired twice here.
            if (mCordy.IsCoupled())
                {
                    Fire(ButtonName.JumpJ);
                    Fire(ButtonName.GrabA);
                }
                else
                {
                    if (Input.unlockedJump)
                    {
                        ReleaseButton(ref mButtons[(int)ButtonName.JumpJ]);
                        Fire(ButtonName.JumpJ);
                    }
                    else
                    {
                        ReleaseButton(ref mButtons[(int)ButtonName.JumpJ]);
                    }
                }
            }

        if (mCordyInput != null
            && mCordyInput.UpdateCache(CachedAffectorUpdateType.can_input_change))
        {
            // Losing input resets every button in place and drops the queued canceled touches, so
            // they are never ended later.
            if (!mCordyInput.CanInput())
            {
                for (int index = 0; index < mButtons.Length; ++index)
                {
                    mButtons[index].mTouch = null;
                    mButtons[index].mPressed = false;
                    mButtons[index].mPressAnimationState = ControlUI.PressAnimationState.Released;
                }
                mCanceledTouch.Clear();
            }
        }

        // Find all the components when we haven't heard about possible coupling changes. Should manage since we are catching single couping creation events.
        if (mCordyInput == null
            && GameObjectManager.Instance.cordyBehaviorEngagementEventsManager.mCordyBehaviorEngagementEvents.Count > 0)
        {
            GameObject cordy_ob = GameObject.Find("Cordy");
            if (cordy_ob != null)
            {
                mCordy = cordy_ob.GetInterface<Cordy>();
                mCordyInput = cordy_ob.GetInterface<CordyInput>();
                mJump = cordy_ob.GetInterface<CordyJump>();
                mHang = cordy_ob.GetInterface<CordyHang>();
                mPull = cordy_ob.GetInterface<CordyPull>();
            }

            // The pending engagement events are cleared whether or not Cordy was found, so the
            // search waits for the next event.
            GameObjectManager.Instance.cordyBehaviorEngagementEventsManager.mCordyBehaviorEngagementEvents.Clear();
        }

        // The button state machine needs all four components and runs only while Cordy can take
        // input.
        if (mCordyInput != null
            && mJump != null
            && mHang != null
            && mPull != null)
        {
                if (mCordyInput.CanInput())
                {
                    for (int i = 0; i < mButtons.Length; ++i)
                    {
                        Button btn = mButtons[i];
                        bool wasPressAnimationPlaying =
                            (btn.mPressAnimationState == PressAnimationState.Pressing
                             || btn.mPressAnimationState == PressAnimationState.Pressed);
                        bool isZeroAlpha =
                            (btn.mSprite != null) ?
                            (btn.mSprite.GetAlpha() == 0.0f)
                            : false;
                        // A button counts as visible if it was seen before or is not fully
                        // transparent now.
                        bool isVisible = (btn.mWasVisible || !isZeroAlpha);

                        switch (btn.mPressAnimationState)
                        {
                            case PressAnimationState.Released:
                                // A fresh owned touch on a non-transparent button starts Pressing
                                // if the button is visible, or unpresses it when presses on
                                // appearance are disallowed.
                                if (btn.mTouch != null && btn.mInputPressable)
                                {
                                    if (wasPressAnimationPlaying)
                                    {
                                        if (isVisible)
                                        {
                                            btn.mPressAnimationState = PressAnimationState.Pressing;
                                            btn.mTouch = null;
                                        }
                                    }
                                    else if (!isZeroAlpha)
                                    {
                                        btn.mWasVisible = btn.mSprite.GetAlpha() > 0.0f;
                                        if (btn.mWasVisible)
                                        {
                                            btn.mPressAnimationState = PressAnimationState.Pressing;
                                        }
                                        else if (btn.mDisallowPressOnAppearance)
                                        {
                                            btn.mPressed = false;
                                        }
                                    }
                                }

                                // The three checks below run in order and the last one to match
                                // wins. For example, a pressed, pressable button with no touch
                                // goes to Pressing, is unpressed, and ends in Releasing.
                                if (btn.mPressed)
                                {
                                    btn.mPressAnimationState = PressAnimationState.Pressing;
                                }

                                if (btn.mTouch == null && btn.mInputPressable)
                                {
                                    btn.mPressed = false;
                                }

                                if (!btn.mPressed)
                                {
                                    btn.mPressAnimationState = PressAnimationState.Releasing;
                                }
                                break;

                            case PressAnimationState.Pressing:
                                // Losing the touch unpresses a pressable button, and an unpressed
                                // button goes to Releasing.
                                if (btn.mTouch == null && btn.mInputPressable)
                                {
                                    btn.mPressed = false;
                                }

                                if (!btn.mPressed)
                                {
                                    btn.mPressAnimationState = PressAnimationState.Releasing;
                                }
                                break;

                            case PressAnimationState.Pressed:
                                if (btn.mTouch == null && btn.mInputPressable)
                                {
                                    btn.mPressed = false;
                                }

                                // Push buttons leave Pressed even while held, and other held
                                // buttons stay in Pressed.
                                if (btn.mPressed)
                                {
                                    switch (btn.mName)
                                    {
                                        case ButtonName.PushL:
                                        case ButtonName.PushR:
                                            btn.mPressAnimationState = PressAnimationState.Releasing;
                                            break;
                                    }
                                }
                                else
                                {
                                    btn.mPressAnimationState = PressAnimationState.Releasing;
                                }
                                break;

                            case PressAnimationState.Releasing:
                                // Only the first Releasing button in array order sees mDoFlash,
                                // because the flag is cleared when used.
                                if (mDoFlash)
                                {
                                    mDoFlash = false;
                                    btn.mPressAnimationState = PressAnimationState.Pressing;
                                }
                                break;

                            default:
                                Debug.LogError("Unknown state!");
                                break;
                        }

                        mButtons[i] = btn;
                    }

                    // Bad multitouch resets every button in place and then clears the flag.
                    if (mBadMultiTouch)
                    {
                        for (int index = 0; index < mButtons.Length; ++index)
                        {
                            mButtons[index].mTouch = null;
                            mButtons[index].mPressed = false;
                            mButtons[index].mPressAnimationState = ControlUI.PressAnimationState.Released;
                        }
                        mBadMultiTouch = false;
                    }
                }
            }

            // Each frame calls Fire for every button name except NullButton, in this fixed order,
            // whether or not the component checks above passed.
            Fire(ButtonName.PullUpLJ);
            Fire(ButtonName.PullUpRJ);

            Fire(ButtonName.WalkL);
            Fire(ButtonName.WalkR);

            Fire(ButtonName.GrabA);

            Fire(ButtonName.PushL);
            Fire(ButtonName.PushR);

            Fire(ButtonName.JumpJ);

            Fire(ButtonName.PullL);
            Fire(ButtonName.PullR);

            Fire(ButtonName.DropA);

            Fire(ButtonName.HighlightL);
            Fire(ButtonName.HighlightR);
            Fire(ButtonName.HighlightA);
            Fire(ButtonName.HighlightJ);

            Fire(ButtonName.HintL);
            Fire(ButtonName.HintR);
            Fire(ButtonName.HintA);
            Fire(ButtonName.HintJ);

            Fire(ButtonName.EnterDoorA);
            Fire(ButtonName.ShootCordA);
            Fire(ButtonName.ThrowA);

        // Pulse animations run after the button pass, and only while input is allowed.
        if (mCordyInput != null && mCordyInput.CanInput())
        {
            DoProgrammaticAnimations();
        }
    }

    /// <summary>
    /// Reference-counted by type. Switching type resets the count and releases both pull-up buttons
    /// before counting this call. For example, Jump twice gives 2; switching to Movement gives 1.
    /// </summary>
    public void EnablePulse(PulseType type)
    {
        if (mPulseType != type)
        {
            mExternalPulseCount = 0;
            mDoingPulse = false;

            ReleaseButton(ref mButtons[(int)ButtonName.PullUpLJ]);
            ReleaseButton(ref mButtons[(int)ButtonName.PullUpRJ]);
        }
        mPulseType = type;
        ++mExternalPulseCount;
    }
    /// <summary>
    /// A pulse stops only when the count drops below 1. For example, after two EnablePulse calls,
    /// the second DisablePulse clears mDoingPulse. Extra calls keep the count below 1.
    /// </summary>
    public void DisablePulse()
    {
        if (--mExternalPulseCount < 1)
            mDoingPulse = false;
    }

    private void DoProgrammaticAnimations()
    {
        // Pulses run only while Cordy is in Doing mode and no bad multitouch is pending.
        if (mCordy != null && mCordy.mMode == Cordy.Mode.Doing && !mBadMultiTouch)
        {
            if (mDoingPulse)
            {
                // An active pulse ends once neither pull-up button is pressed, and both buttons
                // are released at that point.
                if (!GetButton(ButtonName.PullUpLJ).mPressed && !GetButton(ButtonName.PullUpRJ).mPressed)
                {
                    mDoingPulse = false;

                    ReleaseButton(ref mButtons[(int)ButtonName.PullUpLJ]);
                    ReleaseButton(ref mButtons[(int)ButtonName.PullUpRJ]);
                }
            }
            else if (mPulseType == PulseType.Movement
                     && mCordyInput != null
                     && mCordyInput.CanInput()
                     && mCordyInput.PlatformInput().Instance().DoPull())
            {
                mDoingPulse = true;

                // Facing left plays Release on both pull-up buttons and releases both. Otherwise
                // only the right one is handled.
                if (mCordyInput.PlatformInput().Instance().IsLeft())
                {
                      Button btn = mButtons[(int)ButtonName.PullUpLJ];
                      btn.mLayer.Play("Release");
                      mButtons[(int)ButtonName.PullUpLJ] = btn;
                      ReleaseButton(ref mButtons[(int)ButtonName.PullUpLJ]);

                      Button btn2 = mButtons[(int)ButtonName.PullUpRJ];
                      btn2.mLayer.Play("Release");
                      mButtons[(int)ButtonName.PullUpRJ] = btn2;
                      ReleaseButton(ref mButtons[(int)ButtonName.PullUpRJ]);
                }
                else
                {
                    Button btn = mButtons[(int)ButtonName.PullUpRJ];
                    btn.mLayer.Play("Release");
                    mButtons[(int)ButtonName.PullUpRJ] = btn;
                    ReleaseButton(ref mButtons[(int)ButtonName.PullUpRJ]);
                }
            }
            else if (mPulseType == PulseType.Jump
                     && mCordyInput != null
                     && mCordyInput.CanInput()
                     && mCordyInput.PlatformInput().Instance().DoJump()
                     && mCordy != null && mCordy.IsCoupled()
                     && mCordy.CordyIsUnhanging())
            {
                mDoingPulse = true;
                    // Left and Right play Press on the matching pull-up button and Release on the
                    // other. NoOpinion starts the pulse with no animation.
                    switch (mDirection)
                    {
                        case Cordy.InputDirection.Left:
                            {
                            // const for bad hack double layer press
                            mButtons[(int)ButtonName.PullUpLJ].mLayer.Play("Press");

                            Button btn = mButtons[(int)ButtonName.PullUpLJ];
                            btn.mLayer.Play("Press");
                            mButtons[(int)ButtonName.PullUpLJ] = btn;

                            Button btn2 = mButtons[(int)ButtonName.PullUpRJ];
                            btn2.mLayer.Play("Release");
                            mButtons[(int)ButtonName.PullUpRJ] = btn2;
                            }
                            break;
                        case Cordy.InputDirection.Right:
                            {
                            Button btn = mButtons[(int)ButtonName.PullUpLJ];
                            btn.mLayer.Play("Release");
                            mButtons[(int)ButtonName.PullUpLJ] = btn;

                            Button btn2 = mButtons[(int)ButtonName.PullUpRJ];
                            btn2.mLayer.Play("Press");
                            mButtons[(int)ButtonName.PullUpRJ] = btn2;
                            }
                            break;
                        case Cordy.InputDirection.NoOpinion:
                            break;
                    }
            }
        }
    }

    /// <summary>
    /// When the argument differs from mState, this clears all presses, held counts and the pulse.
    /// It raises mDoFlash unless the argument is Standard. mState always ends as Standard.
    /// </summary>
    private void StateFlash(State current)
    {
        if (current != mState)
        {
            if (current == State.Standard)
            {
                mDoFlash = false;
            }
            else
            {
                mDoFlash = true;
            }
            for (int index = 0; index < mButtons.Length; ++index)
            {
                mButtons[index].mPressed = false;
            }
            mJumpHeldCount = 0;
            mActionHeldCount = 0;
            mDoingPulse = false;
        }

        mState = State.Standard;
    }

    /// <summary>
    /// On a change from any state other than Standard, Flash or CanDetach, StateFlash runs first;
    /// for example, from GrabR it clears presses and raises the flash. The direction becomes Right,
    /// and mState ends as HangR.
    /// </summary>
    private void StateHangR(State current)
    {
        if (current != mState)
        {
            if (!(mState == State.Standard
                  || mState == State.Flash
                  || mState == State.CanDetach))
                StateFlash(current);

            mDirection = Cordy.InputDirection.Right;
        }
        mState = State.HangR;
    }

    /// <summary>
    /// Mirror of StateHangR for the left side.
    /// </summary>
    private void StateHangL(State current)
    {
        if (current != mState)
        {
            if (!(mState == State.Standard
                  || mState == State.Flash
                  || mState == State.CanDetach))
                StateFlash(current);

            mDirection = Cordy.InputDirection.Left;
        }
        mState = State.HangL;
    }

    /// <summary>
    /// Like StateHangR, except that a change from CanDetach also runs StateFlash.
    /// </summary>
    private void StateGrabR(State current)
    {
        if (current != mState)
        {
            if (mState != State.Standard && mState != State.Flash)
                StateFlash(current);

            mDirection = Cordy.InputDirection.Right;
        }
        mState = State.GrabR;
    }

    /// <summary>
    /// Mirror of StateGrabR for the left side.
    /// </summary>
    private void StateGrabL(State current)
    {
        if (current != mState)
        {
            if (mState != State.Standard && mState != State.Flash)
                StateFlash(current);

            mDirection = Cordy.InputDirection.Left;
        }
        mState = State.GrabL;
    }

    /// <summary>
    /// Unlike the hang and grab methods, this tests the argument itself: Standard raises the flash
    /// and stops the pulse, and any value other than CanGrabR sets the direction.
    /// </summary>
    private void StateCanGrabR(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanGrabR;

        if (current != State.CanGrabR)
        {
            mDirection = Cordy.InputDirection.Right;
        }
    }

    /// <summary>
    /// Mirror of StateCanGrabR for the left side.
    /// </summary>
    private void StateCanGrabL(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanGrabL;

        if (current != State.CanGrabL)
        {
            mDirection = Cordy.InputDirection.Left;
        }
    }

    /// <summary>
    /// Same pattern as StateCanGrabR, without setting a direction.
    /// </summary>
    private void StateCanBuyLevel(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanBuyLevel;
    }

    private void StateCanEnterDoor(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanEnterDoor;
    }

    private void StateCanThrow(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanThrow;
    }

    private void StateCanShoot(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanShoot;
    }

    private void StateCanDetach(State current)
    {
        if (current == State.Standard)
        {
            mDoFlash = true;
            mDoingPulse = false;
        }
        mState = State.CanDetach;
    }

    /// <summary>
    /// Only an argument of CanDetach resets presses, held counts, the pulse and the appearance
    /// rule, and raises the flash. The null check covers the case where mButtons has not been
    /// allocated yet.
    /// </summary>
    private void StateStandard(State current)
    {
        if (current == State.CanDetach)
        {
            mDoingPulse = false;
            mJumpHeldCount = 0;
            mActionHeldCount = 0;
            mDoFlash = true;
            if (mButtons != null)
            {
                for (int index = 0; index < mButtons.Length; ++index)
                {
                    mButtons[index].mPressed = false;
                    mButtons[index].mDisallowPressOnAppearance = false;
                }
            }
        }

        mState = State.Standard;
    }

    /// <summary>
    /// Always resets the pulse, presses and the appearance rule. mDoFlash and the held counts are
    /// left as they are.
    /// </summary>
    private void StateDisabled(State current)
    {
        mState = State.Disabled;

        mDoingPulse = false;
        if (mButtons != null)
        {
            for (int index = 0; index < mButtons.Length; ++index)
            {
                mButtons[index].mPressed = false;
                mButtons[index].mDisallowPressOnAppearance = false;
            }
        }
    }

    // ~~~ Utility

    private class PlayParam
    {
        /// <summary>
        /// The four-argument constructor leaves mDelay at 0.
        /// </summary>
        public ButtonName mName = ButtonName.NullButton;
        public bool mShow;
        public bool mBlend;
        public int mOrder;
        public float mDelay = 0.0f;

        public PlayParam(ButtonName name, bool show, bool blend, int order)
        {
            mName = name;
            mShow = show;
            mBlend = blend;
            mOrder = order;
        }

        public PlayParam(ButtonName name, bool show, bool blend, int order, float delay)
        {
            mName = name;
            mShow = show;
            mBlend = blend;
            mOrder = order;
            mDelay = delay;
        }
    }

    /// <summary>
    /// Active and DoneAnimating have setters only, so their values are read nowhere outside this
    /// class.
    /// </summary>
    private class HighlightStatus
    {
        bool active = false;
        bool doneAnimating = false;
        public ButtonName button = ButtonName.NullButton;

        public bool Active
        {
            set
            {
                active = value;
            }
        }

        public bool DoneAnimating
        {
            set
            {
                doneAnimating = value;
            }
        }

        public HighlightStatus(ButtonName buttonName)
        {
            button = buttonName;
        }
    }
}
