// Stand-in for Unity's physics: Rigidbody (velocity, forces, kinematic moves) and ForceMode.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag;
        public bool useGravity = true, isKinematic;
        internal Vector3 dv;
        internal Vector3? moveTo;
        internal Quaternion? turnTo;
        internal bool grounded;

        public void MovePosition(Vector3 position) => moveTo = position;
        public void MoveRotation(Quaternion rotation) => turnTo = rotation;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => dv += mode switch
        {
            ForceMode.Force => force * (Time.fixedDeltaTime / mass),
            ForceMode.Acceleration => force * Time.fixedDeltaTime,
            ForceMode.Impulse => force / mass,
            _ => force
        };

        // Pushes away from `position` lowered by upwardsModifier, fading to nothing at `radius` (0: no fall-off).
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - position;
            float dist = d.magnitude;
            if (radius > 0 && dist > radius) return;
            d.y += upwardsModifier;
            AddForce(d.normalized * (force * (radius > 0 ? 1 - dist / radius : 1)), mode);
        }
    }
}
