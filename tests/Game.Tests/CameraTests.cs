/*
 * Builds small scenes with a main camera tagged MainCamera that carries CordyCamera, box triggers
 * that carry CameraTrigger, and a player collider tagged Cordy. The trigger tests reset Host, step
 * once, then send OnTriggerEnter and OnTriggerExit by SendMessage and check which Attribs instance
 * the camera holds. Further tests cover the camera's push, set and pop stack, Bound.Clamp, and how
 * ClipState routes its named events to Dispatcher targets.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CameraTests
{
    /// <summary>
    /// The MainCamera tag makes this the camera that Unity's Camera.main returns.
    /// </summary>
    static CordyCamera MainCordyCamera(CordyCamera.Attribs attribs)
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        var cam = go.AddComponent<CordyCamera>();
        cam.attribs = attribs;
        return cam;
    }

    /// <summary>
    /// doPushPop picks between the two trigger behaviours that the first two tests check: push on
    /// enter and pop on exit, or replace and keep.
    /// </summary>
    static CameraTrigger Trigger(CordyCamera.Attribs attribs, bool doPushPop)
    {
        var go = new GameObject("Camera Trigger");
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<PlayerTrigger>();
        var t = go.AddComponent<CameraTrigger>();
        t.attribs = attribs;
        t.doPushPop = doPushPop;
        return t;
    }

    /// <summary>
    /// The returned collider is the argument that the tests pass with each trigger message.
    /// </summary>
    static Collider Player()
    {
        var go = new GameObject("Cordy");
        go.tag = "Cordy";
        return go.AddComponent<CapsuleCollider>();
    }

    [Fact]
    public void NestedCameraTriggersPushTheirAttribsOnEnterAndPopThemOnExit()
    {
        Host.Reset();
        var normal = new CordyCamera.Attribs();
        var cam = MainCordyCamera(normal);
        var wide = new CordyCamera.Attribs();
        // Assert.Same compares references, so the attribs are told apart by identity, not by this
        // field.
        var close = new CordyCamera.Attribs { predictionRate = 2 };
        var outer = Trigger(wide, true);
        var inner = Trigger(close, true);
        var player = Player();
        Host.Step(1);

        outer.SendMessage("OnTriggerEnter", player);
        inner.SendMessage("OnTriggerEnter", player);
        Assert.Same(close, cam.attribs);
        inner.SendMessage("OnTriggerExit", player);
        Assert.Same(wide, cam.attribs);
        outer.SendMessage("OnTriggerExit", player);
        Assert.Same(normal, cam.attribs);
        // By now the camera holds its starting set again, and popping past it throws.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => cam.PopProperties());
    }

    [Fact]
    public void CameraTriggerWithoutPushPopReplacesTheAttribsAndKeepsThemOnExit()
    {
        Host.Reset();
        var cam = MainCordyCamera(new CordyCamera.Attribs());
        var wide = new CordyCamera.Attribs();
        var trigger = Trigger(wide, false);
        var player = Player();
        Host.Step(1);

        trigger.SendMessage("OnTriggerEnter", player);
        trigger.SendMessage("OnTriggerExit", player);
        Assert.Same(wide, cam.attribs);
    }

    [Fact]
    public void PoppingRestoresEachEarlierAttribSetInTurn()
    {
        Host.Reset();
        var a = new CordyCamera.Attribs();
        var b = new CordyCamera.Attribs();
        var c = new CordyCamera.Attribs();
        var cam = MainCordyCamera(a);
        // Trace of the stack: start with a; the push saves a and makes b current; SetProperties
        // replaces b with c without saving it; the push saves c and makes b current. The pops then
        // give c, then a, and a third pop throws.
        cam.PushProperties(b);
        cam.SetProperties(c);
        cam.PushProperties(b);
        cam.PopProperties();
        Assert.Same(c, cam.attribs);
        cam.PopProperties();
        Assert.Same(a, cam.attribs);
        Assert.Throws<System.ArgumentOutOfRangeException>(() => cam.PopProperties());
    }

    [Fact]
    public void BoundClampHoldsAValueWithinMinAndMax()
    {
        var bound = new CordyCamera.Bound { min = -1, max = 2 };
        float low = -5, mid = 0.5f, high = 7;
        // Clamping -5, 0.5 and 7 to the bound [-1, 2] gives -1, 0.5 and 2.
        bound.Clamp(ref low);
        bound.Clamp(ref mid);
        bound.Clamp(ref high);
        Assert.Equal(new[] { -1f, 0.5f, 2f }, new[] { low, mid, high });

        // With min above max, clamping 0 gives max, 1.
        var crossed = new CordyCamera.Bound { min = 3, max = 1 };
        float u = 0;
        crossed.Clamp(ref u);
        Assert.Equal(1f, u);
    }

    static ClipState ClipWithEvents(string[] eventNames, params Dispatcher.Event[] defaults)
    {
        var go = new GameObject("Clip");
        // The object stays inactive until both arrays are set, so the component's Awake and
        // OnEnable see them filled.
        go.SetActive(false);
        var clip = go.AddComponent<ClipState>();
        clip.eventData = System.Array.ConvertAll(eventNames, n => new ClipState.EventData { eventName = n });
        clip.defaultEvents = defaults;
        go.SetActive(true);
        return clip;
    }

    [Fact]
    public void ClipStateEventsReachTheirActors()
    {
        Host.Reset();
        var generator = new GameObject("Generator").AddComponent<LinearGenerator>();
        generator.durations = new[] { 1f, 4f };
        var clip = ClipWithEvents(new[] { "stomp" },
            new Dispatcher.Event { name = "stomp", target = generator.gameObject, actionName = "SetDurationTo1" });

        // Raising stomp runs SetDurationTo1 on the generator, which leaves duration at 4, the
        // second entry of durations.
        clip.Raise("stomp");
        Assert.Equal(4f, generator.duration);
    }

    [Fact]
    public void ClipStateRegistersOnlyDefaultEventsNamedInItsEventData()
    {
        Host.Reset();
        var generator = new GameObject("Generator").AddComponent<LinearGenerator>();
        generator.durations = new[] { 1f, 4f };
        var clip = ClipWithEvents(new[] { "stomp" },
            new Dispatcher.Event { name = "land", target = generator.gameObject, actionName = "SetDurationTo0" });

        // The default event named land is not in eventData, so Raise cannot find it and the
        // generator's duration stays 10, a value not in durations.
        Assert.Throws<KeyNotFoundException>(() => clip.Raise("land"));
        Assert.Equal(10f, generator.duration);
    }
}
