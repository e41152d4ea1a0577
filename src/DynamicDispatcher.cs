/*
 * Keeps a name-to-callback registry beside the base dispatcher's subscriptions, so callbacks can
 * be raised or removed by key. Awake clears any earlier registry entries, then subscribes only the
 * default events whose names appear in the subclass's ListDynamicEvents.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class DynamicDispatcher : Dispatcher
{
    private Dictionary<string, Callback> mRegistry;

    public abstract IEnumerable<string> ListDynamicEvents();

    protected DynamicDispatcher()
    {
        mRegistry = new Dictionary<string, Callback>();
    }

    public void Subscribe(string key, Callback callback)
    {
        // Unity's overloaded equality reports a destroyed component as null, so this branch
        // catches calls on a destroyed dispatcher.
        if(this == null) {
            Debug.LogError("Dynamic dispatcher is null -- whatever asked you to subscribe");
        }
        else {
            // Dictionary.Add throws if the key is already registered, so each key holds one
            // callback.
            mRegistry.Add(key, callback);
            base.Subscribe(key, callback);
        }
    }

    public void Unsubscribe(string key, Callback callback)
    {
        mRegistry.Remove(key);
        base.Unsubscribe(key, callback);
    }

    public void UnsubscribeAll(string key)
    {
        var callback = mRegistry[key];
        if (callback != null) Unsubscribe(key, callback);
    }

    public void Raise(string key)
    {
        // Throws KeyNotFoundException for a key that was never subscribed.
        mRegistry[key](this);
    }

    protected override void Awake()
    {
        base.Awake();
        mRegistry = mRegistry ?? new Dictionary<string, Callback>();

        if (mRegistry.Count > 0)
        {
            // Keys are copied first because UnsubscribeAll removes registry entries while the loop
            // runs.
            var registeredKeys = new List<string>(mRegistry.Keys);
            foreach (var key in registeredKeys)
            {
                UnsubscribeAll(key);
            }
            mRegistry.Clear();
        }

        var verifiedEvents = new HashSet<string>(ListDynamicEvents());
        foreach (var e in defaultEvents)
        {
            if (e != null && verifiedEvents.Contains(e.name))
            {
                var actor = e.target.GetInterface<IDynamicActor>();
                var action = e.actionName;
                Subscribe(e.name, sender => actor.Actuate(action, sender));
            }
        }
    }
}
