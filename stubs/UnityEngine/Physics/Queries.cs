// Stand-in for Unity's physics: Ray, RaycastHit, Collision, ContactPoint and the scene queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public partial struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// This gives the collider's transform even under a rigidbody; Unity's RaycastHit.transform
        /// gives the attached rigidbody's transform when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public partial struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public partial class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static partial class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);

        // Nearest box the ray enters within maxDistance; like Unity, a collider holding the origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            foreach (var c in Live(layerMask))
            {
                c.Box(out var ce, out var ex);
                float[] lo = { ce.x - ex.x, ce.y - ex.y, ce.z - ex.z }, hi = { ce.x + ex.x, ce.y + ex.y, ce.z + ex.z };
                float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                int axis = 0;
                for (int k = 0; k < 3 && t0 <= t1; k++)
                {
                    if (d[k] == 0) { if (o[k] < lo[k] || o[k] > hi[k]) t0 = float.PositiveInfinity; continue; }
                    float a = (lo[k] - o[k]) / d[k], b = (hi[k] - o[k]) / d[k];
                    if (a > b) (a, b) = (b, a);
                    if (a > t0) { t0 = a; axis = k; }
                    if (b < t1) t1 = b;
                }
                if (t0 > t1 || t0 < 0 || t0 > best) continue;
                best = t0;
                // The normal is always a world axis, from the face of the box that the ray enters;
                // Unity reports the true surface normal of rotated or round colliders.
                float s = -System.MathF.Sign(d[axis]);
                hitInfo = new RaycastHit { point = ray.GetPoint(t0), distance = t0, collider = c,
                    normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0) };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var list = new List<Collider>();
            foreach (var c in Live(layerMask))
            {
                var b = c.bounds;
                // This tests each collider's axis-aligned bounds, so near a box corner it can
                // report colliders that Unity, which tests the true shape, leaves out.
                if ((b.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) list.Add(c);
            }
            return list.ToArray();
        }
    }
}
