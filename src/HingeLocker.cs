using UnityEngine;

[RequireComponent(typeof(HingeJoint))]
public class HingeLocker : Dispatcher
{
    public bool lockAtMin;             // Reset motion state when rotator lands on a specific boundary
    public bool lockAtMax;             // Reset motion state when rotator lands on a specific boundary

    new public event Callback onLocked;

    /// <summary>
    /// Hides the inherited hingeJoint property with the cached component.
    /// </summary>
    HingeJoint hingeJoint;

    // Use this for initialization
    void Start()
    {
        hingeJoint = GetComponent<HingeJoint>();
    }

    // Update is called once per frame
    void Update()
    {
        // While at a limit, this reverses the axis, zeroes the spin and fires onLocked on every
        // such frame.
        if (lockAtMin && hingeJoint.angle <= hingeJoint.limits.min)
        {
            hingeJoint.axis = new Vector3(-hingeJoint.axis.x, -hingeJoint.axis.y, -hingeJoint.axis.z);
            rigidbody.angularVelocity = new Vector3(0.0f, 0.0f, 0.0f);
            if (onLocked != null) onLocked(this);
        }

        if (lockAtMax && hingeJoint.angle >= hingeJoint.limits.max)
        {
            hingeJoint.axis = new Vector3(-hingeJoint.axis.x, -hingeJoint.axis.y, -hingeJoint.axis.z);
            rigidbody.angularVelocity = new Vector3(0.0f, 0.0f, 0.0f);
            if (onLocked != null) onLocked(this);
        }
    }
}
