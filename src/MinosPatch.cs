/*
 * Returning false cancels the whole GetHurt call, so no damage or other hurt effects apply. All
 * other hits, and every hit when not patched, run the original.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
[HarmonyPatch(typeof(Enemy), nameof(Enemy.GetHurt))]
public static class MinosPatch {
	public static bool Prefix(GameObject target, Vector3 force, float multiplier, float critMultiplier, Vector3 hurtPos, GameObject sourceWeapon, bool fromExplosion, Enemy __instance)
	{
        // While patched, Minos Prime takes no damage from enemy hits.
        if (Util.IsPatched)
            if (__instance.eid.hitter == "enemy" && __instance.eid.enemyType == EnemyType.MinosPrime)
                return false;

		return true;
	}
}
}
