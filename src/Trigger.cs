/*
 * Narrows tag-filtered trigger events to colliders carrying a HookType component, and hands that
 * component to OnEnter or OnExit, which do nothing unless overridden.
 */
using UnityEngine;

public abstract class Trigger<HookType> : TagTrigger
    where HookType : Component
{
    protected virtual void OnEnter(HookType t) { }
    protected virtual void OnExit(HookType t) { }

    protected override void OnTagEnter(Collider c)
    {
        // GetComponent looks only on the collider's own GameObject, not on its parents.
        HookType t = c.GetComponent<HookType>();

        if (t != null)
            OnEnter(t);
    }
    protected override void OnTagExit(Collider c)
    {
        HookType t = c.GetComponent<HookType>();

        if (t != null)
            OnExit(t);
    }
}
