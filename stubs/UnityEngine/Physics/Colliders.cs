// Stand-in for Unity's physics: colliders (world axis-aligned boxes from the transform) and PhysicMaterial.
namespace UnityEngine
{
    public partial class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public partial class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public PhysicMaterial material;

        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Size => Vector3.one;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Bounds bounds { get { Box(out var c, out var e); return new Bounds(c, e * 2); } }

        // World centre and half extents of the rotated, scaled local box.
        internal virtual void Box(out Vector3 c, out Vector3 e)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale, h = Vector3.Scale(Size, s) / 2;
            Quaternion q = t.rotation;
            c = t.position + q * Vector3.Scale(Center, s);
            Vector3 a = q * Vector3.right, b = q * Vector3.up, f = q * Vector3.forward;
            e = new Vector3(Abs(a.x * h.x) + Abs(b.x * h.y) + Abs(f.x * h.z),
                Abs(a.y * h.x) + Abs(b.y * h.y) + Abs(f.y * h.z),
                Abs(a.z * h.x) + Abs(b.z * h.y) + Abs(f.z * h.z));
        }
        internal static float Abs(float v) => System.MathF.Abs(v);
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => center;
        internal override Vector3 Size => Vector3.one * (radius * 2);
        /// <summary>
        /// Raycasts and contacts treat a sphere as this box, with a side of twice the radius times
        /// the largest scale, where Unity tests the round sphere.
        /// </summary>
        internal override void Box(out Vector3 c, out Vector3 e)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            c = t.position + t.rotation * Vector3.Scale(center, s);
            e = Vector3.one * (radius * System.MathF.Max(Abs(s.x), System.MathF.Max(Abs(s.y), Abs(s.z))));
        }
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;
        internal override Vector3 Center => center;
        /// <summary>
        /// A capsule is a box here, height long on the direction axis; Unity's capsule has rounded
        /// ends.
        /// </summary>
        internal override Vector3 Size
        {
            get
            {
                float d = radius * 2, l = System.MathF.Max(height, d);
                return new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
            }
        }
    }

    // A mesh collider is the unit box (Unity's cube) scaled by the transform: the meshes here are blank.
    public partial class MeshCollider : Collider
    {
        public bool convex;
        public Mesh sharedMesh;
    }
}
