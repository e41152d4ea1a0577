/*
 * Checks the event components: dispatchers whose default events call actions by name on an actor
 * such as LinearGenerator, plus sequences, delays, heartbeats, counters, key and trigger
 * listeners, and signals that feed generator values into transform interpolators. It also covers
 * InterfaceHelper lookups and the UpdateMgr coroutine runner. Components are built through Make,
 * so their fields are in place before Awake, as in a loaded scene. Each test or loop pass starts
 * from Host.Reset. The frame counts imply a 1/60 s step: 30 frames make a 0.5 s delay fire and
 * carry a 1 s ramp halfway.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EventsTests
{
    // A component as a scene holds it: fields set before Awake (Unity's arrays are never null).
    static T Make<T>(Action<T> init = null, GameObject go = null) where T : Component
    {
        go = go ?? new GameObject(typeof(T).Name);
        bool wasActive = go.activeSelf;
        // Deactivating first means AddComponent does not yet run Awake, so init sets fields the
        // way serialized data would. SetActive(wasActive) then runs Awake with those fields in
        // place. An object passed in while inactive stays inactive.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        // Dispatchers get an empty default-event array before init may replace it.
        if (c is Dispatcher d) d.defaultEvents = new Dispatcher.Event[0];
        init?.Invoke(c);
        go.SetActive(wasActive);
        return c;
    }

    static Collider Body(string tag, bool isTrigger = false)
    {
        // The object and its tag share the given name, so callers can test tag filtering. The
        // trigger flag covers filtering of trigger colliders.
        var c = new GameObject(tag).AddComponent<SphereCollider>();
        c.tag = tag;
        c.isTrigger = isTrigger;
        return c;
    }

    static TransformInterpolator Sink()
    {
        // The interpolator runs from the origin to (1, 0, 0), so the tests read each value that
        // Interpolate receives off the sink's x.
        return Make<TransformInterpolator>(t =>
        {
            t.nodeFrom = new GameObject("from").transform;
            t.nodeTo = new GameObject("to").transform;
            t.nodeTo.position = new Vector3(1, 0, 0);
        });
    }

    static Signal Bind(Component source, Component sink, Action<Signal> init = null)
    {
        // The signal calls GetValue on the source's object by name and sends the result to
        // Interpolate on the sink's object. init may then set scale, offset or other options.
        return Make<Signal>(s =>
        {
            s.source = new Signal.SerializedCallback { target = source.gameObject, methodName = "GetValue" };
            s.sinks = new[] { new Signal.SerializedCallback { target = sink.gameObject, methodName = "Interpolate" } };
            init?.Invoke(s);
        });
    }

    [Fact]
    public void DefaultEventsReachTheActorAndADynamicDispatcherKeepsOnlyItsListedEvents()
    {
        Host.Reset();
        var gen = Make<LinearGenerator>(g => g.durations = new[] { 5f, 7f });
        var seq = Make<EventSequence>(s =>
        {
            s.sequence = new[] { new EventSequence.EventData { eventName = "go" } };
            s.defaultEvents = new[] {
                new Dispatcher.Event { name = "go", target = gen.gameObject, actionName = "SetDurationTo1" },
                new Dispatcher.Event { name = "didComplete", target = gen.gameObject, actionName = "SetDurationTo0" } };
        });

        // With durations {5, 7}, SetDurationTo1 picks 7 and SetDurationTo0 picks 5.
        seq.Raise("go");
        Assert.Equal(7f, gen.duration);
        // Raise knows only the events in the sequence list, so didComplete throws.
        // SendDispatcherMessage still reaches that event's default action.
        Assert.Throws<KeyNotFoundException>(() => seq.Raise("didComplete"));
        seq.SendDispatcherMessage(seq, "didComplete");
        Assert.Equal(5f, gen.duration);

        // After UnsubscribeAll, the default action for go no longer runs, and go is gone from
        // Raise's table too.
        seq.UnsubscribeAll("go");
        seq.SendDispatcherMessage(seq, "go");
        Assert.Equal(5f, gen.duration);
        Assert.Throws<KeyNotFoundException>(() => seq.Raise("go"));
    }

    [Fact]
    public void DefaultEventsOnEventsThatDispatchersRaiseDirectlyReachTheActor()
    {
        Host.Reset();
        var gen = Make<LinearGenerator>(g => g.durations = new[] { 0f, 1f, 2f, 3f, 4f });
        // Builds a one-entry default-event list that calls SetDurationTo<i>. Because durations[i]
        // = i, the duration shows which dispatcher fired last.
        Dispatcher.Event[] To(string name, int i) => new[] { new Dispatcher.Event { name = name, target = gen.gameObject, actionName = "SetDurationTo" + i } };

        Make<Heartbeat>(h => { h.periodSeconds = 0.1f; h.defaultEvents = To("onHearbeat", 1); });
        Host.Step(8);
        Assert.Equal(1f, gen.duration);
        Make<KeystrokeEvent>(k => { k.key = KeyCode.Space; k.defaultEvents = To("onKeyDown", 2); });
        Input.SetKey(KeyCode.Space, true);
        Host.Step();
        Assert.Equal(2f, gen.duration);
        // A body tagged Cordy counts as the player.
        Make<PlayerTrigger>(t => t.defaultEvents = To("onPlayerEnter", 3)).SendMessage("OnTriggerEnter", Body("Cordy"));
        Assert.Equal(3f, gen.duration);

        var counter = Make<EventCounter>(c => { c.count = 1; c.defaultEvents = To("onCounted", 4); });
        int counted = 0;
        // The callback is kept in a variable so that Unsubscribe receives the same delegate that
        // was subscribed.
        Dispatcher.Callback count = s => counted++;
        counter.Subscribe("onCounted", count);
        counter.Increment(null);
        // One increment reaches both the default event and the extra subscriber.
        Assert.Equal((4f, 1), (gen.duration, counted));
        counter.Unsubscribe("onCounted", count);
        // Reset rearms the counter, so the next increment fires onCounted again, now without the
        // removed callback.
        counter.Reset(null);
        counter.Increment(null);
        Assert.Equal(1, counted);
    }

    [Fact]
    public void EventSequenceSendsItsStepsAtTheirTimesPausingTheGameUntilItsEndOrItsLastStep()
    {
        // One pass keeps the game paused through the last step; the other pass unpauses before it.
        foreach (var unpauseBeforeLastStep in new[] { false, true })
        {
            Host.Reset();
            var log = new List<string>();
            var seq = Make<EventSequence>(s =>
            {
                // The sequence runs on real time, so its steps keep their times while pauseGame
                // holds the game clock.
                s.timeType = TimeCategory.Real;
                s.pauseGame = true;
                s.unpauseBeforeLastStep = unpauseBeforeLastStep;
                s.sequence = new[] { ("a", 0.2f), ("b", 0.3f), ("c", 0.1f) }
                    .Select(e => new EventSequence.EventData { eventName = e.Item1, duration = e.Item2 }).ToArray();
            });
            // Each handler logs its event name, Time.time to one decimal, and "paused" when the
            // game time scale reads as infinite. foreach gives each lambda its own copy of name.
            foreach (var name in new[] { "a", "b", "c", "didComplete" })
                seq.Subscribe(name, s => log.Add(name + "@" + Time.time.ToString("F1") + (float.IsInfinity(TimeCategoryHack.Scale(TimeCategory.Game)) ? " paused" : "")));

            seq.StartSequence(null);
            Host.Step(40);
            var last = unpauseBeforeLastStep ? "c@0.5" : "c@0.5 paused";
            // Durations 0.2, 0.3 and 0.1 place a at 0.0, b at 0.2, c at 0.5 and didComplete at
            // 0.6. The game is unpaused by didComplete in both passes.
            Assert.Equal(new[] { "a@0.0 paused", "b@0.2 paused", last, "didComplete@0.6" }, log);
        }
    }

    [Fact]
    public void SignalSendsChangedSourceValuesScaledToItsSinks()
    {
        Host.Reset();
        var gen = Make<LinearGenerator>();
        var sink = Sink();
        var signal = Bind(gen, sink, s => { s.scale = 0.5f; s.offset = 0.25f; });

        // The generator starts at 0: 0 × 0.5 + 0.25 = 0.25.
        Host.Step();
        Assert.Equal(0.25f, sink.transform.position.x, 4);
        // At its end value 1: 1 × 0.5 + 0.25 = 0.75.
        gen.SetToEnd(null);
        Host.Step();
        Assert.Equal(0.75f, sink.transform.position.x, 4);

        // Moving the sink by hand sticks, because the source value did not change and nothing is
        // resent.
        sink.transform.position = Vector3.zero;
        Host.Step();
        Assert.Equal(0f, sink.transform.position.x);
        // forceUpdateEveryFrame resends the unchanged 0.75.
        signal.forceUpdateEveryFrame = true;
        Host.Step();
        Assert.Equal(0.75f, sink.transform.position.x, 4);

        // Once the signal is deactivated, the source's new value 0 never reaches the sink.
        signal.Deactivate(null);
        gen.SetToStart(null);
        Host.Step();
        Assert.Equal(0.75f, sink.transform.position.x, 4);
    }

    [Fact]
    public void DelayFiresAfterItsTimeRestartsOnANewSignalAndCancelDropsIt()
    {
        Host.Reset();
        var delay = Make<Delay>(d => d.delaySeconds = 0.5f);
        var other = Make<EventCounter>(c => c.count = 1);
        int fired = 0;
        delay.Subscribe("onDelayed", s => fired++);
        // Wait ties the delay to the counter. With count 1, each Reset followed by an Increment
        // makes the counter fire once.
        delay.Wait(other);
        Action signal = () => { other.Reset(null); other.Increment(null); };

        signal();
        // 0.5 s is 30 frames: no firing after 25 frames, one by 35.
        Host.Step(25);
        Assert.Equal(0, fired);
        Host.Step(10);
        Assert.Equal(1, fired);

        // A second signal 20 frames in restarts the wait. So 40 frames after the first signal
        // there is still no new firing, and 35 frames after the second it fires.
        signal();
        Host.Step(20);
        signal();
        Host.Step(20);
        Assert.Equal(1, fired);
        Host.Step(15);
        Assert.Equal(2, fired);

        signal();
        Host.Step(10);
        // Cancelling 10 frames in drops the pending firing for good.
        delay.CancelPendingEvents(null);
        Host.Step(60);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void HeartbeatFiresFirstAtTheInitialTimeThenEachPeriodUntilDisabled()
    {
        Host.Reset();
        var beat = Make<Heartbeat>(h => { h.periodSeconds = 0.5f; h.initialElapsedSeconds = 0.1f; });
        int beats = 0;
        beat.onHearbeat += s => beats++;

        // The first beat comes at the initial 0.1 s (6 frames) and the next one period later at
        // 0.6 s (36 frames). These fall within the 7 and 38 frames stepped.
        Host.Step(7);
        Assert.Equal(1, beats);
        Host.Step(31);
        Assert.Equal(2, beats);
        beat.Disable(null);
        Host.Step(60);
        Assert.Equal(2, beats);
    }

    [Fact]
    public void EventCounterFiresOnceAtItsCountAndResetStartsOver()
    {
        Host.Reset();
        var counter = Make<EventCounter>(c => c.count = 3);
        int counted = 0;
        counter.onCounted += s => counted++;

        // The counter fires when the third increment reaches the count; the fourth and fifth
        // increments add nothing.
        for (int i = 0; i < 5; i++) counter.Increment(null);
        Assert.Equal(1, counted);
        counter.Reset(null);
        for (int i = 0; i < 3; i++) counter.Increment(null);
        Assert.Equal(2, counted);
    }

    [Fact]
    public void KeystrokeEventRaisesOnKeyDownWhenItsKeyGoesDown()
    {
        Host.Reset();
        var keystroke = Make<KeystrokeEvent>(k => k.key = KeyCode.Space);
        int downs = 0;
        keystroke.onKeyDown += s => downs++;

        // Another key does nothing. Holding Space for three frames gives one key-down, and a
        // release followed by a new press gives a second.
        Input.SetKey(KeyCode.Return, true);
        Host.Step();
        Input.SetKey(KeyCode.Space, true);
        Host.Step(3);
        Assert.Equal(1, downs);
        Input.SetKey(KeyCode.Space, false);
        Host.Step();
        Input.SetKey(KeyCode.Space, true);
        Host.Step();
        Assert.Equal(2, downs);
    }

    [Fact]
    public void ActivatorSwitchesItsTargetAndNestedOnesAndDestructorRemovesItsTarget()
    {
        Host.Reset();
        var door = new GameObject("door");
        var lamp = new GameObject("lamp");
        var activator = Make<Activator>(a => a.target = door);
        // An activator with no target sits beside the nested activator that is aimed at the lamp.
        Make<Activator>().transform.parent = activator.transform;
        var nested = Make<Activator>(a => a.target = lamp);
        nested.transform.parent = activator.transform;

        // Without setRecursively, only the activator's own target switches.
        activator.DeactivateTarget(null);
        Assert.False(door.activeSelf);
        Assert.True(lamp.activeSelf);
        activator.setRecursively = true;
        activator.DeactivateTarget(null);
        Assert.False(lamp.activeSelf);
        activator.ActivateTarget(null);
        Assert.True(door.activeSelf && lamp.activeSelf);

        var destructor = Make<Destructor>(d => d.target = door);
        destructor.DeactivateTarget(null);
        Assert.False(door.activeSelf);
        destructor.DestroyTarget(null);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(door == null);
    }

    [Fact]
    public void PlayerTriggerFiltersByTagExitsEachAndActuallyExitsOnlyWhenLeavingEveryNestedTrigger()
    {
        Host.Reset();
        var outer = Make<PlayerTrigger>();
        var inner = Make<PlayerTrigger>();
        var log = new List<string>();
        foreach (var (t, n) in new[] { (outer, " outer"), (inner, " inner") })
        {
            t.onPlayerEnter += s => log.Add("enter" + n);
            t.onPlayerExit += s => log.Add("exit" + n);
            t.onPlayerActuallyExit += s => log.Add("left" + n);
        }
        var crate = Body("Untagged");
        var cordy = Body("Cordy");

        outer.SendMessage("OnTriggerEnter", crate);
        Assert.Empty(log);
        outer.SendMessage("OnTriggerEnter", cordy);
        inner.SendMessage("OnTriggerEnter", cordy);
        // Leaving the inner trigger while still inside the outer one raises exit, but not the
        // actual leave.
        inner.SendMessage("OnTriggerExit", cordy);
        Assert.Equal(new[] { "enter outer", "enter inner", "exit inner" }, log);
        outer.SendMessage("OnTriggerExit", cordy);
        Assert.Equal(new[] { "exit outer", "left outer" }, log.Skip(3));
        outer.SendMessage("OnTriggerEnter", cordy);
        inner.SendMessage("OnTriggerEnter", cordy);
        // In this order the actual leave comes from the inner trigger, the last one left. So the
        // count of triggers holding the player is shared across PlayerTrigger instances.
        outer.SendMessage("OnTriggerExit", cordy);
        inner.SendMessage("OnTriggerExit", cordy);
        Assert.Equal(new[] { "enter outer", "enter inner", "exit outer", "exit inner", "left inner" }, log.Skip(5));
    }

    [Fact]
    public void SensorCountsOnlyForeignBodiesAndFreezeTriggerIgnoresEntersABlockingHookHolds()
    {
        Host.Reset();
        // The sensor gets its own trigger box. The child collider below counts as part of the
        // sensor.
        var sensor = Make<Sensor>(s => s.gameObject.AddComponent<BoxCollider>().isTrigger = true);
        var own = new GameObject("own").AddComponent<BoxCollider>();
        own.transform.parent = sensor.transform;
        int enters = 0, exits = 0;
        sensor.onEnter += c => enters++;
        sensor.onExit += c => exits++;
        Collider a = Body("A"), b = Body("B"), zone = Body("Z", true);

        // The sensor's own child and the trigger zone are ignored, so only a and b count. onEnter
        // fires at the first body, and onExit fires only when the last body leaves.
        foreach (var c in new[] { own, zone, a, b }) sensor.SendMessage("OnTriggerEnter", c);
        sensor.SendMessage("OnTriggerExit", a);
        Assert.Equal((1, 0), (enters, exits));
        sensor.SendMessage("OnTriggerExit", b);
        Assert.Equal((1, 1), (enters, exits));

        var freeze = Make<FreezeTrigger>(f => f.triggerTag = "Hook");
        int frozen = 0, unfrozen = 0;
        freeze.onFreezed += s => frozen++;
        freeze.onUnfreezed += s => unfrozen++;
        Collider h1 = Body("Hook"), h2 = Body("Hook");
        h1.gameObject.AddComponent<FreezeHook>();
        h2.gameObject.AddComponent<FreezeHook>();

        // The second hook's enter, made while already frozen, is ignored, so its exit does not
        // unfreeze. Only the first hook's exit does, and after that the second hook can freeze
        // again.
        freeze.SendMessage("OnTriggerEnter", h1);
        freeze.SendMessage("OnTriggerEnter", h2);
        Assert.Equal(1, frozen);
        freeze.SendMessage("OnTriggerExit", h2);
        Assert.Equal(0, unfrozen);
        freeze.SendMessage("OnTriggerExit", h1);
        freeze.SendMessage("OnTriggerEnter", h2);
        Assert.Equal((2, 1), (frozen, unfrozen));
    }

    [Fact]
    public void GameTimeScaleStretchesHeartbeatsAndDebugTimeControlSetsTheClockThatRealTimeReads()
    {
        Host.Reset();
        // The scale is global, so it is restored in finally for later tests.
        TimeCategoryHack.SetScale(TimeCategory.Game, 0.5f);
        try
        {
            var beat = Make<Heartbeat>(h => h.periodSeconds = 0.25f);
            int beats = 0;
            beat.onHearbeat += s => beats++;
            // At game scale 0.5, a 0.25 s period takes 0.5 s of real time, which is 30 frames: no
            // beat at 28, one at 32.
            Host.Step(28);
            Assert.Equal(0, beats);
            Host.Step(4);
            Assert.Equal(1, beats);
        }
        finally { TimeCategoryHack.SetScale(TimeCategory.Game, 1f); }

        Make<DebugTimeControl>(t => t.timeScale = 0.25f);
        Assert.Equal(0.25f, Time.timeScale);
        // 0.005 is 0.25 of a 0.02 s fixed step.
        Assert.Equal(0.005f, Time.fixedDeltaTime, 5);
        Make<RealTime>();
        Host.Step(2);
        // RealTime's playback rate is the inverse of the 0.25 time scale.
        Assert.Equal(4f, RealTime.playbackRate, 3);
    }

    [Fact]
    public void LinearGeneratorRampsPlaysBackPausesAndSeesaws()
    {
        Host.Reset();
        var gen = Make<LinearGenerator>(g => g.duration = 1f);
        var log = new List<string>();
        gen.onPlayStart += s => log.Add("start");
        gen.onPlayEnd += s => log.Add("end");
        gen.onRewindEnd += s => log.Add("rewound");

        gen.PlayAndStop(null);
        Host.Step(30);
        // 30 frames is half of the 1 s duration.
        Assert.Equal(0.5f, gen.GetValue(), 1);
        gen.Pause(null);
        float held = gen.GetValue();
        Host.Step(10);
        Assert.Equal(held, gen.GetValue());
        gen.Unause(null);
        // 40 more frames overshoot, so the value clamps at 1 and the generator goes idle.
        Host.Step(40);
        Assert.Equal(1f, gen.GetValue());
        Assert.Equal(LinearGenerator.Status.Idle, gen.status);
        gen.RewindAndStop(null);
        Host.Step(70);
        Assert.Equal(0f, gen.GetValue());
        // PlayAndStop raises no onPlayStart here, so only end and rewound are logged.
        Assert.Equal(new[] { "end", "rewound" }, log);

        log.Clear();
        // 150 frames (2.5 s) cover a forward pass, a backward pass and part of the next forward
        // pass, giving start, rewound, start.
        gen.SeesawLoop(null);
        Host.Step(150);
        Assert.Equal(new[] { "start", "rewound", "start" }, log);
    }

    [Fact]
    public void OscillatorsDriveSinksWithASineAtTheirRate()
    {
        Host.Reset();
        var slow = Make<OscillationGenerator>(o => o.oscillationsPerSecond = 0.5f);
        var fast = Make<FastOscillationGenerator>(o => o.oscillationsPerSecond = 0.5f);
        var slowSink = Sink();
        var fastSink = Sink();
        Bind(slow, slowSink);
        Bind(fast, fastSink);

        foreach (var frames in new[] { 15, 30, 45, 30 })
        {
            Host.Step(frames);
            // At 0.5 oscillations per second, the value is 0.5·(sin(2π·0.5·t) + 1) = 0.5·(sin(πt)
            // + 1), a wave from 0 to 1. Checks fall at 15, 45, 90 and 120 frames, and the fast
            // generator gets the looser tolerance.
            float expected = 0.5f * (Mathf.Sin(Mathf.PI * Time.time) + 1f);
            Assert.InRange(slowSink.transform.position.x - expected, -0.02f, 0.02f);
            Assert.InRange(fastSink.transform.position.x - expected, -0.05f, 0.05f);
        }
    }

    [Fact]
    public void InterfaceHelperFindsActiveOrAllImplementers()
    {
        Host.Reset();
        var on = Make<LinearGenerator>();
        var off = Make<LinearGenerator>();
        off.transform.parent = on.transform;
        off.gameObject.SetActive(false);
        Make<Heartbeat>();

        // Only the active generator is found here. FindDisabledMonoInterfaces also counts the
        // inactive child, and the Heartbeat does not match.
        Assert.Equal(new[] { on }, InterfaceHelper.FindMonoInterfaces<IDynamicActor>().ToArray());
        Assert.Equal(new[] { on }, InterfaceHelper.FindMonoInterfacesInChildren<IDynamicActor>(on.gameObject).ToArray());
        Assert.Equal(2, InterfaceHelper.FindDisabledMonoInterfaces<IDynamicActor>().Count());
        Assert.Equal(new[] { on }, InterfaceHelper.FindInterfaces<IDynamicActor>().ToArray());
    }

    /// <summary>
    /// The log shows how far each sequence got: after the timer, after waiting on other, and after
    /// one more frame.
    /// </summary>
    static System.Collections.IEnumerator Steps(List<string> log, string name, float wait, CoroutineHandle other)
    {
        log.Add(name + "0");
        yield return new WaitTimer(wait);
        log.Add(name + "1");
        if (other != null) yield return other;
        log.Add(name + "2");
        yield return null;
        log.Add(name + "3");
    }

    [Fact]
    public void UpdateMgrWaitsTimersAndHandlesPausesInactiveTargetsAndStops()
    {
        Host.Reset();
        new GameObject("mgr").AddComponent<UpdateMgr>();
        var log = new List<string>();
        var target = new GameObject("t");
        var a = UpdateMgr.inst.StartSequence(target, Steps(log, "a", 0.5f, null));
        // b runs on real time, waits 0.1 s and then waits for a to finish.
        UpdateMgr.inst.StartSequence(target, Steps(log, "b", 0.1f, a), SequenceType.RealTime);
        Host.Step(1);
        Assert.Equal(new[] { "a0", "b0" }, log);
        Host.Step(10);
        Assert.Equal("a0,b0,b1", string.Join(",", log));
        // While the target object is inactive, neither sequence moves on.
        target.SetActive(false);
        Host.Step(60);
        Assert.Equal("a0,b0,b1", string.Join(",", log));
        target.SetActive(true);
        Host.Step(40);
        // a runs to its end before b resumes, because b is waiting on a's handle.
        Assert.Equal("a0,b0,b1,a1,a2,a3,b2,b3", string.Join(",", log));
        var c = UpdateMgr.inst.StartSequence(target, Steps(log, "c", 0.5f, null));
        Host.Step(1);
        UpdateMgr.inst.StopSequence(c);
        var gone = new GameObject("gone");
        UpdateMgr.inst.StartSequence(gone, Steps(log, "d", 0.5f, null));
        Host.Step(1);
        UnityEngine.Object.Destroy(gone);
        Host.Step(60);
        // A stopped sequence and a sequence whose target was destroyed both never reach their
        // second log entry.
        Assert.DoesNotContain("c1", log);
        Assert.DoesNotContain("d1", log);
    }
}
