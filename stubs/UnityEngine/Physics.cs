// Stand-in for the Unity engine's physics: a plain model of axis-aligned boxes (no physics engine). Rigidbodies move
// by their velocity, solid boxes push them out, and contacts raise the collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 normal)
        {
            collider = other;
            // Each collision carries one contact with only a normal and no point, where Unity
            // lists every contact with its point.
            contacts = new[] { new ContactPoint { normal = normal } };
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public Vector3 ClosestPoint(Vector3 point) => new Vector3(
            Mathf.Clamp(point.x, min.x, max.x), Mathf.Clamp(point.y, min.y, max.y), Mathf.Clamp(point.z, min.z, max.z));

        internal bool Contains(Vector3 point) => ClosestPoint(point) == point;

        internal static Bounds Around(IEnumerable<Vector3> points, float margin)
        {
            var lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (Vector3 p in points)
            {
                for (int k = 0; k < 3; k++)
                {
                    lo[k] = Math.Min(lo[k], p[k] - margin);
                    hi[k] = Math.Max(hi[k], p[k] + margin);
                }
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        /// <summary>
        /// Where the ray enters the box, from its origin (0 inside), with the face's axis; false when it misses.
        /// </summary>
        internal bool Enter(Vector3 origin, Vector3 direction, out float distance, out int axis)
        {
            float near = float.MinValue;
            float far = float.MaxValue;
            distance = 0f;
            axis = -1;
            for (int k = 0; k < 3; k++)
            {
                if (Math.Abs(direction[k]) < 1e-8f)
                {
                    if (origin[k] < min[k] - Physics.ContactSlop || origin[k] > max[k] + Physics.ContactSlop) return false;
                    continue;
                }
                float t1 = (min[k] - origin[k]) / direction[k];
                float t2 = (max[k] - origin[k]) / direction[k];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near)
                {
                    near = t1;
                    axis = k;
                }
                far = Math.Min(far, t2);
            }
            if (far < near || far < 0f) return false;
            distance = Math.Max(0f, near);
            return true;
        }
    }

    public class Rigidbody : Component
    {
        private Vector3? pendingPosition;
        private Quaternion? pendingRotation;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        /// <summary>
        /// Nothing here applies gravity, mass, drag or angularVelocity: Integrate moves the body by
        /// velocity alone, while Unity accelerates a body with useGravity by Physics.gravity.
        /// </summary>
        public bool useGravity { get; set; } = true;
        public RigidbodyInterpolation interpolation { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        /// <summary>
        /// Applied at the next physics step, in place of that step's move by velocity.
        /// </summary>
        public void MovePosition(Vector3 position) => pendingPosition = position;

        public void MoveRotation(Quaternion rot) => pendingRotation = rot;

        internal void Integrate(float dt)
        {
            if (pendingRotation.HasValue) transform.rotation = pendingRotation.Value;
            transform.position = pendingPosition ?? transform.position + velocity * dt;
            pendingRotation = null;
            pendingPosition = null;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>
        /// The world-space box around the collider's shape.
        /// </summary>
        public abstract Bounds bounds { get; }

        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!bounds.Enter(ray.origin, ray.direction, out float distance, out _) || distance > maxDistance) return false;
            // The hit is on the axis-aligned box, not the collider's shape, and normal stays zero,
            // while Unity reports the surface normal.
            hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * distance, distance = distance };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                var corners = new List<Vector3>();
                for (int i = 0; i < 8; i++)
                {
                    var local = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    corners.Add(transform.TransformPoint(center + local));
                }
                return Bounds.Around(corners, 0f);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>
        /// The capsule runs along the transform's up.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
                float segment = Math.Max(0f, Math.Max(height * Math.Abs(scale.y), r * 2f) * 0.5f - r);
                Vector3 c = transform.TransformPoint(center);
                // The capsule always lies along up, as with Unity's default Y direction; this stub
                // has no setting for an X or Z direction.
                Vector3 up = transform.up;
                return Bounds.Around(new[] { c + up * segment, c - up * segment }, r);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds =>
            sharedMesh == null || sharedMesh.vertices.Length == 0
                ? new Bounds(transform.position, Vector3.zero)
                : Bounds.Around(sharedMesh.vertices.Select(transform.TransformPoint), 0f);
    }

    public static class Physics
    {
        /// <summary>
        /// Boxes this close count as touching, so a body resting on a collider keeps its contact.
        /// </summary>
        internal const float ContactSlop = 1e-3f;

        internal static readonly Dictionary<(Collider own, Collider other), Vector3> contacts =
            new Dictionary<(Collider, Collider), Vector3>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>
        /// Reports what the host says lies under the centre of the screen, when it is within maxDistance.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Collider aimed = Engine.Aimed;
            if (aimed == null || !aimed.gameObject.activeInHierarchy) return false;
            // The ray's direction plays no part: distance runs to the aimed box's nearest point
            // and the normal points back at the origin, unlike Unity's hit along the ray.
            Vector3 point = aimed.bounds.ClosestPoint(ray.origin);
            float distance = (point - ray.origin).magnitude;
            if (distance > maxDistance) return false;
            hitInfo = new RaycastHit { collider = aimed, point = point, normal = (ray.origin - point).normalized, distance = distance };
            return true;
        }

        /// <summary>
        /// Sweeps the capsule's box along direction and reports the first other solid collider within maxDistance
        /// on a layer of layerMask; one it already touches is at distance 0. Colliders holding the box's centre
        /// (the caster's own) are passed over.
        /// </summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Bounds box = Bounds.Around(new[] { point1, point2 }, radius);
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider other in Object.FindObjectsOfType<Collider>())
            {
                if (other.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                if (((1 << other.gameObject.layer) & layerMask) == 0) continue;
                Bounds target = other.bounds;
                if (target.Contains(box.center)) continue;
                var swept = new Bounds(target.center, target.size + box.size);
                if (!swept.Enter(box.center, dir, out float distance, out int axis) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;

                Vector3 normal = Vector3.zero;
                // Unity's CapsuleCast does not report colliders the capsule already overlaps at
                // the start, whereas here they come back at distance 0 unless they hold the box's
                // centre.
                if (distance <= 0f) Touch(box, target, out normal, out _);
                else normal[axis] = dir[axis] > 0f ? -1f : 1f;
                found = true;
                hitInfo = new RaycastHit { collider = other, distance = distance, normal = normal, point = target.ClosestPoint(box.center + dir * distance) };
            }
            return found;
        }

        /// <summary>
        /// Whether the boxes touch; the normal points from other toward own along the axis of least overlap, and
        /// depth is that overlap.
        /// </summary>
        private static bool Touch(Bounds own, Bounds other, out Vector3 normal, out float depth)
        {
            normal = Vector3.zero;
            depth = float.MaxValue;
            int axis = 0;
            for (int k = 0; k < 3; k++)
            {
                float overlap = Math.Min(own.max[k], other.max[k]) - Math.Max(own.min[k], other.min[k]);
                if (overlap < -ContactSlop) return false;
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = k;
                }
            }
            normal[axis] = own.center[axis] >= other.center[axis] ? 1f : -1f;
            return true;
        }

        /// <summary>
        /// After FixedUpdate: moves each body, pushes it out of the solid colliders it overlaps, then sends Enter,
        /// Stay and Exit to the scripts of both sides.
        /// </summary>
        internal static void Step(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies) body.Integrate(dt);

            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            var now = new Dictionary<(Collider, Collider), Vector3>();
            foreach (Rigidbody body in bodies)
            {
                foreach (Collider own in colliders.Where(c => c.gameObject == body.gameObject))
                {
                    foreach (Collider other in colliders)
                    {
                        if (other.gameObject == body.gameObject || now.ContainsKey((other, own))) continue;
                        if (!Touch(own.bounds, other.bounds, out Vector3 normal, out float depth)) continue;
                        if (!own.isTrigger && !other.isTrigger && depth > 0f)
                        {
                            // Only the body being checked moves out; when two rigidbodies overlap
                            // the pair is handled once and the second stays put, while Unity
                            // separates both.
                            body.transform.position += normal * depth;
                            float into = Vector3.Dot(body.velocity, normal);
                            if (into < 0f) body.velocity -= normal * into;
                        }
                        now[(own, other)] = normal;
                    }
                }
            }

            foreach (var pair in now) Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, contacts.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
            {
                if (pair.Key.own.gameObject.activeInHierarchy && pair.Key.other.gameObject.activeInHierarchy)
                    Notify(pair.Key.own, pair.Key.other, pair.Value, "Exit");
            }
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;
        }

        private static void Notify(Collider own, Collider other, Vector3 normal, string phase)
        {
            bool trigger = own.isTrigger || other.isTrigger;
            SendTo(own, trigger ? other : new Collision(other, normal), trigger, phase);
            SendTo(other, trigger ? own : new Collision(own, -normal), trigger, phase);
        }

        private static void SendTo(Collider receiver, object argument, bool trigger, string phase)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            foreach (Behaviour behaviour in receiver.gameObject.components.OfType<Behaviour>().Where(b => b.awoken).ToList())
                Engine.Send(behaviour, message, argument);
        }
    }
}
