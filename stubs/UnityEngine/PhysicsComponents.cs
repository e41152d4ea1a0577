// Engine stand-in (not Unity): physics components as data holders (Rigidbody, colliders, joints, Collision, PhysicMaterial); no simulation.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f;
        public bool useGravity = true, isKinematic, detectCollisions = true;
        public RigidbodyConstraints constraints;
        public CollisionDetectionMode collisionDetectionMode;
        /// <summary>
        /// Set only by Sleep and cleared by WakeUp or a force or torque; Unity also puts slow
        /// bodies to sleep on its own.
        /// </summary>
        bool mSleeping;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        // How a force/torque changes a velocity in one call, per ForceMode.
        Vector3 Delta(Vector3 f, ForceMode mode)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>
        /// The velocity changes at the call, whereas in Unity the force takes effect in the next
        /// physics step, so velocity read right after AddForce is not yet changed there.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) { velocity += Delta(force, mode); mSleeping = false; } }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        /// <summary>
        /// Torque is divided by mass here; Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) { angularVelocity += Delta(torque, mode); mSleeping = false; } }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        // Force along (body - centre), scaled by 1 - distance/radius (none beyond radius); the centre is
        // lowered by upwardsModifier for the direction, as Unity does.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var body = worldCenterOfMass;
            float dist = Vector3.Distance(body, explosionPosition);
            if (explosionRadius > 0f && dist > explosionRadius) return;
            var dir = body - (explosionPosition - Vector3.up * upwardsModifier);
            dir = dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce(dir * (explosionForce * scale), mode);
        }

        /// <summary>
        /// The transform moves at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        public void Sleep() { mSleeping = true; velocity = angularVelocity = Vector3.zero; }
        public void WakeUp() => mSleeping = false;
        public bool IsSleeping() => mSleeping;
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
    }

    public class PhysicMaterial : Object
    {
        public float staticFriction = 0.6f, dynamicFriction = 0.6f, bounciness;
        internal object mOwner;
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        internal PhysicMaterial CopyFor(object owner)
        {
            var c = new PhysicMaterial(name + " (Instance)") { staticFriction = staticFriction, dynamicFriction = dynamicFriction, bounciness = bounciness };
            c.mOwner = owner;
            return c;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        PhysicMaterial mMaterial;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public PhysicMaterial sharedMaterial { get { return mMaterial; } set { mMaterial = value; } }
        // Like Unity: the first read makes a copy owned by this collider, so edits stay local.
        public PhysicMaterial material
        {
            get
            {
                if (mMaterial == null) mMaterial = new PhysicMaterial("Default") { mOwner = this };
                else if (mMaterial.mOwner != this) mMaterial = mMaterial.CopyFor(this);
                return mMaterial;
            }
            set { mMaterial = value; if (value != null) value.mOwner = this; }
        }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            var b = bounds; Vector3 mn = b.min, mx = b.max;
            return new Vector3(Mathf.Clamp(p.x, mn.x, mx.x), Mathf.Clamp(p.y, mn.y, mx.y), Mathf.Clamp(p.z, mn.z, mx.z));
        }

        internal static float MaxAbs(Vector3 s) => Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));

        // World AABB of a local box (centre, half extents) under a transform: the 8 corners, transformed.
        internal static Bounds WorldBox(Transform t, Vector3 c, Vector3 e)
        {
            Vector3 mn = Vector3.zero, mx = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                var p = t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z));
                mn = i == 0 ? p : Vector3.Min(mn, p);
                mx = i == 0 ? p : Vector3.Max(mx, p);
            }
            return new Bounds((mn + mx) * 0.5f, mx - mn);
        }

        internal static Vector3 AxisVec(int direction, float along, float across)
            => new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => WorldBox(transform, center, size * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * radius * MaxAbs(transform.lossyScale)));
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f;
        public int direction = 1; // 0 = X, 1 = Y, 2 = Z
        public override Bounds bounds => WorldBox(transform, center, AxisVec(direction, Math.Max(height * 0.5f, radius), radius));
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f;
        /// <summary>
        /// isGrounded and velocity are plain fields set from outside here; in Unity both are
        /// read-only and come from CharacterController.Move.
        /// </summary>
        public bool isGrounded;
        public Vector3 velocity;
        public override Bounds bounds => WorldBox(transform, center, AxisVec(1, Math.Max(height * 0.5f, radius), radius));
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
    }

    // Built by the host when it sends OnCollisionEnter/Stay/Exit (there is no physics engine).
    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Rigidbody rigidbody => collider ? collider.attachedRigidbody : null;
        public GameObject gameObject => collider ? collider.gameObject : null;
        public Transform transform => collider ? collider.transform : null;
        public Collision() { }
        public Collision(Collider other) { collider = other; }
    }

    public struct JointLimits { public float min, max, bounciness; }
    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointMotor { public float targetVelocity, force; public bool freeSpin; }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor, axis = Vector3.right;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    public class HingeJoint : Joint
    {
        // angle and velocity are read-only in Unity; here the host sets them (no simulation).
        public float angle { get; set; }
        public float velocity { get; set; }
        public JointLimits limits;
        public JointSpring spring;
        public JointMotor motor;
        public bool useLimits, useSpring, useMotor;
    }

    public class FixedJoint : Joint { }
}
