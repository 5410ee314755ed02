// Stand-in for the Unity engine (colliders, rigidbodies, Physics): plain data holders; no
// simulation runs, and pairs of colliders told to ignore each other are remembered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float contactOffset;
        public bool hasModifiableContacts;
        public LayerMask excludeLayers;
        public LayerMask includeLayers;
        public int layerOverridePriority;
        public bool providesContacts;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public float mass = 1f;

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

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.VelocityChange ? force : force / mass;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> ignored = new();

        public static Vector3 gravity { get; set; } = new(0f, -9.81f, 0f);

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b));
            else ignored.Remove((a, b));
        }

        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b)) || ignored.Contains((b, a));

        /// <summary>Nothing is simulated, so rays hit nothing.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }
}
