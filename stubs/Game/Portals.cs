// Stand-in for the host game's assembly: portals (ULTRAKILL.Portal), enemy targeting
// (ULTRAKILL.Enemy) and the map variables (Logic). Portals keep their sides, shape and flags.
using System;
using UnityEngine;

namespace ULTRAKILL.Portal
{
    [Flags]
    public enum PortalSideFlags { None = 0, In = 1, Out = 2 }

    [Flags]
    public enum PortalTravellerFlags { None = 0, Player = 1, PlayerProjectile = 2, Enemy = 4, EnemyProjectile = 8, Other = 16 }

    public class Portal : MonoBehaviour
    {
        public Transform entry;
        public Transform exit;
        public Geometry.PortalShape shape;
        public bool usePerceivedGravityOnEnter;
        public bool usePerceivedGravityOnExit;
        public bool forceOrthogonalGravityOnEnter;
        public bool forceOrthogonalGravityOnExit;
        public bool canSeePortalLayer = true;
        public bool canSeeItself = true;
        public bool appearsInRecursions = true;
        public int maxRecursions = 3;
        public bool supportInfiniteRecursion;
        public bool mirror;
        public PortalSideFlags renderSettings = PortalSideFlags.In | PortalSideFlags.Out;
        public PortalTravellerFlags entryTravelFlags = (PortalTravellerFlags)31;
        public PortalTravellerFlags exitTravelFlags = (PortalTravellerFlags)31;

    }

    public class PortalRender
    {
        public bool started;
        public void Start() => started = true;
    }

    public class PortalManagerV2 : MonoSingleton<PortalManagerV2>
    {
        public Camera mainCamera;
        public PortalRender render = new();
    }
}

namespace ULTRAKILL.Portal.Geometry
{
    public abstract class PortalShape { }

    public class PlaneShape : PortalShape
    {
        public float width;
        public float height;
    }
}

namespace ULTRAKILL.Enemy
{
    public class TargetHandle
    {
        public Transform target;
    }

    public struct TargetData
    {
        public TargetHandle handle;
        public Vector3 position;
    }

    public struct TargetDataRef
    {
        public TargetHandle handle;
        public TargetData ToData() => new() { handle = handle, position = handle?.target != null ? handle.target.position : Vector3.zero };
    }

    public class TargetQuery { }

    /// <summary>What an enemy can see: the player, when there is one.</summary>
    public class Vision
    {
        public bool TrySee(TargetQuery query, out TargetDataRef target)
        {
            Transform player = NewMovement.Instance?.transform;
            target = new TargetDataRef { handle = player == null ? null : new TargetHandle { target = player } };
            return player != null;
        }
    }
}

namespace Logic
{
    public class MapVarManager : MonoSingleton<MapVarManager>
    {
        public int stashes;
        public void StashStore() => stashes++;
    }
}
