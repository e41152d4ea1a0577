/*
 * Yielded from an UpdateMgr sequence, a WaitTimer makes that sequence wait time seconds before it
 * resumes.
 */
using UnityEngine;

public class WaitTimer
{
    public float time;

    public WaitTimer(float time) { this.time = time; }
}
