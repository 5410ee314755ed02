/*
 * When a Sisyphus has this marker, its FallKillEnemy call is skipped because the prefix returns
 * false. If the enemy has a collider, the boulder's collider ignores it, so the boulder passes
 * through instead of killing the enemy.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class InsurrectionistNoStomped : MonoBehaviour {}

    [HarmonyPatch(typeof(Sisyphus), "FallKillEnemy")]
    public static class InsurrectionistNoStompedPatch
    {
        public static bool Prefix(EnemyIdentifier eid, Sisyphus __instance)
        {
            InsurrectionistNoStomped insurrectionistNoStomped = __instance.GetComponent<InsurrectionistNoStomped>();
            if (insurrectionistNoStomped == null) return true;

            // Let collider go through instead
            if (eid.TryGetComponent<Collider>(out var c)) Physics.IgnoreCollision(__instance.col, c, true);

            return false;
        }
    }
}
