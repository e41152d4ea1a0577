/*
 * Switches a target GameObject on or off when dispatched, through ActivateTarget and
 * DeactivateTarget, and draws an editor icon at its position. With setRecursively set, it reaches
 * every Activator at or below this transform, this one included, instead of only its own target.
 */
using System;
using UnityEngine;

[AddComponentMenu("Gameplay/Activator")]
public class Activator : MonoBehaviour
{
    // Public variables.
    public GameObject target;
    public bool setRecursively = false;

    // Convenient function class.
    private void SetTargetActive(bool active)
    {
        if (setRecursively == false && target != null)
            target.active = active;
        else if (setRecursively == true)
        {

            Activator[] ae = FindObjectsOfType(typeof(Activator)) as Activator[];
            foreach (Activator ac in ae)
            {
                Transform tc = ac.transform;
                // Climbing the parents of each Activator's transform shows whether this transform
                // is that transform or one of its ancestors; if so, that Activator's target is
                // switched when it is not null.
                while (tc != null)
                {
                    if (tc == transform)
                    {
                        if (ac.target != null)
                            ac.target.active = active;
                        break;
                    }
                    tc = tc.parent;
                }
            };
        };
    }

    // Activate / Deactivate functions.
    public void ActivateTarget(Dispatcher d)
    {
        SetTargetActive(true);
    }
    public void DeactivateTarget(Dispatcher d)
    {
        SetTargetActive(false);
    }

    // Draw editor icons.
    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "Activator Icon.tif");
    }
}
