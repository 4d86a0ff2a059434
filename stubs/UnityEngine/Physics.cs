// Stand-in for the Unity engine (UnityEngine): plain physics, no physics engine. Velocities from
// forces and drag, axis-aligned box overlaps raising trigger and collision messages, and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        // Every body has unit mass, so an impulse is a velocity change. Velocity is not serialized, so a clone starts at rest.
        internal override Object Copy()
        {
            var copy = (Rigidbody)base.Copy();
            copy.velocity = Vector3.zero;
            return copy;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            velocity += mode == ForceMode.Force ? force * dt : force;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(Quaternion.Rotate(transform.eulerAngles, force), mode);
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 size = Vector3.one;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 e = transform.eulerAngles, h = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            Vector3 c = transform.position;
            Vector3 ax = Abs(Quaternion.Rotate(e, new Vector3(h.x, 0, 0))), ay = Abs(Quaternion.Rotate(e, new Vector3(0, h.y, 0))), az = Abs(Quaternion.Rotate(e, new Vector3(0, 0, h.z)));
            Vector3 ext = ax + ay + az;
            min = c - ext; max = c + ext;
        }

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb && rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider { }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    public struct JointSpring { public float targetPosition; }

    public class HingeJoint : Component
    {
        public JointSpring spring;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// Unlike Unity, no gravity is applied and overlapping solid bodies are never pushed apart:
        /// a body moves only by its own velocity, damped by drag, and colliders pass through each
        /// other.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody rb in Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) continue;
                rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) rb.velocity.y = 0;
                rb.transform.position += rb.velocity * dt;
            }
            List<Collider> all = Colliders();
            touching.RemoveWhere(p => !p.Item1 || !p.Item2);
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null || a.attachedRigidbody == b.attachedRigidbody) continue;
                    a.Bounds(out Vector3 amin, out Vector3 amax);
                    b.Bounds(out Vector3 bmin, out Vector3 bmax);
                    bool overlap = amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Unity also sends stay messages and OnCollisionExit; here only enter messages
                    // and the trigger exit exist, and a solid pair that stops overlapping leaves
                    // the touching set without any message.
                    if (overlap && touching.Add((a, b)))
                    {
                        if (trigger) { Host.SendAll(a.gameObject, "OnTriggerEnter", b); Host.SendAll(b.gameObject, "OnTriggerEnter", a); continue; }
                        var point = new ContactPoint { point = (Max(amin, bmin) + Min(amax, bmax)) * 0.5f };
                        Host.SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { point } });
                        Host.SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { point } });
                    }
                    else if (!overlap && touching.Remove((a, b)) && trigger)
                    {
                        Host.SendAll(a.gameObject, "OnTriggerExit", b);
                        Host.SendAll(b.gameObject, "OnTriggerExit", a);
                    }
                }
        }

        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

        /// <summary>
        /// Unity's raycast misses a collider whose box contains the ray origin; here near starts at
        /// 0, so such a collider is hit at the origin itself.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                float near = 0, far = float.MaxValue;
                bool hit = Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far);
                if (hit && near < best) { best = near; hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * near }; }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-6f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
