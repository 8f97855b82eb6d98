// Stand-in for the Unity engine's physics: Rigidbody, Collider, Collision, RaycastHit, Physics.
// Nothing is simulated: forces change nothing, and the host delivers collision and trigger messages
// itself (GameObject.SendMessage). The queries are real: a Collider is a unit box at its object's
// place, rotation and scale; Raycast finds the nearest box the ray enters (none holding its origin,
// as in Unity), OverlapSphere the boxes the sphere touches.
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
        private readonly Transform hit;

        internal RaycastHit(Vector3 point, Transform hit) { this.point = point; this.hit = hit; }

        public Vector3 point { get; }

        public Transform transform { get { return hit; } }
    }

    public static class Physics
    {
        private static System.Collections.Generic.List<Collider> Colliders()
        {
            var list = new System.Collections.Generic.List<Collider>();
            foreach (GameObject g in World.SceneObjects())
                if (g.activeInHierarchy && g.GetComponent<Collider>() != null) list.Add(g.GetComponent<Collider>());
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction / direction.Magnitude;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                // In the box's own space the ray meets [-0.5, 0.5] on each axis; t stays in world units.
                Vector3 o = c.transform.InverseTransformPoint(origin);
                Vector3 d = c.transform.InverseTransformPoint(origin + dir) - o;
                float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (System.Math.Abs(ds[i]) < 1e-7f)
                    {
                        if (System.Math.Abs(os[i]) > 0.5f) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (-0.5f - os[i]) / ds[i], t2 = (0.5f - os[i]) / ds[i];
                    enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                    exit = System.Math.Min(exit, System.Math.Max(t1, t2));
                }
                if (enter > 0f && enter <= exit && enter <= best)
                {
                    best = enter;
                    hitInfo = new RaycastHit(origin + dir * enter, c.transform);
                }
            }
            return hitInfo.transform != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var list = new System.Collections.Generic.List<Collider>();
            foreach (Collider c in Colliders())
            {
                Vector3 p = c.transform.InverseTransformPoint(position);
                Vector3 q = new Vector3(System.Math.Clamp(p.x, -0.5f, 0.5f), System.Math.Clamp(p.y, -0.5f, 0.5f), System.Math.Clamp(p.z, -0.5f, 0.5f));
                if (Vector3.Distance(c.transform.TransformPoint(q), position) <= radius) list.Add(c);
            }
            return list.ToArray();
        }
    }
}
