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
        public virtual Bounds bounds => new(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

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

    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> ignored = new();

        public static Vector3 gravity { get; set; } = new(0f, -9.81f, 0f);

        /// <summary>
        /// Pairs are stored in the order given, so passing ignore as false removes only that exact
        /// order, while Unity treats a pair as unordered.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b));
            else ignored.Remove((a, b));
        }

        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b)) || ignored.Contains((b, a));

    }
}
