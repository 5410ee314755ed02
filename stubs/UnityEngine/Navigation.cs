// Stand-in for the Unity engine's navigation (UnityEngine.AI, Unity.AI.Navigation): agents and
// surfaces; a surface's build counts the colliders it would collect.
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshCollectGeometry { RenderMeshes, PhysicsColliders }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 velocity;
        public Vector3 destination { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}

namespace Unity.AI.Navigation
{
    using UnityEngine;
    using UnityEngine.AI;

    public enum CollectObjects { All, Children }

    public class NavMeshSurface : MonoBehaviour
    {
        public CollectObjects collectObjects = CollectObjects.All;
        public NavMeshCollectGeometry useGeometry = NavMeshCollectGeometry.RenderMeshes;
        public float voxelSize = 0.1666667f;

        /// <summary>How many sources the last build collected.</summary>
        public int builtSources { get; private set; } = -1;

        /// <summary>Collects the colliders (or renderers) the settings name, leaving out those whose
        /// modifier ignores them.</summary>
        public void BuildNavMesh()
        {
            Component[] sources = useGeometry == NavMeshCollectGeometry.PhysicsColliders
                ? (collectObjects == CollectObjects.Children ? GetComponentsInChildren<Collider>(true) : FindObjectsByType<Collider>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
                : (collectObjects == CollectObjects.Children ? GetComponentsInChildren<Renderer>(true) : FindObjectsByType<Renderer>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));
            builtSources = sources.Count(s => s.GetComponentInParent<NavMeshModifier>(true) is not { ignoreFromBuild: true });
        }
    }

    public class NavMeshModifier : MonoBehaviour
    {
        public bool ignoreFromBuild;
    }
}
