/*
 * Static helpers that adjust scene objects that already exist: rebuilding nav meshes, toggling a
 * vertex-lighting shader keyword, moving objects between the Environment, Outdoors and gib layers,
 * tagging lights, and attaching configured Breakable components. Each method acts directly on the
 * Transform or GameObject passed in, and most of them walk its whole child hierarchy, so one call
 * affects everything below the given root. MakeObjectBreakable relies on ConfigureBreakable for
 * its flags. It also marks any NavMeshModifier on the object to be skipped, which affects later
 * RebuildNavMesh calls.
 */
using Configgy;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Unity.AI.Navigation;
using System.Linq;

namespace BillionNemesis.Func
{
    public static class ObjectManipulationFuncs
    {
        /// <summary>
        /// Builds every NavMeshSurface among the loaded objects, inactive ones included, except
        /// surfaces whose GameObject also has a SandboxNavmesh component. The search is unsorted,
        /// so the surfaces are built in no fixed order.
        /// </summary>
        public static void RebuildNavMesh()
        {
            NavMeshSurface[] allSurfaces = UnityEngine.Object.FindObjectsByType<NavMeshSurface>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var surface in allSurfaces)
            {
                if (surface.GetComponent<SandboxNavmesh>() != null)
                    continue;
                surface.BuildNavMesh();
            }
        }

        /// <summary>
        /// Extension that turns the VERTEX_LIGHTING shader keyword on or off for every material of
        /// every renderer under the transform, inactive children included. Reading
        /// renderer.materials gives each renderer its own material instances, so the change does
        /// not reach shared materials used by other objects.
        /// </summary>
        public static void SetVertexLighting(this Transform transform, bool useLighting)
        {
            Renderer[] renderers = transform.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                foreach (Material m in renderer.materials)
                {
                    if (!useLighting)
                        m.DisableKeyword("VERTEX_LIGHTING");
                    else
                        m.EnableKeyword("VERTEX_LIGHTING");
                }
            }
        }

        /// <summary>
        /// Moves the GameObjects of mesh colliders on the Default layer onto the Environment layer,
        /// and leaves colliders on any other layer alone. Without the true argument,
        /// GetComponentsInChildren returns only colliders on active objects, so inactive parts of
        /// the room keep their layers.
        /// </summary>
        public static void FixCollisions(Transform room)
        {
            var meshColliders = room.GetComponentsInChildren<MeshCollider>();
            foreach (var collider in meshColliders)
            {
                var currentObj = collider.gameObject;
                if (LayerMask.LayerToName(currentObj.layer) == "Default")
                    currentObj.layer = LayerMask.NameToLayer("Environment");
            }
        }

        /// <summary>
        /// Moves children from the chosen source layers to Outdoors, or to Outdoors Non-solid when
        /// nonSolid is set. Environment is always a source, includeGibLit adds GibLit, and
        /// includeGibs adds BigCorpse and Gib. Objects on any other layer keep their layers.
        /// </summary>
        public static void SwitchToOutdoors(Transform transform, bool nonSolid = false, bool includeGibLit = false, bool includeGibs = false, bool delayed = false)
        {
            List<string> layersToSwitch = new List<string>
            {
                "Environment"
            };
            if (includeGibLit) layersToSwitch.Add("GibLit");
            if (includeGibs)
                layersToSwitch.AddRange(new string[]
                {
                    "BigCorpse",
                    "Gib"
                });

            int outdoorsIndex = LayerMask.NameToLayer(nonSolid ? "Outdoors Non-solid" : "Outdoors");

            // With delayed set, no layer is changed here: an OutdoorsDelayed component on the root
            // is given only the target layer index.
            if (delayed)
            {
                var delayedOutdoors = transform.GetOrAddComponent<SpawnerArmExtras.OutdoorsDelayed>();
                delayedOutdoors.layer = outdoorsIndex;
            }
            else
            {
                var children = transform.GetComponentsInChildren<Transform>(true);
                foreach (Transform child in children)
                {
                    if (layersToSwitch.Contains(LayerMask.LayerToName(child.gameObject.layer)))
                        child.gameObject.layer = outdoorsIndex;
                }
            }
        }

        /// <summary>
        /// Sends objects on the Outdoors layer back to Environment. Only the solid Outdoors layer
        /// is matched, so this call does not restore objects moved to Outdoors Non-solid, or
        /// objects that were on GibLit, BigCorpse or Gib before SwitchToOutdoors ran.
        /// </summary>
        public static void SwitchToEnvironment(Transform transform)
        {
            var children = transform.GetComponentsInChildren<Transform>(true);
            foreach (Transform child in children)
            {
                if (LayerMask.LayerToName(child.gameObject.layer) == "Outdoors")
                    child.gameObject.layer = LayerMask.NameToLayer("Environment");
            }
        }

        /// <summary>
        /// Gives each Light under parent, inactive ones included, a DontManipulateLight component
        /// on the light's own GameObject, and sets its targetLight to that light.
        /// </summary>
        public static void DontManipulateLights(Transform parent)
        {
            foreach (var light in parent.GetComponentsInChildren<Light>(true))
            {
                var noDynamicLight = light.gameObject.GetOrAddComponent<DontManipulateLight>();
                noDynamicLight.targetLight = light;
            }
        }

        /// <summary>
        /// Adds a new Breakable to obj and fills it in. Null arrays become empty arrays and a null
        /// event becomes a new UltrakillEvent, so this method leaves no null in those fields.
        /// AddComponent is used, so calling this twice on one object leaves two Breakables.
        /// </summary>
        public static Breakable MakeObjectBreakable(GameObject obj, GameObject breakParticle = null, bool weak = false, bool breakOnTouch = false,
            GameObject[] activateOnBreak = null, GameObject[] destroyOnBreak = null, UltrakillEvent destroyEvent = null)
        {
            var breakable = obj.AddComponent<Breakable>();
            breakable.breakParticle = breakParticle;
            breakable.weak = weak;
            breakable.breakOnTouch = breakOnTouch;
            breakable.activateOnBreak = activateOnBreak ?? new GameObject[0];
            breakable.destroyOnBreak = destroyOnBreak ?? new GameObject[0];
            breakable.destroyEvent = destroyEvent ?? new UltrakillEvent();
            // ConfigureBreakable runs with all of its defaults, which sets precisionOnly,
            // ignoreExplosions and the three force flags to false. Call ConfigureBreakable again
            // afterwards to change any of them.
            ConfigureBreakable(breakable);

            // A NavMeshModifier on the same object is set to ignoreFromBuild, so nav mesh builds
            // such as RebuildNavMesh leave this object out of the baked mesh.
            var navMod = breakable.GetComponent<NavMeshModifier>();
            if (navMod != null)
                navMod.ignoreFromBuild = true;
            return breakable;
        }

        /// <summary>
        /// Overwrites all five flags at once, so a caller who wants to change one must pass the
        /// others again or they fall back to false. Returns the same Breakable so calls can be
        /// chained.
        /// </summary>
        public static Breakable ConfigureBreakable(Breakable breakable, bool precisionOnly = false, bool ignoreExplosions = false, bool forceGroundSlammable = false,
            bool forceKnuckleblasterable = false, bool forceSawbladeable = false)
        {
            breakable.precisionOnly = precisionOnly;
            breakable.ignoreExplosions = ignoreExplosions;
            breakable.forceGroundSlammable = forceGroundSlammable;
            breakable.forceKnuckleblasterable = forceKnuckleblasterable;
            breakable.forceSawbladeable = forceSawbladeable;
            return breakable;
        }
    }
}
