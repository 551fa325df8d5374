// Stand-in for Unity's physics (Collider family, CharacterController, Rigidbody, Physics.Raycast) with
// no physics engine: colliders are simple shapes for ray queries, the host raises trigger messages itself
// (EngineHost.TriggerEnter/Exit/Stay). Not the vendor's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Answers ray queries and moves bodies with no simulation: Physics.Raycast asks each enabled
    /// collider on an active object for its ray distance and keeps the nearest, while Rigidbody
    /// calls change velocity at once.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, Acceleration = 5 }
    public enum CollisionFlags { None = 0, Below = 4 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public bool isTrigger { get; set; }

        // Distance along the ray to this collider's shape, or false; the base shape is not hit, nor (as in the
        // engine) a shape that holds the ray's origin.
        internal virtual bool RayDistance(Ray ray, out float distance) { distance = 0f; return false; }

        internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
        [field: SerializeField] public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override bool RayDistance(Ray ray, out float distance)
        {
            // Into the box's local frame (scale folded into the half extents), then the slab test.
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction;
            Vector3 s = transform.lossyScale;
            Vector3 c = Mul(center, s), h = Mul(size, s) * 0.5f;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i] - c[i], di = d[i], hi = Math.Abs(h[i]);
                if (Math.Abs(di) < 1e-8f) { if (Math.Abs(oi) > hi) { distance = 0f; return false; } continue; }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = tmin;
            return tmax >= tmin && tmin >= 0f;
        }
    }

    public class SphereCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal override bool RayDistance(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + transform.rotation * Mul(center, s);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - r * r, disc = b * b - q;
            distance = 0f;
            if (disc < 0f || q < 0f) return false;
            float t = -b - MathF.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            return true;
        }
    }

    // Moves its transform directly; the ground is the height it first moved from (no level geometry here).
    public class CharacterController : Collider
    {
        bool hasGround;
        float groundY;

        public bool isGrounded { get; private set; }

        public CollisionFlags Move(Vector3 motion)
        {
            Vector3 p = transform.position;
            if (!hasGround) { hasGround = true; groundY = p.y; }
            p += motion;
            isGrounded = p.y <= groundY;
            if (isGrounded) p.y = groundY;
            transform.position = p;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        [field: SerializeField] public float maxAngularVelocity { get; set; } = 7f;

        /// <summary>
        /// Unlike Unity, which applies forces at the next physics step and scales Force by the
        /// fixed timestep, this changes velocity at once using Time.deltaTime, and torque is
        /// divided by mass rather than by the inertia tensor.
        /// </summary>
        static Vector3 Change(Vector3 v, ForceMode mode, float mass) => mode switch
        {
            ForceMode.Force => v * (Time.deltaTime / mass),
            ForceMode.Acceleration => v * Time.deltaTime,
            ForceMode.Impulse => v / mass,
            _ => v,
        };

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += Change(transform.rotation * force, mode, mass);

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 w = angularVelocity + Change(transform.rotation * torque, mode, mass);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            angularVelocity = w;
        }
    }

    public static class Physics
    {
        // Nearest enabled collider (triggers included, as the engine's default) on an active object.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            // Layers are not checked, so a collider on the Ignore Raycast layer is hit here,
            // unlike Unity's default raycast.
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                if (c.RayDistance(ray, out float d) && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static partial class EngineHost
    {
        public static void TriggerEnter(Collider trigger, Collider other) => RaiseTrigger("OnTriggerEnter", trigger, other);
        public static void TriggerExit(Collider trigger, Collider other) => RaiseTrigger("OnTriggerExit", trigger, other);

        // Both objects hear of it, each given the other's collider; disabled colliders and inactive objects do not.
        static void RaiseTrigger(string message, Collider trigger, Collider other)
        {
            bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
            // Unity raises trigger messages only when one of the two has a Rigidbody; this stub
            // does not check.
            if (!Live(trigger) || !Live(other)) return;
            trigger.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            if (other != null && other.gameObject != null)
                other.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
        }
    }
}
