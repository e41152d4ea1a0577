/*
 * A ball on a plane that a plug can pull and then throw. BeginPull freezes its body, frees it from
 * the plane and disables its collider; while it is held, Update keeps its x on the plug's x. Throw
 * gives it a velocity with no y part and turns its collider back on. After a throw it breaks
 * through Game.Break when it meets a non-Breakable trigger or its speed drops below breakSpeed.
 */
using System;
using UnityEngine;

public class Ball : PlaneBody, IThrowable, IBreaker, IGravitySocketPullee
{
    public float throwFactor;
    public float breakSpeed;
    private Collider mCollider;
    private ThrowHelper mThrower;
    private Plug mPlug;

    private bool mIsThrown;
    private bool mIsHeld;
    private bool mIsPullable;

    void IGravitySocketPullee.AddForce(Vector3 force)
    {
        rigidbody.AddForce(force);
    }

    void IGravitySocketPullee.Freeze(Vector3 position, bool disablePlaneConstraints)
    {
        if (disablePlaneConstraints == true)
        {
            RemovePlaneConstraints();
        }
    }

    bool IGravitySocketPullee.IsPullable()
    {
        return mIsPullable;
    }

    PlaneBody IThrowable.AsPlaneBody()
    {
        return this;
    }

    GameObject IThrowable.GetColliderGroup()
    {
        return gameObject;
    }

    bool IThrowable.CanPull()
    {
        // A ball already thrown can't be pulled again.
        return mIsPullable && !mIsThrown;
    }

    bool IThrowable.BeginLift()
    {
        return mIsHeld;
    }

    void IThrowable.BeginPull(Plug plug)
    {
        if (mIsThrown || !mIsPullable)
        {
            return;
        }
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        RemovePlaneConstraints();
        mCollider.enabled = false;
        mIsHeld = true;
        mPlug = plug;
    }
    void IThrowable.BeganPull()
    {
        StartCoroutine(FastAnimCoro.RotateTo(transform.FindChild("rotor"), 1080.0f, 60.0f, FastAnimCoro.easeInOutCirc));
    }

    void IThrowable.Throw(Vector3 direction)
    {
        if (mIsThrown)
        {
            return;
        }
        mIsThrown = true;
        mIsHeld = false;
        mPlug = null;
        var force = direction * throwFactor;
        // Vertical force is dropped: direction (1,1,0) with throwFactor 5 gives velocity (5,0,0).
        force.y = 0.0f;
        rigidbody.velocity = force;
        // The helper is made on the first throw only, and its presence is what enables the
        // slow-speed break in FixedUpdate.
        if (mThrower == null)
        {

            mThrower = new ThrowHelper(this);
            mThrower.collideTags = new String[] { "attractor", "spot_door", "scene_step" };
        }
        mCollider.enabled = true;
        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
    }

    void IBreaker.OnBreak()
    {
        Destroy(gameObject);
    }

    private void Start()
    {
        mCollider = GetComponent<Collider>();
        // Only a non-kinematic ball can be pulled.
        mIsPullable = !GetComponent<Rigidbody>().isKinematic;
    }

    protected override void FixedUpdate()
    {
        if (mIsHeld == false)
        {
            rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0.0f, rigidbody.velocity.z);
            base.FixedUpdate();
        }
        // e.g. breakSpeed 0.5 and a speed of 0.3 after a throw break the ball.
        if (rigidbody.velocity.magnitude < breakSpeed && mThrower != null)
        {
            Game.Break(this);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (mIsThrown && c.GetComponent<Breakable>() == null)
        {
            Game.Break(this);
        }
    }
    void Update()
    {
        if (mIsHeld == true)
        {
            var pos = transform.position;
            pos.x = mPlug.transform.position.x;
            transform.position = pos;
        }
    }

    private void OnDestroy()
    {
        // A ball destroyed while still plugged tells its plug.
        if (mPlug != null)
        {
            mPlug.NotifyUnplug();
        }
    }
}
