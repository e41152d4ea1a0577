using UnityEngine;
using System;

// Called a signal, because C# already defines EventHandler and Event.
[AddComponentMenu("Signals/Signal Binding")]
public class Signal : MonoBehaviour
{
    #region Data Structures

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
    public Getter getSource;

    // Sets a cached value on the script.
    public delegate void Setter(float u);
    public event Setter setSink;

    /// <summary>
    /// Starts at infinity so the first value read always differs and is always sent to the sinks.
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

    /// <summary>
    /// Binds by name through reflection; a missing target, component or method throws here and the
    /// component fails to wake.
    /// </summary>
    void Awake()
    {
        // Collect and cache all the source functions.
        getSource = (Getter)Delegate.CreateDelegate(typeof(Getter), source.target.GetComponent(DynamicActor.Type(source.target)), source.methodName);

        for(int i = 0; i < sinks.Length; ++i) {
            RegisterSink(this.sinks[i]);
        }
    }
    
    void Update()
    {
        if(!isActive)
            return;

        float currentGetTemp = getSource();
        // Values within float tolerance of the last one are skipped unless forceUpdateEveryFrame
        // is set.
        if(!forceUpdateEveryFrame && Mathf.Approximately(currentGetTemp, mPrevValue))
            return;

        mPrevValue = currentGetTemp;
        
        // The raw value is stored before scaling, so scale and offset do not affect the change
        // check.
        float v = scale*mPrevValue + offset;
        if(setSink != null) setSink(v);
    }

    /// <summary>
    /// Editor gizmo that draws a curved line from this object to a sink. Sinks whose method lives
    /// on another Signal, or that cannot be bound, are not drawn.
    /// </summary>
    void DrawParabolaGizmo(SerializedCallback callback)
    {
        if(callback.target == null)
            return;

        float th;
        try {
            System.Type thType = DynamicActor.Type(callback.target);
            Signal.Setter th2 = (Signal.Setter)Delegate.CreateDelegate(typeof(Signal.Setter), callback.target.GetComponent(thType), callback.methodName);
            Signal sg = th2.Target as Signal;

            if(sg != null) {
                return;
            } else {
                th = th2.Target is MonoBehaviour? ((MonoBehaviour)th2.Target).transform.position.y : 0.0f;
            }
        } catch(System.ArgumentException) {
            return;
        }

        const int th1 = 10;

        float td = transform.position.y;

        // WrapDiff result selects the path: 0 draws a straight line, any other value draws a
        // parabola.
        int tx = MathUtil.WrapDiff(th, td, th1);

        int ty = 10;
        float tz = tx == 0? MathUtil.Linear(th, td, ty) : MathUtil.Parabola(th, td, MathUtil.Signum((float)tx)*(float)ty/Mathf.Abs(tx));

        // Draws the curve as ty = 10 line segments.
        for(int taq = 0; taq < ty; ++taq) {
            float current  = MathUtil.WrappedAdd(th1,   th, (float)(taq+0)/ty);
            float destTemp = MathUtil.WrappedAdd(th1,   th, (float)(taq+1)/ty);

            float scrToTemp = tx == 0? MathUtil.Linear   (current, td, tz) :
                                       MathUtil.Parabola (current, td, tz);
            float tempToDest = tx == 0? MathUtil.Linear   (destTemp, th, td) :
                                        MathUtil.Parabola (destTemp, th, td, tz);

            Vector3 tup = Vector3.up;
            Gizmos.DrawLine(transform.position + tup*scrToTemp, callback.target.transform.position + tup*tempToDest);
        }
    }

    private void OnDrawGizmos()
    {
        // Drawn only in edit mode and only when the static showSignals flag is on.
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
        Setter sinkTemp = (Setter)Delegate.CreateDelegate(typeof(Setter), sink.target.GetComponent(DynamicActor.Type(sink.target)), sink.methodName);
        setSink += sinkTemp;
    }

    /// <summary>
    /// Builds a new delegate to the same target and method; delegate removal matches on target and
    /// method, so the one added by RegisterSink is removed.
    /// </summary>
    public void UnregisterSink(SerializedCallback sink)
    {
        Setter sinkTemp = (Setter)Delegate.CreateDelegate(typeof(Setter), sink.target.GetComponent(DynamicActor.Type(sink.target)), sink.methodName);
        setSink -= sinkTemp;
    }

    public void UnregisterSink(int index)
    {
        var v = sinks[index];
        Setter sinkTemp = (Setter)Delegate.CreateDelegate(typeof(Setter), v.target.GetComponent(DynamicActor.Type(v.target)), v.methodName);
        setSink -= sinkTemp;
    }

#endregion    
}
