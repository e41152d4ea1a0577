using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using LDebug = DALTETEC.Debug.LDebug;

public class CoroutineHandle
{
    public CoroutineHandle(GameObject target, IEnumerator function, SequenceType type)
    {
        mTarget = target;
        mFunction = function;
        mType = type;
    }

    internal GameObject mTarget;
    internal IEnumerator mFunction;
    internal CoroutineHandle mWaitSequence;
    internal float mWaitTime = 0.0f;
    internal bool mWaiting;
    internal bool mWaitingForTime;
    internal bool mWaitingForSequence;
    internal SequenceType mType;
    internal bool mZombie;
    internal bool mPaused;

    public void Pause(bool pause)
    {
        mPaused = pause;
    }
}

public class UpdateMgr : MonoBehaviour
{
    private Sequence[] mSequences;

    private static UpdateMgr sInst = null;

    public static UpdateMgr inst { get { return sInst; } }

    public CoroutineHandle StartSequence(GameObject target, IEnumerator function, SequenceType type = SequenceType.Normal)
    {
        CoroutineHandle coroutineHandle = null;
        StartSequence(ref coroutineHandle, target, function, type);
        return coroutineHandle;
    }

    public void StartSequence(ref CoroutineHandle coroutineHandle, GameObject target, IEnumerator function, SequenceType type = SequenceType.Normal, bool syncStart = false)
    {
        if (coroutineHandle != null)
        {
            if (syncStart && !coroutineHandle.mPaused)
                return;
            StopSequence(coroutineHandle);
        }
        coroutineHandle = new CoroutineHandle(target, function, type);
        mSequences[(int)type].mFunctions.Add(coroutineHandle);

        if (target.activeInHierarchy == false)
            coroutineHandle.Pause(true);
    }

    public void StopSequence(CoroutineHandle handle)
    {
        if (handle == null || handle.mZombie)
        {
            return;
        }
        handle.mZombie = true;
        mSequences[(int)handle.mType].mCleanUpZombies = true;
        if (handle.mWaitingForSequence)
        {
            StopSequence(handle.mWaitSequence);
        }
    }

    void Awake()
    {
        sInst = this;
        DontDestroyOnLoad(this);
        int sequenceTypeCount = Enum.GetValues(typeof(SequenceType)).Length;
        mSequences = new Sequence[sequenceTypeCount];
        for (int i = 0; i < sequenceTypeCount; ++i)
        {
            mSequences[i].Initialize();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        for (int j = 0; j < mSequences.Length; ++j)
        {

            mSequences[j].mFunctions.Clear();
        }
    }

    void Update()
    {
        for (int j = 0; j < mSequences.Length; ++j)
        {
            mSequences[j].Update(Time.deltaTime);
        }
        CheckInputHack();
    }

    private struct Sequence
    {
        public List<CoroutineHandle> mFunctions;
        public bool mCleanUpZombies;

        public void Initialize()
        {
            mFunctions = new List<CoroutineHandle>();
        }

        public void Update(float delta)
        {
            int count = mFunctions.Count;
            for (int i = 0; i < count; ++i)
            {
                CoroutineHandle handle = mFunctions[i];
                IEnumerator sequence = handle.mFunction;
                GameObject target = handle.mTarget;
                if (handle.mPaused == true)
                    continue;
                if (target != null)
                {
                    if (handle.mZombie)
                        continue;
                    if (!target.activeInHierarchy)
                        continue;
                }
                else
                {
                    handle.mZombie = true;
                    mCleanUpZombies = true;
                    continue;
                }
                if (handle.mWaiting)
                {
                    if (handle.mWaitingForSequence)
                    {
                        if (!handle.mWaitSequence.mZombie)
                        {
                            continue;
                        }
                        handle.mWaitTime = 0.0f;
                        handle.mWaitingForSequence = false;
                        handle.mWaitSequence = null;
                    }
                    else
                    {

                        if (handle.mWaitTime > 0.0f)
                        {
                            handle.mWaitTime -= delta;
                            if (handle.mWaitTime > 0.0f)
                            {
                                continue;
                            }
                        }
                        handle.mWaitTime = 0.0f;
                        handle.mWaitingForTime = false;
                    }
                    handle.mWaiting = false;
                }
                while (!handle.mWaiting)
                {
                    if (handle.mWaitTime > 0.0f)
                    {
                        handle.mWaiting = true;
                        handle.mWaitingForTime = true;
                        break;
                    }
                    if (sequence.MoveNext())
                    {
                        WaitTimer current = sequence.Current as WaitTimer;
                        if (current != null)
                        {
                            handle.mWaitTime = current.time;
                            handle.mWaiting = true;
                            handle.mWaitingForTime = true;
                            break;
                        }
                        CoroutineHandle newSequence = sequence.Current as CoroutineHandle;
                        if (newSequence == null)
                        {
                            break;
                        }
                        if (!newSequence.mZombie)
                        {
                            handle.mWaiting = true;
                            handle.mWaitingForSequence = true;
                            handle.mWaitSequence = newSequence;
                            break;
                        }
                        continue;
                    }
                    handle.mZombie = true;
                    mCleanUpZombies = true;
                    break;
                }

            }
            if (mCleanUpZombies)
            {
                for (int i = count - 1; i >= 0; --i)
                {
                    if (mFunctions[i].mZombie)
                    {
                        mFunctions.RemoveAt(i);
                    }
                }
                mCleanUpZombies = false;
            }
        }
    }

    private static bool mConfirmedHasNavigationKeyboard;
    private static bool mIsUnbuggedXperia;

    private void CheckInputHack()
    {
        if (DBG.debugMode)
        {
            if (UnityEngine.Input.anyKeyDown && !UnityEngine.Input.GetMouseButton(0))
            {
                if (UnityEngine.Input.GetKeyDown(KeyCode.Space)) return;
                LDebug.Log("# anykeydown, cleared from mouse button");
                Cordy.inst.anim.SwitchState("clied", Anim.kTopClearLayerIndex);
            }
#if DBG_TAP_EMUL
            if (Input.GetKey(KeyCode.E)) Cordy.inst.anim.SwitchState("emul", 4);
            else Cordy.inst.anim.SwitchState("emul", -1);
#endif
            return;
        }

        if (!mIsUnbuggedXperia)
        {
            if (UnityEngine.Input.anyKeyDown && !UnityEngine.Input.mousePresent)
            {
                mIsUnbuggedXperia = mConfirmedHasNavigationKeyboard;
                mConfirmedHasNavigationKeyboard = true;
                DBG.Debug("# XPERIA mConfirmedHasNavigationKeyboard = " + mConfirmedHasNavigationKeyboard);
                return;
            }
        }

        bool pushAndHold = CompileOptions.touchEmulationWithMouse && Input.GetMouseButton(0)
#if DBG_TAP_EMUL
         | Input.GetKey(KeyCode.E)
#endif
            ;
        if ((mIsUnbuggedXperia || Input.anyKeyDown) && Cordy.inst != null && !UnityEngine.Input.GetMouseButton(0) && !pushAndHold)
        {

            DBG.Debug("# anykeydown, cleared from mouse button");
            Cordy.inst.anim.SwitchState("clied", Anim.kTopClearLayerIndex);
        }
#if DBG_TAP_EMUL
        if (Input.GetKey(KeyCode.E)) Cordy.inst.anim.SwitchState("emul", Anim.kTopEmulLayerIndex);
        else Cordy.inst.anim.SwitchState("emul", -1);
#endif
    }
}
