// Stand-in for Unity's physics (colliders, Rigidbody, raycasts, overlaps, triggers, collisions):
// Unity is not on this machine. A plain model, not a physics engine: gravity and velocity move
// bodies, a body that sinks into a collider below it is put back on top of it, boxes are turned
// with their transforms for rays, and overlaps use world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every collider is a box of its Size around center, turned and scaled by its transform.
    /// Physics gathers the live colliders from PlayerLoop's component list on each query. Step
    /// moves each non-kinematic body that has a solid collider and rests it on what a short
    /// downward Cast finds. It then compares body-trigger overlaps with the previous step's set to
    /// send enter and exit messages.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;

        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public Vector3 center;

        internal virtual Vector3 Size => Vector3.one;
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            Vector3 h = Size / 2f;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
        }

        internal bool Contains(Vector3 worldPoint)
        {
            Vector3 p = transform.InverseTransformPoint(worldPoint) - center, h = Size / 2f;
            return Math.Abs(p.x) <= h.x && Math.Abs(p.y) <= h.y && Math.Abs(p.z) <= h.z;
        }

        /// <summary>Slab test in the collider's own space, so a turned box gives a turned normal.</summary>
        internal bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + direction) - center - o;
            Vector3 h = Size / 2f;
            float tMin = 0f, tMax = maxDistance;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            if (axis < 0)
            {
                return false;
            }
            Vector3 n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
            Vector3 sc = transform.lossyScale;
            n = transform.TransformDirection(new Vector3(n.x / sc.x, n.y / sc.y, n.z / sc.z)).normalized;
            hit = new RaycastHit { point = origin + direction * tMin, normal = n, distance = tMin, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;

        /// <summary>
        /// The capsule is an upright box here, radius*2 wide and at least that tall, with no
        /// rounded ends and no choice of axis, unlike Unity's capsule; rays and overlaps can hit
        /// its corners.
        /// </summary>
        internal override Vector3 Size => new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        internal Collider contact;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// This moves the transform at once; Unity applies the move during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;

        /// <summary>A kinematic body, or one whose object is switched off, takes no force.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic || !gameObject.activeInHierarchy)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force * Time.fixedDeltaTime / mass; break;
            }
        }

        /// <summary>A one-step push away from the explosion, falling off to nothing at its radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 away = position - from;
            float distance = Vector3.Distance(position, explosionPosition);
            if (distance > explosionRadius)
            {
                return;
            }
            AddForce(away.normalized * explosionForce * (1f - distance / explosionRadius));
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() => PlayerLoop.Components.OfType<Collider>().Where(c => c.Live).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~IgnoreRaycastLayer)
        {
            return Cast(origin, direction.normalized, out hitInfo, maxDistance, layerMask, Colliders());
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = ~IgnoreRaycastLayer)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest non-trigger collider hit; colliders that hold the origin are skipped.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, IEnumerable<Collider> colliders)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in colliders)
            {
                // Triggers are skipped on every query here, while Unity's queries hit them by
                // default through Physics.queriesHitTriggers.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(origin))
                {
                    continue;
                }
                if (c.Raycast(origin, direction, maxDistance, out RaycastHit h) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Every collider, triggers too, whose bounds come within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // This tests against each collider's world-axis bounding box, which is larger than the
            // box itself when the box is turned, and it takes no layer mask; Unity tests the real
            // shapes.
            return Colliders().Where(c =>
            {
                c.Bounds(out Vector3 min, out Vector3 max);
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        internal static void Clear() => touching = new HashSet<(Collider, Collider)>();

        /// <summary>Moves the bodies, puts them back on the ground, then sends trigger and collision messages.</summary>
        internal static void Step()
        {
            // Contacts come only from a ray cast straight down from each body's collider centre,
            // so side hits send no message. Only OnCollisionEnter is sent, with no Stay or Exit,
            // and triggers get no OnTriggerStay, while Unity sends all of these.
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = Colliders().ToList();
            foreach (Rigidbody body in PlayerLoop.Components.OfType<Rigidbody>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
            {
                Collider own = body.gameObject.components.OfType<Collider>().FirstOrDefault(c => c.Live && !c.isTrigger);
                if (body.isKinematic || own == null)
                {
                    body.contact = null;
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += gravity * dt;
                }
                body.position += body.velocity * dt;

                Vector3 middle = own.transform.TransformPoint(own.center);
                float depth = middle.y - own.transform.TransformPoint(own.center - new Vector3(0, own.Size.y / 2f, 0)).y;
                Collider before = body.contact;
                body.contact = null;
                if (Cast(middle, Vector3.down, out RaycastHit ground, depth + 0.02f, ~0, colliders.Where(c => c.gameObject != body.gameObject)))
                {
                    Vector3 v = body.velocity;
                    body.contact = ground.collider;
                    if (ground.distance < depth)
                    {
                        body.position += Vector3.up * (depth - ground.distance);
                    }
                    Vector3 n = ground.normal;
                    if (Vector3.Dot(body.velocity, n) < 0f)
                    {
                        body.velocity -= n * Vector3.Dot(body.velocity, n);
                    }
                    // Coulomb friction on what gravity left along the ground: moving bodies slow
                    // down, and a body stays on a slope only while its friction holds it.
                    float friction = own.material != null ? own.material.dynamicFriction : 0.6f;
                    // The friction value above uses only the body's own material; Unity combines
                    // the materials of both colliders, averaging them by default.
                    float slow = Math.Abs(Vector3.Dot(gravity, n)) * friction * dt;
                    Vector3 along = body.velocity - n * Vector3.Dot(body.velocity, n);
                    body.velocity -= along.magnitude > slow ? along.normalized * slow : along;
                    if (before != ground.collider)
                    {
                        var hit = new Collision { relativeVelocity = v, collider = ground.collider };
                        PlayerLoop.SendToObject(body.gameObject, "OnCollisionEnter", hit);
                        PlayerLoop.SendToObject(ground.collider.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = v, collider = own });
                    }
                }
            }

            var now = new HashSet<(Collider, Collider)>();
            List<Collider> triggers = Colliders().Where(c => c.isTrigger).ToList();
            foreach (Rigidbody body in PlayerLoop.Components.OfType<Rigidbody>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
            {
                foreach (Collider own in body.gameObject.components.OfType<Collider>().Where(c => c.Live && !c.isTrigger))
                {
                    own.Bounds(out Vector3 min, out Vector3 max);
                    foreach (Collider t in triggers)
                    {
                        t.Bounds(out Vector3 tMin, out Vector3 tMax);
                        if (t.gameObject != body.gameObject && min.x <= tMax.x && max.x >= tMin.x && min.y <= tMax.y && max.y >= tMin.y && min.z <= tMax.z && max.z >= tMin.z)
                        {
                            now.Add((own, t));
                        }
                    }
                }
            }
            HashSet<(Collider, Collider)> old = touching;
            touching = now;
            foreach ((Collider own, Collider t) in now)
            {
                if (!old.Contains((own, t)) && own.Live && t.Live)
                {
                    PlayerLoop.SendToObject(own.gameObject, "OnTriggerEnter", t);
                    PlayerLoop.SendToObject(t.gameObject, "OnTriggerEnter", own);
                }
            }
            foreach ((Collider own, Collider t) in old)
            {
                if (!now.Contains((own, t)) && own.Live && t.Live)
                {
                    PlayerLoop.SendToObject(own.gameObject, "OnTriggerExit", t);
                    PlayerLoop.SendToObject(t.gameObject, "OnTriggerExit", own);
                }
            }
        }
    }
}
