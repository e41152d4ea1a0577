/*
 * A sign whose rotor turns to one of targetRotations after delay seconds. It lists one action
 * "RotateTo i" per entry, and DoAction starts the spin that such an action names. Start spins to
 * the entry chosen by the world's "arrowIndex" value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class ArrowSign : MonoBehaviour, IDynamicActor
{

    private const string PREFIX = "RotateTo ";

    public float[] targetRotations;

    public Transform rotor;
    public float extraSpin;
    public float delay;

    public IEnumerable<string> ListDynamicActions()
    {
        for (int i = 0; i < targetRotations.Length; ++i)
            yield return PREFIX + i;
    }

    public void DoAction(Dispatcher sender, string action)
    {
        var regex = new Regex(PREFIX + @"(\d+)");
        // e.g. "RotateTo 2" spins to targetRotations[2]; actions that don't match are ignored.
        var match = regex.Match(action);
        if (match.Success)
        {
            var idStr = match.Groups[1].Value;
            int id;
            if (int.TryParse(idStr, out id))
            {
                StartCoroutine(SpinNow(targetRotations[id]));
            }
        }
    }

    void Start()
    {
        StartCoroutine(SpinNow(targetRotations[World.current.Get<int>("arrowIndex")]));
    }

    void Update()
    {
    }

    IEnumerator SpinNow(float target)
    {
        yield return new WaitForSeconds(delay);
        var from = rotor.localEulerAngles.z;
        var to = target + extraSpin * 360.0f;
        var fromRad = from / 180.0f * Mathf.PI;
        var toRad = to / 180.0f * Mathf.PI;
        var c = Mathf.Cos(fromRad);
        var s = Mathf.Sin(fromRad);
        var tc = Mathf.Cos(toRad);
        var ts = Mathf.Sin(toRad);
        // Angle between the start and end directions, from their unit vectors' dot product clamped
        // against rounding; turning from 0 to 90 degrees gives about 1.57. Whole extra spins don't
        // add to it.
        var dist = Mathf.Acos(Mathf.Clamp(c * tc + s * ts, -1.0f, 1.0f));
        if (dist > 1.8f)
        {
            dist = 1.8f;
        }
        var evalFunc = FastAnimCoro.easeOutCubic;
        if (dist > 0.08f)
        {
            evalFunc = FastAnimCoro.easeInOutCubic;
        }
        // Duration grows with that angle, which is capped at 1.8, so it runs from 90 up to 171.
        StartCoroutine(FastAnimCoro.RotateTo(rotor, to, 90.0f + dist * 45.0f, evalFunc, (t) =>
        {
            if (rotor.localEulerAngles.z >= 180.0f)
            {
                // Angles of 180 or more are kept as the negative equivalent, e.g. 270 becomes -90.
                rotor.localEulerAngles = new Vector3(0.0f, 0.0f, -(360.0f - rotor.localEulerAngles.z));
            }
        }));
    }
}
