using System;
using System.Collections;
using UnityEngine;

/// The override routines an AnimLayer runs through UpdateMgr: each drives the layer's timeOverride.
public static class AnimLayerCoro
{
    /// Runs the layer's time down to 0 and holds it there.
    public static IEnumerator LowerRoutine(AnimLayer layer, Action done)
    {
        float t = layer.layerTime;
        while (t > 0f)
        {
            t = Mathf.Max(0f, t - Time.deltaTime);
            layer.timeOverride = new FastNullable<float>(t);
            yield return null;
        }
        if (done != null) done();
        while (true) yield return null;
    }

    public static IEnumerator SeesawRoutine(AnimLayer layer, Action done)
    {
        float t = layer.layerTime;
        while (true)
        {
            t += Time.deltaTime;
            layer.timeOverride = new FastNullable<float>(Mathf.PingPong(t, layer.currentTrack.length));
            yield return null;
        }
    }

    public static IEnumerator LoopRoutine(AnimLayer layer, float rate, Action done)
    {
        float t = layer.layerTime;
        while (true)
        {
            t = Mathf.Repeat(t + Time.deltaTime * rate, layer.currentTrack.length);
            layer.timeOverride = new FastNullable<float>(t);
            yield return null;
        }
    }

    /// Plays the current track once at the given rate and holds its last key.
    public static IEnumerator PlayRoutine(AnimLayer layer, float rate, Action done)
    {
        float t = layer.layerTime;
        float length = layer.currentTrack.length;
        while (t < length)
        {
            t = Mathf.Min(length, t + Time.deltaTime * rate);
            layer.timeOverride = new FastNullable<float>(t);
            yield return null;
        }
        if (done != null) done();
    }
}
