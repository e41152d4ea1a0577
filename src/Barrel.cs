/*
 * A barrel rolling along a plane. Start fits the capsule's height to the inner mesh and derives a
 * sideways angle offset from the barrel's distance to the plane. FixedUpdate sets the velocity
 * from speed, gravity along the plane normal and that offset, which decays each step, and Update
 * spins the inner mesh. Touching a moving-plane trigger switches plane and skips velocity updates
 * for up to maxPostponedFixedDeltaTime; touching a plane container switches plane and disables the
 * barrel.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class Barrel : PlaneBody
{
    private CapsuleCollider mCollider;
    private Transform mInner;
    private float mInnerAngle;
    private float mAngleStep;
    private float mAngleOffset;
    private float mAngleOffsetSign;
    private Renderer mRenderer;
    private const float maxPostponedFixedDeltaTime = 0.1f;
    private float mPostponedFixedDeltaTime;
    public float speed;
    public bool doPlaneToggleInitial;

    void Start()
    {
        mCollider = GetComponent<CapsuleCollider>();

        var inner = transform.FindChild("inner");
        if (inner != null)
        {
            mCollider.height = inner.GetComponent<MeshFilter>().mesh.bounds.size.z * 1.001f;
            mInner = inner;

            mRenderer = GetComponentInChildren<MeshRenderer>();

            var planeDistance = (transform.position - plane.ClosestPointOnPlane(transform.position)).magnitude;
            // Twice the angle whose tangent is a quarter of the radius over the plane distance:
            // radius 1 at distance 0.25 gives 90 degrees.
            var angleOffsetRad = 2.0f * Mathf.Atan(0.5f * (0.5f * mCollider.radius) / planeDistance);
            mAngleOffset = angleOffsetRad / Mathf.PI * 180.0f;
        }

        if (doPlaneToggleInitial)
        {
            ToggleMovingPlane();
        }
    }

    public override void ResetPlane()
    {
        var planeObj = World.current.Get<GameObject>("barrelMovingPlane");
        if (planeObj == null)
        {
            planeObj = World.current.Get<GameObject>("barrelXZPlane");
        }
        // The moving plane is used when present, else the XZ plane, keeping the current normal.
        plane = Closet.BuildPlane(planeObj, plane.normal, true);

        cuttingCollider.transform.position = new Vector3(0.0f, 1000.0f, 0.0f);
        mAngleStep = World.current.Get<float>("barrelRotationAngleStep");
        mAngleOffsetSign = World.current.Get<float>("barrelOffsetSign");
    }

    protected override void FixedUpdate()
    {
        // While a postponement is pending, steps are skipped until it runs out; 0.1 with a 0.02
        // step skips about five.
        if (mPostponedFixedDeltaTime > 0.0f)
        {
            mPostponedFixedDeltaTime -= Platform.fixedDeltaTime;
            if (mPostponedFixedDeltaTime < 0.0f)
            {
                mPostponedFixedDeltaTime = 0.0f;
            }
            else
            {
                return;
            }
        }
        else if (mPostponedFixedDeltaTime < 0.0f)
        {
            ++pausedUpdateCount;
        }
        rigidbody.velocity = transform.forward * speed + plane.normal * gravity;
        rigidbody.velocity += transform.right * mAngleOffsetSign * mAngleOffset;
        // Decays by 10% a step: 0.8, 0.72, 0.648.
        mAngleOffset *= 0.9f;
    }

    void Update()
    {
        // The modulo keeps the angle below 360 for positive steps.
        mInnerAngle = (mInnerAngle + mAngleStep) % 360.0f;
        if (mInner != null)
        {
            mInner.localRotation = Quaternion.AngleAxis(mInnerAngle, new Vector3(0, 0, -1.0f));
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (c.tag == "world_plane_moving" && !Game.paused)
        {
            ToggleMovingPlane();
            mAngleOffset = 0.8f;
            mPostponedFixedDeltaTime = maxPostponedFixedDeltaTime;
            return;
        }
        var p = c.GetComponent<Closet.IPlaneContainer>();
        if (p != null)
        {
            ToggleMovingPlane();
            Disable();
            return;

        }
    }

    public override void SetPlane(Plane plane, bool force = false)
    {
        // Plane changes are ignored while actions are stopped, or while the barrel is disabled
        // unless forced.
        if (ActionArranger.stopped)
        {
            return;
        }
        if (enabled == false && !force)
        {
            return;
        }
        var oldPlane = this.plane;
        this.plane = plane;
        var normal = plane.normal;
        var localBasedUp = oldPlane.normal;
        // The new forward is the cross product of the new and old normals, with the old normal as
        // up.
        var localBasedForward = Vector3.Cross(normal, localBasedUp);
        transform.rotation = Quaternion.LookRotation(localBasedForward, localBasedUp);
        ++internalPlaneChangeNumber;
    }
}
