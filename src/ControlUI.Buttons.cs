using UnityEngine;
using System.Collections.Generic;

// ControlUI's buttons: builds one button per ButtonName from the arrows anim's layers of the same
// name, reads the touches, applies queued show/hide requests and reports each button's press.
public partial class ControlUI
{
    public Anim arrowsPrefab;

    /// <summary>
    /// Raised by Fire with the button and whether it is pressed.
    /// </summary>
    public event System.Action<ButtonName, bool> onButton;

    [System.NonSerialized]
    public bool IsControlsHiddenForHUD;

    private bool mModeQueued;
    private bool mQueuedShow;

    public static ControlUI Instance
    {
        get { return sInst; }
    }

    public bool enableMultitouch
    {
        set { Input.multiTouchEnabled = value; }
    }

    void Awake()
    {
        sInst = this;
        mCanceledTouch = new List<TouchRef>();
        mArrows = (Anim)Instantiate(arrowsPrefab);
        AnimLayer[] layers = mArrows.LayerOrderCopy;
        mButtons = new Button[cTypeCount];
        for (int i = 0; i < cTypeCount; ++i)
        {
            string name = ((ButtonName)i).ToString();
            mButtons[i].mName = (ButtonName)i;
            mButtons[i].mLayer = System.Array.Find(layers, l => l.name == name);
            mButtons[i].mSprite = mButtons[i].mLayer != null ? mButtons[i].mLayer.sprite : null;
        }
        ForceControlModeViaUpdateCallForControls(SHOW);
        DoUpdateControlsQueuedForIfItIsTime();
    }

    /// <summary>
    /// Ended touches go to OnTouchEnd, moved ones to OnTouchMove; canceled ones wait for
    /// HandleCanceledInput.
    /// </summary>
    private void ReadTouches()
    {
        foreach (Touch touch in Input.touches)
        {
            TouchRef touchRef = Input.GetTouchRef(touch);
            if (touch.phase == TouchPhase.Ended)
                OnTouchEnd(touchRef);
            else if (touch.phase == TouchPhase.Moved)
                OnTouchMove(touchRef);
            else if (touch.phase == TouchPhase.Canceled)
                mCanceledTouch.Add(touchRef);
        }
    }

    /// <summary>
    /// Queues showing or hiding the controls; DoUpdateControlsQueuedForIfItIsTime applies the last
    /// request.
    /// </summary>
    public void ForceControlModeViaUpdateCallForControls(bool show)
    {
        mModeQueued = true;
        mQueuedShow = show;
    }

    public void DoUpdateControlsQueuedForIfItIsTime()
    {
        if (!mModeQueued)
            return;
        mModeQueued = false;
        SetControlsHiddenState(!mQueuedShow);
        for (int i = 0; i < mButtons.Length; ++i)
            mButtons[i].mWasVisible = mQueuedShow;
        mArrows.visible = mQueuedShow;
    }

    /// <summary>
    /// Enters a state through its state function: those that compare their argument with mState
    /// get the state asked for, those that look at where they come from get the state left.
    /// </summary>
    public void SetState(State state)
    {
        switch (state)
        {
            case State.Flash: StateFlash(state); break;
            case State.HangR: StateHangR(state); break;
            case State.HangL: StateHangL(state); break;
            case State.GrabR: StateGrabR(state); break;
            case State.GrabL: StateGrabL(state); break;
            case State.Disabled: StateDisabled(mState); break;
            case State.Standard: StateStandard(mState); break;
            case State.CanGrabR: StateCanGrabR(mState); break;
            case State.CanGrabL: StateCanGrabL(mState); break;
            case State.CanBuyLevel: StateCanBuyLevel(mState); break;
            case State.CanEnterDoor: StateCanEnterDoor(mState); break;
            case State.CanThrow: StateCanThrow(mState); break;
            case State.CanShoot: StateCanShoot(mState); break;
            case State.CanDetach: StateCanDetach(mState); break;
        }
    }

    private Button GetButton(ButtonName name)
    {
        return mButtons[(int)name];
    }

    private void Fire(ButtonName name)
    {
        if (onButton != null)
            onButton(name, mButtons[(int)name].mPressed);
    }
}
