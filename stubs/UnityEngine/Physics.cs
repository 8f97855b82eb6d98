// Stand-in for the Unity engine's physics: Rigidbody, Collider, Collision, RaycastHit, Physics.
// Nothing is simulated: forces change nothing, Raycast and OverlapSphere find nothing. The host
// delivers collision and trigger messages itself (GameObject.SendMessage).
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public bool isKinematic;

        public Vector3 velocity;

        public Vector3 angularVelocity;

        public void AddTorque(Vector3 torque) { }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        private readonly GameObject other;

        /// <summary>The stand-in's own: a contact with the given object, for the host to send.</summary>
        public Collision(GameObject other) { this.other = other; }

        public Transform transform { get { return other.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }

        public Transform transform { get { return null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
    }
}
