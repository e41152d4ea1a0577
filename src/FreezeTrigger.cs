/*
 * Freeze and Unfreeze set isFrozen and raise their events. Hook entries and exits raise the same
 * events without touching isFrozen, and entries are gated by the combined delegate of the hooks
 * already inside.
 */
using UnityEngine;

public class FreezeTrigger : Trigger<FreezeHook>
{
    public bool isFrozen = false;
    public event Dispatcher.Callback onFreezed;
    public event Dispatcher.Callback onUnfreezed;
    event FreezeDelegate enableFreeze;
    System.Collections.Generic.List<FreezeHook> mHooks = new System.Collections.Generic.List<FreezeHook>();

    public void Freeze(Dispatcher sender)
    {
        isFrozen = true;

        Fire(onFreezed, this);
    }

    public void Unfreeze(Dispatcher sender)
    {
        isFrozen = false;

        Fire(onUnfreezed, this);
    }

    protected override void OnEnter(FreezeHook hook)
    {
        if (enableFreeze != null)
        {
            // If any registered delegate returns true, the entry is ignored. Since FreezeHook's
            // delegate from Awake returns true, once one such hook is inside, later entries stop
            // here.
            foreach (FreezeDelegate del in enableFreeze.GetInvocationList())
            {
                if (del(this))
                    return;
            }
        }

        // Registration happens only when nothing vetoed the entry, and OnExit relies on mHooks to
        // tell.
        enableFreeze += hook.enableFreeze;
        mHooks.Add(hook);

        Fire(onFreezed, this);
    }

    protected override void OnExit(FreezeHook hook)
    {
        // Only a hook whose enter was registered unfreezes on its exit.
        if (!mHooks.Remove(hook))
            return;
        enableFreeze -= hook.enableFreeze;

        Fire(onUnfreezed, this);
    }
}
