using UnityEngine;
using System.Collections.Generic;

public class StandTargetTrigger : MonoBehaviour
{
    public Transform floor;

    List<StandTargetTriggerHelper> helpers = new List<StandTargetTriggerHelper>();

    void Start()
    {
        // Turn off the collider's renderer
        if (renderer)
        {
            renderer.enabled = false;
        }
    }

    void OnTriggerEnter(Collider c)
    {
        // Helpers sit on the root of whatever entered, so several colliders of one character share
        // one helper.
        Transform t = c.transform.root;

        bool isTargetable = c.GetComponent<TargetableTrigger>();

        StandTargetTriggerHelper[] helpers = t.GetComponentsInChildren<StandTargetTriggerHelper>();
        StandTargetTriggerHelper helper;
        // Reuses a helper found anywhere under the root; otherwise one is added to the root
        // itself.
        if (helpers.Length != 0)
        {
            helper = helpers[0];
        }
        else
        {
            helper = t.gameObject.AddComponent<StandTargetTriggerHelper>();
        }

        // Overwritten on every enter, so the latest collider decides mwp and floor.
        helper.mwp = c.gameObject.GetInterface<MoveWithPlatforms>();
        helper.floor = floor;
        helper.colliders++;

        // Only colliders carrying TargetableTrigger become jump targets, once each; others still
        // get a helper.
        if (isTargetable && !CordyJump.targets.Contains(helper))
        {
            CordyJump.targets.Add(helper);
        }
    }

    void OnTriggerExit(Collider c)
    {
        Transform t = c.transform.root;

        // Exit looks only on the root object and removes the helper once the last collider from
        // that root has left.
        StandTargetTriggerHelper helper = t.gameObject.GetComponent<StandTargetTriggerHelper>();
        if (helper != null && --helper.colliders <= 0)
        {
            CordyJump.targets.Remove(helper);
            GameObject.Destroy(helper);
        }
    }
}
