/*
 * Binds one float source to any number of sinks. Awake turns the serialized target and method-name
 * pairs into delegates, finding the component through DynamicActor.Type. Update reads the source
 * each frame, skips values that have not changed unless forced, and pushes scale*value+offset to
 * every registered sink. In the editor, when showSignals is set and the game is not playing, it
 * draws yellow lines from this object toward each sink's target.
 */
using UnityEngine;
using System;

// Called a signal, because C# already defines EventHandler and Event.
[AddComponentMenu("Signals/Signal Binding")]
public class Signal : MonoBehaviour
{
    #region Data Structures

    /// <summary>
    /// Names a method on a component of target. The component is located through DynamicActor.Type,
    /// and the method is bound by name when a delegate is created.
    /// </summary>
    [Serializable]
    public class SerializedCallback
    {
        public GameObject target;

        // Name of method on script to call.
        public string methodName;
    }

#endregion

    public bool isActive = true;

    // Will be retrieved every frame.
    public bool forceUpdateEveryFrame = false;
    
    public static bool showSignals = false;

    public float scale = 1.0f;
    public float offset = 0.0f;

    [HideInInspector]
    public SerializedCallback source;

    [HideInInspector]
    public SerializedCallback[] sinks;

    // Used only for getting, not for setting.
    public delegate float Getter();
    /// <summary>
    /// Built once in Awake from source; Update calls it each frame while active.
    /// </summary>
    public Getter getSource;

    // Sets a cached value on the script.
    public delegate void Setter(float u);
    /// <summary>
    /// A multicast event, so one source value is delivered to every sink registered through
    /// RegisterSink.
    /// </summary>
    public event Setter setSink;

    /// <summary>
    /// Starts at infinity so the first source value never matches it, and the first active Update
    /// always reaches the sinks.
    /// </summary>
    private float mPrevValue = Mathf.Infinity;
    
    public void Activate(Dispatcher d)
    {
        isActive = true;
    }
    
    public void Deactivate(Dispatcher d)
    {
        isActive = false;
    }

    #region Event Handlers

    void Awake()
    {
        // Collect and cache all the source functions.
        getSource = (Getter)Delegate.CreateDelegate(typeof(Getter), source.target.GetComponent(DynamicActor.Type(source.target)), source.methodName);

        // Each sink is bound in order, and sinks are then invoked in this registration order.
        for(int i = 0; i < sinks.Length; ++i) {
            RegisterSink(this.sinks[i]);
        }
    }
    
    void Update()
    {
        if(!isActive)
            return;

        float sourceValue = getSource();
        // Mathf.Approximately treats values within a tiny tolerance as equal, so sinks hear only
        // real changes unless forceUpdateEveryFrame is set.
        if(!forceUpdateEveryFrame && Mathf.Approximately(sourceValue, mPrevValue))
            return;

        mPrevValue = sourceValue;
        
        // With scale 2 and offset 0.5, a source value of 0.25 becomes 1.0 at the sinks.
        float v = scale*mPrevValue + offset;
        if(setSink != null) setSink(v);
    }

    /// <summary>
    /// Returns without drawing when the target is missing, when the sink is itself a Signal, or
    /// when no matching method exists, because CreateDelegate then throws ArgumentException. Other
    /// sinks get lines from this object's position to the target's position.
    /// </summary>
    void DrawParabolaGizmo(SerializedCallback callback)
    {
        if(callback.target == null)
            return;

        float sinkY;
        try {
            Signal.Setter sinkSetter = (Signal.Setter)Delegate.CreateDelegate(typeof(Signal.Setter), callback.target.GetComponent(DynamicActor.Type(callback.target)), callback.methodName);
            Signal sinkSignal = sinkSetter.Target as Signal;

            if(sinkSignal != null) {
                return;
            } else {
                sinkY = sinkSetter.Target is MonoBehaviour? ((MonoBehaviour)sinkSetter.Target).transform.position.y : 0.0f;
            }
        } catch(System.ArgumentException) {
            return;
        }

        const int wrapSize = 10;

        float sourceY = transform.position.y;

        int wrapDiff = MathUtil.WrapDiff(sinkY, sourceY, wrapSize);

        int segments = 10;
        // A wrap difference of zero picks the Linear curve height; any other difference picks
        // Parabola, with its sign taken from the difference.
        float height = wrapDiff == 0? MathUtil.Linear(sinkY, sourceY, segments) : MathUtil.Parabola(sinkY, sourceY, MathUtil.Signum((float)wrapDiff)*(float)segments/Mathf.Abs(wrapDiff));

        // Draws the curve as 10 line segments.
        for(int i = 0; i < segments; ++i) {
            float current = MathUtil.WrappedAdd(wrapSize,   sinkY, (float)(i+0)/segments);
            float next    = MathUtil.WrappedAdd(wrapSize,   sinkY, (float)(i+1)/segments);

            float startOffset = wrapDiff == 0? MathUtil.Linear   (current, sourceY, height) :
                                         MathUtil.Parabola (current, sourceY, height);
            float endOffset = wrapDiff == 0? MathUtil.Linear   (next, sinkY, sourceY) :
                                       MathUtil.Parabola (next, sinkY, sourceY, height);

            Gizmos.DrawLine(transform.position + Vector3.up*startOffset, callback.target.transform.position + Vector3.up*endOffset);
        }
    }

    private void OnDrawGizmos()
    {
        // Gizmos are drawn only in edit mode and only when the static showSignals flag is on,
        // which applies to every Signal at once.
        if(Application.isPlaying || !showSignals)
            return;

        Gizmos.color = Color.yellow;
        for(int i = 0; i < sinks.Length; ++i) {
            DrawParabolaGizmo(sinks[i]);
        }
    }
    
#endregion
    
    #region Helpers

    public void RegisterSink(SerializedCallback sink)
    {
        Setter sinkSetter = (Setter)Delegate.CreateDelegate(typeof(Setter), sink.target.GetComponent(DynamicActor.Type(sink.target)), sink.methodName);
        // Adds a freshly created delegate; registering the same sink twice makes it receive each
        // value twice.
        setSink += sinkSetter;
    }

    /// <summary>
    /// Removal works with a new delegate because delegates compare equal when they share the same
    /// target object and method.
    /// </summary>
    public void UnregisterSink(SerializedCallback sink)
    {
        Setter sinkSetter = (Setter)Delegate.CreateDelegate(typeof(Setter), sink.target.GetComponent(DynamicActor.Type(sink.target)), sink.methodName);
        setSink -= sinkSetter;
    }

    /// <summary>
    /// Removes the sink at this position from the event only; the sinks array itself keeps the
    /// entry.
    /// </summary>
    public void UnregisterSink(int index)
    {
        var sink = sinks[index];
        Setter sinkSetter = (Setter)Delegate.CreateDelegate(typeof(Setter), sink.target.GetComponent(DynamicActor.Type(sink.target)), sink.methodName);
        setSink -= sinkSetter;
    }

#endregion    
}
