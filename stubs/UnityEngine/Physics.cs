// Engine stand-in (not Unity): Physics queries (no physics engine: Raycast/SphereCast are a geometric query against the
// scene's box, sphere and capsule colliders), RaycastHit, physics enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        static readonly Vector3 kDefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = kDefaultGravity;

        // Pairs passed to IgnoreCollision (the stand-in only records them).
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) { return ignored.Contains((a, b)); }
        // Stand-in only: back to defaults (for Host.Reset).
        internal static void ResetState() { gravity = kDefaultGravity; ignored.Clear(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, out _, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest hit of a sphere of radius r (0: a ray) swept from o along dir within maxDistance, against the
        // active, enabled, non-trigger box, sphere and capsule colliders on layerMask, in world space. As in Unity, a
        // collider that the ray or sphere starts inside (or touching) is not hit. The sweep is a ray against the shape
        // grown by r: a sphere or capsule gets r more radius, a box becomes a rounded box (3 grown boxes, 12 edge capsules).
        static bool Cast(Vector3 o, float r, Vector3 dir, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            var d = dir.normalized;
            foreach (var obj in Object.sAll)
            {
                var c = obj as Collider;
                if (c == null || !c.enabled || c.isTrigger || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var tr = c.transform;
                var ls = tr.lossyScale;
                var s = new Vector3(Math.Abs(ls.x), Math.Abs(ls.y), Math.Abs(ls.z));
                float t = float.PositiveInfinity;
                Vector3 point, normal;
                if (c is BoxCollider box)
                {
                    // In the box's frame, unrotated, in world units around its centre.
                    var rot = tr.rotation;
                    var inv = Quaternion.Inverse(rot);
                    var centre = tr.TransformPoint(box.center);
                    Vector3 p = inv * (o - centre), ld = inv * d, e = Vector3.Scale(box.size * 0.5f, s);
                    if ((p - Clamp(p, e)).magnitude <= r) continue;
                    for (int i = 0; i < 3; i++)
                    {
                        var grown = e;
                        grown[i] += r;
                        t = Math.Min(t, RayBox(p, ld, grown));
                        // The 4 edges along axis i, from -e[i] to e[i].
                        for (int k = 0; k < 4 && r > 0f; k++)
                        {
                            var a = -e;
                            if ((k & 1) != 0) a[(i + 1) % 3] = e[(i + 1) % 3];
                            if ((k & 2) != 0) a[(i + 2) % 3] = e[(i + 2) % 3];
                            var b = a;
                            b[i] = e[i];
                            t = Math.Min(t, RayCapsule(p, ld, a, b, r));
                        }
                    }
                    if (float.IsInfinity(t)) continue;
                    var q = p + ld * t;
                    point = Clamp(q, e);
                    normal = q - point;
                    if (normal.sqrMagnitude < 1e-12f)
                    {
                        // A ray on a face: the axis it is furthest out on.
                        int f = 0;
                        for (int i = 1; i < 3; i++) if (Math.Abs(q[i]) - e[i] > Math.Abs(q[f]) - e[f]) f = i;
                        normal = Vector3.zero;
                        normal[f] = Math.Sign(q[f]);
                    }
                    point = rot * point + centre;
                    normal = rot * normal.normalized;
                }
                else if (c is SphereCollider || c is CapsuleCollider)
                {
                    // A sphere is a capsule of no length.
                    var sphere = c as SphereCollider;
                    var cap = c as CapsuleCollider;
                    var centre = tr.TransformPoint(sphere ? sphere.center : cap.center);
                    float radius = sphere ? sphere.radius * Collider.MaxAbs(s) : cap.radius * Math.Max(s[(cap.direction + 1) % 3], s[(cap.direction + 2) % 3]);
                    var axis = Vector3.zero;
                    if (cap)
                    {
                        axis[cap.direction] = 1f;
                        axis = tr.rotation * axis * Math.Max(cap.height * 0.5f * s[cap.direction] - radius, 0f);
                    }
                    Vector3 a = centre - axis, b = centre + axis;
                    if ((o - OnSegment(o, a, b)).magnitude <= radius + r) continue;
                    t = RayCapsule(o, d, a, b, radius + r);
                    if (float.IsInfinity(t)) continue;
                    var q = o + d * t;
                    normal = (q - OnSegment(q, a, b)).normalized;
                    point = q - normal * r;
                }
                else continue;
                if (t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = point, normal = normal, distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }

        static Vector3 Clamp(Vector3 p, Vector3 e) => Vector3.Max(-e, Vector3.Min(e, p));

        static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            return len2 > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2) : a;
        }

        // Entry distance of the ray o + t d (d unit) into a box of half extents e at the origin; infinity when it
        // misses or the box lies behind.
        static float RayBox(Vector3 o, Vector3 d, Vector3 e)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > e[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0f ? near : float.PositiveInfinity;
        }

        // Entry distance of the ray into the capsule around segment a-b (a sphere when a == b).
        static float RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r)
        {
            float t = Math.Min(RaySphere(o, d, a, r), RaySphere(o, d, b, r));
            Vector3 ab = b - a, ao = o - a;
            float abab = Vector3.Dot(ab, ab), abd = Vector3.Dot(ab, d), abao = Vector3.Dot(ab, ao);
            float A = abab - abd * abd, B = abab * Vector3.Dot(d, ao) - abao * abd, C = abab * Vector3.Dot(ao, ao) - abao * abao - r * r * abab;
            float h = B * B - A * C;
            if (A > 1e-9f && h >= 0f)
            {
                float tc = (-B - Mathf.Sqrt(h)) / A, y = abao + tc * abd;
                if (tc >= 0f && y > 0f && y < abab) t = Math.Min(t, tc);
            }
            return t;
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
        {
            var oc = o - c;
            float b = Vector3.Dot(d, oc), h = b * b - (Vector3.Dot(oc, oc) - r * r);
            float t = h >= 0f ? -b - Mathf.Sqrt(h) : -1f;
            return t >= 0f ? t : float.PositiveInfinity;
        }
    }
}
