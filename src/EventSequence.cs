using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventSequence : DynamicDispatcher
{
    [System.Serializable]
    public class EventData
    {
        public string eventName;
        public float duration;
    }
    
    public TimeCategory timeType;                   // Timer category; defaults to Game time
    public EventData[] sequence;                    // Sequence of events to send over time
    public bool pauseGame;                          // Whether to pause the game during the sequence
    public bool unpauseBeforeLastStep;
    public bool restoreCamera;

    [HideInInspector] public bool isRunning;
    
    new public event Callback willBegin;
    new public event Callback didComplete;
    
    /// <summary>
    /// If already running, the sequence restarts from the first step. StopAllCoroutines stops every
    /// coroutine on this component.
    /// </summary>
    public void StartSequence(Dispatcher sender)
    {
        if(sequence != null) {
            if(isRunning) {
                StopAllCoroutines();
            }
            StartCoroutineWithAutoActivator(DoSequence());
        }
    }

    public override IEnumerable<string> ListDynamicEvents()
    {
        // sequence must be non-null, because Awake calls this through the base class.
        for (int i = 0, li = sequence.Length; i < li; i++)
        {
            yield return sequence[i].eventName;
        }
    }

    IEnumerator DoSequence()
    {
        isRunning = true;
        
        // Play the sequence
        if(pauseGame)
        {
            // A scale of 0 freezes the Game time category for the whole sequence.
            TimeCategoryHack.SetScale(TimeCategory.Game, 0.0f);
        }

        // The inner enumerator is driven by hand, and each value it yields is passed on.
        System.Collections.IEnumerator sequenceEnumerator = DoSequenceE();
        while(sequenceEnumerator.MoveNext())
        {
            // Pass along the enumerated data
            yield return sequenceEnumerator.Current;
        }

        if(restoreCamera) {
            ActiveCharacterCamera.instance.RestoreCordyCamera();
        }

        // With unpauseBeforeLastStep, the inner loop has already restored the scale.
        if (pauseGame && !unpauseBeforeLastStep)
        {
            // unpause the game
            TimeCategoryHack.SetScale(TimeCategory.Game, 1.0f);
        }

        SendDispatcherMessage(this, "didComplete");

        isRunning = false;
    }

    IEnumerator DoSequenceE()
    {
        if (willBegin != null) willBegin(this);
        
        // Dispatch in specified order, waiting between events
        foreach (var data in sequence)
        {
            // Unpause before the last event if asked to
            if (pauseGame && unpauseBeforeLastStep && data == sequence[sequence.Length - 1])
            {
                // unpause the game
                TimeCategoryHack.SetScale(TimeCategory.Game, 1.0f);
            }
            
            SendDispatcherMessage(this, data.eventName);
            
            // Each step sends its event and then waits its duration, so the last duration delays
            // didComplete.
            yield return TimeCategoryHack.Wait(timeType, data.duration);
        }
    }
}
