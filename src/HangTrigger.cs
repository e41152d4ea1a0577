/*
 * Hides its renderer at start and offers itself as a hang candidate to an entering CordyHang,
 * unless the trigger sits lower than that CordyHang.
 */
using UnityEngine;

public class HangTrigger : Trigger<CordyHang>
{
    void Start()
    {
        // Turn off the collider's renderer
        if (renderer)
        {
            renderer.enabled = false;
        }
    }

    protected override void OnEnter(CordyHang cordy)
    {
        // too low
        if (transform.position.y < cordy.transform.position.y)
        {
            return;
        }

        cordy.CandidateForHang(this);
    }
}
