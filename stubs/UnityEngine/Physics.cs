// Stand-in for Unity's physics types (Unity engine): Rigidbody, colliders, Collision, Ray, RaycastHit and Physics.Raycast; nothing moves or collides by itself, Raycast tests enabled BoxColliders as axis-aligned boxes.
using System;

namespace UnityEngine
{
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        [NonSerialized] bool sleeping;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public CollisionDetectionMode collisionDetectionMode;
        public RigidbodyConstraints constraints;

        /// <summary>
        /// Sleep and WakeUp only set a flag nothing reads, and mass, drag and constraints have no
        /// effect: unlike Unity, this body is never simulated.
        /// </summary>
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class MeshCollider : Collider { }

    /// <summary>What a script's OnCollisionEnter/Exit receives. Stand-in only: whoever sends a collision builds it from the other object.</summary>
    public class Collision
    {
        readonly GameObject other;
        public Collision(GameObject other) { this.other = other; }
        public GameObject gameObject { get { return other; } }
        public Transform transform { get { return other == null ? null : other.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Nearest enabled BoxCollider (active object, layer in layerMask, not a trigger) the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            // Only BoxColliders are tested, so a MeshCollider is never hit, unlike Unity, and the
            // box's rotation is ignored.
            foreach (BoxCollider box in Engine.FindAll(typeof(BoxCollider)))
            {
                if (!box.enabled || box.isTrigger || !box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                var s = box.transform.lossyScale;
                var c = box.transform.TransformPoint(box.center);
                var half = new Vector3(Math.Abs(box.size.x * s.x), Math.Abs(box.size.y * s.y), Math.Abs(box.size.z * s.z)) * 0.5f;
                float t;
                if (Enter(ray, c - half, c + half, out t) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = box };
                }
            }
            return found;
        }

        static bool Enter(Ray r, Vector3 min, Vector3 max, out float t)
        {
            float near = 0f, far = float.MaxValue;
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = min[i], hi = max[i];
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float a = (lo - o) / d, b = (hi - o) / d;
                if (a > b) { var x = a; a = b; b = x; }
                near = Math.Max(near, a);
                far = Math.Min(far, b);
                if (near > far) return false;
            }
            // A ray starting inside a box hits it at distance 0, while Unity's Raycast skips
            // colliders that contain the origin.
            t = near;
            return true;
        }
    }
}
