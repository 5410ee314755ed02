/*
 * Replaces the swordsmachine's teleport-away step when the patch flag is on. The prefix hides the
 * boss bar, detaches and shows the teleport effect, and clears any swordsmachines already under
 * the second-phase target. It then moves this one there and re-enables it, calls Add on every
 * SwordsmachineAddANW, inactive ones included, and refreshes the checkpoint rooms. It returns
 * false, so the original method never runs.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    [HarmonyPatch(typeof(SwordsMachine), "TeleportAway")]
    public static class SwordsMachinePatch
    {

        public static bool Prefix(SwordsMachine __instance)
        {
            if (!Util.IsPatched) return true;

            BossHealthBar bar = __instance.GetComponent<BossHealthBar>();
            bar.DisappearBar();
            __instance.teleportEffect.SetActive(value: true);
            __instance.teleportEffect.transform.SetParent(null, worldPositionStays: true);
            // The object is disabled here and enabled again after the move, so its enable logic
            // runs again at the new spot with spawnIn set.
            __instance.gameObject.SetActive(value: false);

            SwordsMachine[] swordsMachines = __instance.secondPhasePosTarget.GetComponentsInChildren<SwordsMachine>();
            if (swordsMachines.Length != 0)
            {
                foreach (SwordsMachine failedSwordsMachine in swordsMachines)
                {
                    // Each one is deactivated first so it stops acting for the rest of the frame,
                    // since Destroy only takes effect at the end of the frame.
                    failedSwordsMachine.gameObject.SetActive(false);
                    Object.Destroy(failedSwordsMachine.gameObject);
                }
            }
            __instance.transform.position = __instance.secondPhasePosTarget.position;
            __instance.transform.parent = __instance.secondPhasePosTarget;
            __instance.eid.spawnIn = true;
            __instance.gameObject.SetActive(value: true);

            // Activate the boss bar
            bar.enabled = true;

            __instance.secondPhasePosTarget = null;

            SwordsmachineAddANW[] addANWs = Object.FindObjectsByType<SwordsmachineAddANW>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (SwordsmachineAddANW addAnw in addANWs)
            {
                addAnw.Add();
            }

            // Rooms are inherited into the checkpoint first, and only then does the checkpoint
            // refresh them.
            CheckPointPatch.InheritCheckpointRooms(__instance.cpToReset);
            __instance.cpToReset.UpdateRooms();
            // Do not let him do this
            return false;
        }
    }
}
