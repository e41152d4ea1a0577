/*
 * Ramps a value from 0 to 1 over duration seconds and exposes it through GetValue as a Signal
 * source. Each mode method records the mode in status, stops every coroutine on this component and
 * starts the matching one. The loop and seesaw modes chain DoPlay and DoRewind passes and fire
 * events between them. Start launches whatever mode status holds in the inspector. DoAction either
 * picks a preset duration by action name or restarts the current mode. Pausing freezes elapsed
 * time without ending a pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Signals/Linear Generator")]
public class LinearGenerator : Dispatcher, IDynamicActor
{
    /// <summary>
    /// Dynamic action names are this prefix followed by an index into durations, as in
    /// SetDurationTo0.
    /// </summary>
    private const string kPrefix = "SetDurationTo";

    public enum Status
    {
        Idle,
        PlayAndStop,
        PlayAndLoop,
        RewindAndStop,
        RewindAndLoop,
        Seesaw,
        SeesawLoop,
    }

    /// <summary>
    /// Read at Start and by DoAction to pick a mode. It also reads Idle once any single play or
    /// rewind pass completes, including passes run inside the loop and seesaw modes.
    /// </summary>
    public Status status = Status.Idle;
    public float duration = 10.0f;
    public float[] durations = new float[0];
    public bool paused;

    /// <summary>
    /// The current ramp position, kept in [0,1] by Clamp01 in both passes.
    /// </summary>
    float mRatio = 0.0f;

    /// <summary>
    /// The ramp's value in [0,1], for a Signal's source.
    /// </summary>
    public float GetValue() { return mRatio; }

    #region Events

    public event Dispatcher.Callback onPlayStart;
    public event Dispatcher.Callback onPlayEnd;
    public event Dispatcher.Callback onRewindEnd;

    #endregion

    #region Actions

    /// <summary>
    /// Yields one action per entry in durations; an empty array yields none.
    /// </summary>
    public virtual IEnumerable<string> GetActions()
    {
        for(int i=0; i < durations.Length; ++i)
            yield return kPrefix + i;
    }

    IEnumerable<string> IDynamicActor.ListDynamicActions() { return GetActions(); }

    void IDynamicActor.DoAction(Dispatcher sender, string action)
    {
        if(action.StartsWith(kPrefix)) {
            // With durations {5, 8}, the action SetDurationTo1 parses index 1 and sets duration to
            // 8. Indexes out of range are ignored, and a suffix that is not an integer makes
            // Int32.Parse throw.
            int i = System.Int32.Parse(action.Substring(kPrefix.Length));
            if(i >= 0 && i < durations.Length)
                duration = durations[i];
        } else {
            // Any action without the prefix restarts the mode held in status from the beginning of
            // its pass.
            switch(status) {
                case Status.Idle:           break;
                case Status.PlayAndStop:    PlayAndStop(this); break;
                case Status.PlayAndLoop:    PlayAndLoop(this); break;
                case Status.RewindAndStop:  RewindAndStop(this); break;
                case Status.RewindAndLoop:  RewindAndLoop(this); break;
                case Status.Seesaw:         Seesaw(this); break;
                case Status.SeesawLoop:     SeesawLoop(this); break;
            }
        }
    }

    /// <summary>
    /// Sets the ratio directly. A running pass overwrites it on its next frame, because each pass
    /// computes the ratio from its own elapsed counter.
    /// </summary>
    public void SetToStart(Dispatcher sender)
    {
        mRatio = 0.0f;
    }

    public void SetToEnd(Dispatcher sender)
    {
        mRatio = 1.0f;
    }

    public void PlayAndStop(Dispatcher sender)
    {
        status = Status.PlayAndStop;
        // Stops every coroutine on this component, including nested DoPlay or DoRewind passes
        // started by a loop mode, so only one mode drives mRatio at a time.
        StopAllCoroutines();
        StartCoroutine("DoPlay");
    }

    public void RewindAndStop(Dispatcher sender)
    {
        status = Status.RewindAndStop;
        StopAllCoroutines();
        StartCoroutine("DoRewind");
    }

    public void PlayAndLoop(Dispatcher sender)
    {
        status = Status.PlayAndLoop;
        StopAllCoroutines();
        StartCoroutine("DoPlayAndLoop");
    }

    public void RewindAndLoop(Dispatcher sender)
    {
        status = Status.RewindAndLoop;
        StopAllCoroutines();
        StartCoroutine("DoRewindAndLoop");
    }

    public void Seesaw(Dispatcher sender)
    {
        status = Status.Seesaw;
        StopAllCoroutines();
        StartCoroutine("DoSeesaw");
    }

    public void SeesawLoop(Dispatcher sender)
    {
        status = Status.SeesawLoop;
        StopAllCoroutines();
        StartCoroutine("DoSeesawLoop");
    }

    public void Pause(Dispatcher sender) { paused = true; }
    /// <summary>
    /// Clears paused; a running pass resumes from its frozen elapsed time.
    /// </summary>
    public void Unause(Dispatcher sender) { paused = false; }

    #endregion

    /// <summary>
    /// Only a non-Idle status chosen in the inspector starts a mode at load.
    /// </summary>
    void Start()
    {
        switch(status) {
            case Status.Idle:           break;
            case Status.PlayAndStop:    PlayAndStop(this);      break;
            case Status.PlayAndLoop:    PlayAndLoop(this);      break;
            case Status.RewindAndStop:  RewindAndStop(this);    break;
            case Status.RewindAndLoop:  RewindAndLoop(this);    break;
            case Status.Seesaw:         Seesaw(this);           break;
            case Status.SeesawLoop:     SeesawLoop(this);       break;
        }
    }

    #region Helpers

    IEnumerator DoPlay(bool emitEvent = true)
    {
        // Each pass starts from zero elapsed time rather than from the current mRatio, so the ramp
        // restarts at 0 even when called mid-ramp.
        float elapsed = 0.0f;
        for(;;) {

            if(!paused)
                elapsed += Time.deltaTime;

            // With duration 10, 2.5 seconds of unpaused time gives 0.25. Clamp01 holds the ratio
            // at 1 once elapsed passes duration, which is what ends the loop below.
            mRatio = Mathf.Clamp01(elapsed / duration);

            if(mRatio == 1.0f) {
                status = Status.Idle;
                break;
            }

            yield return null;
        }
        
        // The loop and seesaw modes pass false, so onPlayEnd fires only for a standalone
        // PlayAndStop.
        if(emitEvent && onPlayEnd != null)
            onPlayEnd(this);
    }

    IEnumerator DoRewind(bool emitEvent = true)
    {
        // Counts down from duration, so the ratio starts at 1 and the pass ends when the clamped
        // ratio reaches 0.
        float elapsed = duration;
        for(;;) {

            if(!paused)
                elapsed -= Time.deltaTime;
            
            mRatio = Mathf.Clamp01(elapsed / duration);

            if(mRatio == 0.0f) {
                status = Status.Idle;
                break;
            }

            yield return null;
        }
        
        // onRewindEnd fires here only for a standalone RewindAndStop; the looping modes fire it
        // themselves.
        if(emitEvent && onRewindEnd != null)
            onRewindEnd(this);
    }

    /// <summary>
    /// Fires onPlayStart and then waits for a full silent DoPlay, repeating until stopped.
    /// </summary>
    IEnumerator DoPlayAndLoop()
    {
        for(;;) {
            if(onPlayStart != null)
                onPlayStart(this);

            // Yielding the nested coroutine makes this loop wait until that pass finishes.
            yield return StartCoroutine(DoPlay(false));
        }
    }

    /// <summary>
    /// Fires onRewindEnd before each silent rewind pass, so the event marks the start of every pass
    /// and not its end.
    /// </summary>
    IEnumerator DoRewindAndLoop()
    {
        for(;;) {
            if(onRewindEnd != null)
                onRewindEnd(this);
            
            yield return StartCoroutine(DoRewind(false));
        }
    }

    /// <summary>
    /// One forward pass then one backward pass, after which the coroutine ends with the ratio at 0.
    /// </summary>
    IEnumerator DoSeesaw()
    {
        if(onPlayStart != null)
            onPlayStart(this);

        yield return StartCoroutine(DoPlay(false));

        if(onRewindEnd != null)
            onRewindEnd(this);

        yield return StartCoroutine(DoRewind(false));
    }

    /// <summary>
    /// Like DoSeesaw but repeated. onPlayStart fires before each rise and onRewindEnd before each
    /// fall.
    /// </summary>
    IEnumerator DoSeesawLoop()
    {
        for(;;) {
            if(onPlayStart != null)
                onPlayStart(this);
            
            yield return StartCoroutine(DoPlay(false));
            
            if(onRewindEnd != null)
                onRewindEnd(this);
            
            yield return StartCoroutine(DoRewind(false));
        }
    }

    #endregion
}
