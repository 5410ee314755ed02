/*
 * Replaces GroundWave.FixedUpdate while patched. The wave moves only while traversing a link,
 * stepping by its traversal velocity. Once it has crossed and gone two more units, it hands
 * control back to its NavMeshAgent.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
[HarmonyPatch]
public static class GroundWavePatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(GroundWave), nameof(GroundWave.FixedUpdate))]
    public static bool FixedUpdatePrefix(GroundWave __instance, bool __runOriginal)
    {
        if (!Util.IsPatched)
            return true;

        if (!__instance.isTraversingLink || !__runOriginal)
            return false;

        Vector3 movement = __instance.traversalVelocity * Time.fixedDeltaTime;
        __instance.transform.position += movement;

        // LookRotation needs a non-zero direction, so turning is skipped below a speed of about
        // 0.03.
        if (__instance.traversalVelocity.sqrMagnitude > 0.001f)
        {
            __instance.transform.rotation = Quaternion.LookRotation(__instance.traversalVelocity.normalized, Vector3.up);
        }

        if (__instance.rb)
        {
            __instance.rb.position = __instance.transform.position;
            __instance.rb.rotation = __instance.transform.rotation;
        }

        if (__instance.hasCrossed)
        {
            __instance.postTeleportDistance += movement.magnitude;

            // At 10 units per second and a 0.02 s step, each step moves 0.2, so the handoff comes
            // on the tenth step after crossing.
            if (__instance.postTeleportDistance >= 2f)
            {
                __instance.isTraversingLink = false;
                __instance.nma.enabled = true;
                __instance.nma.Warp(__instance.transform.position);
                __instance.nma.velocity = __instance.traversalVelocity;

                if (__instance.nma != null && __instance.nma.enabled)
				{
					__instance.nma.SetDestination(__instance.target.GetNavPoint());
				}
			}
		}

        return false;
    }
}
}
