// Stand-in for the engine's physics, plain: Rigidbody integration each fixed step, box colliders for raycasts and ground contact, trigger enter / exit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders()
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool any = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Hit(origin, d, out float dist, out Vector3 normal) && dist <= maxDistance && (!any || dist < hitInfo.distance))
                {
                    any = true;
                    hitInfo = new RaycastHit { point = origin + d * dist, normal = normal, distance = dist, collider = c };
                }
            }
            return any;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        internal static void Step(float dt)
        {
            List<Collider> cols = Colliders().ToList();
            foreach (Rigidbody rb in Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                rb.Integrate(dt, cols);
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in cols.Where(c => c.isTrigger))
                foreach (Collider b in cols)
                    if (a != b && (a.attachedRigidbody != null || b.attachedRigidbody != null) && a.bounds.Intersects(b.bounds)) now.Add((a, b));
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) { Notify(p.Item1, p.Item2, "OnTriggerEnter"); }
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) { if (p.Item1 && p.Item2) Notify(p.Item1, p.Item2, "OnTriggerExit"); }
            touching.Clear(); touching.UnionWith(now);
        }
        static void Notify(Collider trigger, Collider other, string message)
        {
            if (trigger && other) Engine.Send(trigger.gameObject, message, other, true);
            if (trigger && other && other.gameObject != trigger.gameObject) Engine.Send(other.gameObject, message, trigger, true);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public class Rigidbody : Component
    {
        Vector3 force;
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        /// <summary>
        /// Angular drag, the angular velocity cap, solver iterations and centre of mass are stored
        /// but never affect motion here, and bodies do not rotate, unlike in Unity.
        /// </summary>
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public int solverIterations { get; set; } = 6;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 centerOfMass { get; set; }

        public void AddForce(Vector3 f) { force += f / mass; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 f) { AddForce(transform.TransformDirection(f)); }

        internal void Integrate(float dt, List<Collider> cols)
        {
            if (isKinematic) { force = Vector3.zero; return; }
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= 1f / (1f + drag * dt);
            force = Vector3.zero;
            transform.position += velocity * dt;
            Collide(cols);
        }

        // Keeps the body's solid colliders out of the solid box colliders of other objects: pushed up onto them, falling stopped.
        void Collide(List<Collider> cols)
        {
            foreach (Collider mine in GetComponentsInChildren<Collider>().Where(c => !c.isTrigger && c.enabled))
                foreach (BoxCollider other in cols.OfType<BoxCollider>())
                {
                    if (other.isTrigger || other.attachedRigidbody == this) continue;
                    Bounds a = mine.bounds, b = other.bounds;
                    if (!a.Intersects(b)) continue;
                    float up = b.max.y - a.min.y;
                    if (up > 0 && up < a.size.y)
                    {
                        transform.position += new Vector3(0, up, 0);
                        if (velocity.y < 0) velocity = new Vector3(velocity.x, 0, velocity.z);
                        // OnCollisionEnter is sent on every step that pushes the body up, not once
                        // when contact begins as in Unity, and only box colliders push.
                        Engine.Send(gameObject, "OnCollisionEnter", new Collision { collider = other, relativeVelocity = velocity }, true);
                    }
                }
        }
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; } = new PhysicMaterial();
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
        }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one)); } }

        /// <summary>
        /// Every collider is tested as its axis-aligned bounds box, spheres included, and a ray
        /// starting inside a box hits it at distance 0, where Unity ignores colliders that contain
        /// the origin.
        /// </summary>
        internal bool Hit(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            Bounds b = bounds;
            float tmin = 0, tmax = float.PositiveInfinity;
            normal = Vector3.up; dist = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(di) < 1e-6f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                Vector3 n = Vector3.zero; n[i] = t1 < t2 ? -1 : 1;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; normal = n; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        /// <summary>
        /// The box ignores rotation and stays aligned with the world axes, where Unity's box turns
        /// with its transform.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Only the x scale sizes the sphere, where Unity uses the largest of the three scale
        /// components.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position, Vector3.one * 2 * radius * transform.lossyScale.x); } }
    }
}
