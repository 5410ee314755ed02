/*
 * Carries a boss flag and wave bookkeeping onto V2 through Harmony hooks. After V2.Start, the flag
 * from an attached CommonBoss replaces the one V2 set itself. Before BeginEscape, an escaping V2
 * with CommonBoss counts as dead for the nearest ActivateNextWave above it.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class CommonBoss : MonoBehaviour
    {
        public bool bossVersion = false;
    }

    [HarmonyLib.HarmonyPatch(typeof(V2))]
    public static class V2CommonPatch
    {
        // Keeps the boss version flag set from the CommonBoss component after V2 starts.
        [HarmonyLib.HarmonyPostfix]
        [HarmonyLib.HarmonyPatch(typeof(V2), "Start")]
        public static void StartPostfix(V2 __instance)
        {
            CommonBoss thisCommonBoss = __instance.GetComponent<CommonBoss>();
            // Objects without CommonBoss keep whatever bossVersion V2 chose.
            if (thisCommonBoss == null) return;

            __instance.bossVersion = thisCommonBoss.bossVersion;
        }

        // Maurice-specific wave despawn ported from original Billion
        [HarmonyLib.HarmonyPrefix]
        [HarmonyLib.HarmonyPatch(typeof(V2), "BeginEscape")]
        public static void BeginEscapePrefix(V2 __instance)
        {
            CommonBoss thisCommonBoss = __instance.GetComponent<CommonBoss>();
            if (thisCommonBoss == null) return;

            Enemy thisEnemy = __instance.GetComponent<Enemy>();
            if (thisEnemy == null) return;

            // GetComponentInParent also checks the enemy's own object; if no ActivateNextWave is
            // found, nothing is counted and BeginEscape still runs.
            thisEnemy.GetComponentInParent<ActivateNextWave>()?.AddDeadEnemy();
        }
    }

}
