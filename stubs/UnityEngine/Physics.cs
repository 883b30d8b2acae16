// Stand-in for the Unity engine's physics and navigation (UnityEngine): sphere colliders, rays,
// rigid bodies that only keep their forces, a character controller and a straight-line nav agent.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal virtual float reach { get { return 0.5f; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float reach { get { return radius; } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public Vector3 velocity { get; private set; }
        internal override float reach { get { return radius; } }
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public void AddForce(Vector3 force) { velocity += force; }
        public void AddTorque(Vector3 torque) { angularVelocity += torque; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
    }

    public static class Physics
    {
        // As in Unity, the "Ignore Raycast" layer (2) is left out unless a mask names it.
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
        }

        /// <summary>The nearest collider on the ray within the distance and mask; one that the ray starts inside is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Engine.ActiveObjects().SelectMany(g => g.components).OfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 toCenter = c.transform.position - origin;
                float r = c.reach;
                if (toCenter.magnitude <= r) continue;
                float along = Vector3.Dot(toCenter, d);
                float off2 = Vector3.Dot(toCenter, toCenter) - along * along;
                if (along <= 0 || off2 > r * r) continue;
                float dist = along - (float)System.Math.Sqrt(r * r - off2);
                if (dist > best) continue;
                best = dist;
                hit.collider = c;
                hit.point = origin + d * dist;
            }
            return hit.collider != null;
        }
    }

    /// <summary>Walks straight toward its destination at speed units per second, turning to face the way it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool stopped, hasDestination;
        Vector3 destination;
        public bool isOnNavMesh { get { return true; } }
        public float remainingDistance { get { return hasDestination ? Vector3.Distance(transform.position, destination) : 0; } }
        public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; return true; }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        void Update()
        {
            if (stopped || !hasDestination) return;
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (way.magnitude <= step) { transform.position = destination; return; }
            transform.position += way.normalized * step;
            transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        }
    }
}
