/*
 * Builds and configures arena triggers inside a room. MakeTrigger makes an invisible box trigger
 * spanning two corners and marks those corners with hidden axis-point markers, and AddAxisPoints
 * rebuilds such markers from an existing trigger's transform. AddArena turns a trigger into an
 * ActivateArena, and SetArenaDelay, AddArenaLink and GetArena then attach a delay, group arenas
 * under a room, or look an arena up by its child name.
 */
using GameObject = UnityEngine.GameObject;
using Mathf = UnityEngine.Mathf;
using Object = UnityEngine.Object;
using UnityEngine;

namespace BillionNemesis.Func
{
    public static class ArenaFuncs
    {
        public static GameObject MakeTrigger(Transform roomTransform, string name, Vector3 corner, Vector3 oppositeCorner)
        {
            // The "NemesisTrigger " prefix keeps these triggers apart from others in the same
            // room.
            var trigger = GeneralFuncs.MakeEmpty(roomTransform, "NemesisTrigger " + name);
            trigger.layer = LayerMask.NameToLayer("Invisible");

            // Snap the transform
            trigger.transform.position = new Vector3(0.5f * (corner.x + oppositeCorner.x), 0.5f * (corner.y + oppositeCorner.y), 0.5f * (corner.z + oppositeCorner.z));
            trigger.transform.localScale = new Vector3(Mathf.Abs(corner.x - oppositeCorner.x), Mathf.Abs(corner.y - oppositeCorner.y), Mathf.Abs(corner.z - oppositeCorner.z));

            // Add the normal components
            var collider = trigger.AddComponent<BoxCollider>();
            // A unit box at the local origin takes its whole size from the transform scale set
            // above, so it covers the span between the corners.
            collider.center = Vector3.zero;
            collider.size = Vector3.one;
            collider.isTrigger = true;
            collider.contactOffset = 0.01f;
            collider.hasModifiableContacts = false;
            collider.excludeLayers = 0;
            collider.includeLayers = 0;
            collider.layerOverridePriority = 0;
            collider.providesContacts = false;
            collider.enabled = true;

            // Add axis points at each corner
            var axisPointPrefab = LevelAssets.DebugObjects["AxisPoint"];
            // Markers go at the exact corners passed in and start inactive, so they are hidden
            // unless something enables them.
            foreach (var point in new[] { corner, oppositeCorner })
            {
                var axisPoint = Object.Instantiate(axisPointPrefab, point, axisPointPrefab.transform.rotation);
                axisPoint.transform.SetParent(trigger.transform);
                axisPoint.SetActive(false);
            }

            return trigger;
        }

        public static void AddAxisPoints(GameObject trigger)
        {
            var scale = trigger.transform.localScale;
            // Corners come back as position plus and minus half the scale, which always gives the
            // max and min corners: for position (2,1,-3) and scale (4,2,6) they are (4,2,0) and
            // (0,0,-6), not necessarily the pair first given. Unlike MakeTrigger, these markers
            // stay active.
            var firstCorner = trigger.transform.position + 0.5f * scale;
            var secondCorner = trigger.transform.position - 0.5f * scale;

            var axisPointPrefab = LevelAssets.DebugObjects["AxisPoint"];
            foreach (var point in new[] { firstCorner, secondCorner })
            {
                var axisPoint = Object.Instantiate(axisPointPrefab, point, axisPointPrefab.transform.rotation);
                axisPoint.transform.SetParent(trigger.transform);
            }
        }

        public static ActivateArena AddArena(this GameObject trigger, Door[] doors = null, bool onlyWave = false,
            ArenaStatus arenaStatus = null, int targetStatusValue = 0)
        {
            var arena = trigger.AddComponent<ActivateArena>();
            // Null doors become an empty array, and the arena is never enemy-bound and has no
            // enemies.
            arena.doors = doors ?? new Door[0];
            arena.onlyWave = onlyWave;
            arena.forEnemy = false;
            arena.enemies = new GameObject[0];

            arena.astat = arenaStatus;
            arena.waitForStatus = targetStatusValue;

            if (arenaStatus == null) return arena;

            bool found = false;
            // The search includes the trigger itself and inactive ancestors; when the status is
            // not among them, ArenaStatusNotInParent is given a reference to it.
            foreach (var stat in arena.GetComponentsInParent<ArenaStatus>(true))
                if (stat == arenaStatus)
                {
                    found = true;
                    break;
                }

            if (!found)
                arena.GetOrAddComponent<ArenaStatusNotInParent>().astat = arenaStatus;

            return arena;
        }

        public static ArenaDelay SetArenaDelay(this ActivateArena arena, float delay)
        {
            // GetOrAdd means a second call reuses the same ArenaDelay and just overwrites its
            // target and delay.
            var arenaDelay = arena.gameObject.GetOrAddComponent<ArenaDelay>();
            arenaDelay.target = arena;
            arenaDelay.delay = delay;
            return arenaDelay;
        }

        public static ArenaLink AddArenaLink
            (Transform roomTransform, ActivateArena[] linkedArenas, bool deleteWhenActivated = false)
        {
            // AddComponent, not GetOrAdd, so each call adds another ArenaLink to the room.
            var arenaLink = roomTransform.gameObject.AddComponent<ArenaLink>();
            arenaLink.linkedArenas = linkedArenas;
            arenaLink.deleteWhenActivated = deleteWhenActivated;
            return arenaLink;
        }

        /// <summary>
        /// Find takes a child name or relative path under the room.
        /// </summary>
        public static ActivateArena GetArena(this Transform room, string triggerName = "Trigger") =>
            room.Find(triggerName).GetComponent<ActivateArena>();
    }
}
