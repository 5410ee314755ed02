/*
 * A marker component plus a Harmony prefix on ObjectActivator.OnTriggerEnter. For activators that
 * carry the marker while the player holds an electric weapon, the original handler is skipped and
 * only playerIn is raised for matching colliders.
 */
using System.Linq;
using BepInEx;
using UnityEngine;
using HarmonyLib;
using BillionNemesis.Func;

namespace BillionNemesis
{
    public class NoElectricityChecker : MonoBehaviour
    {
        public NoElectricityChecker() { }
    }

    [HarmonyPatch(typeof(ObjectActivator))]
    [HarmonyPatch("OnTriggerEnter")]
    public static class ObjectActivatorNoElectricityPatch
    {
        public static bool Prefix(Collider other, ObjectActivator __instance)
        {
            var check = __instance.GetComponent<NoElectricityChecker>();
            if (check == null) return true;

            if (!GeneralFuncs.PlayerHasElectricWeapon()) return true;

            if (__instance.ignoreColliders != null && __instance.ignoreColliders.Contains(other)) return false;
            // Counts enemies or the player object according to the activator's forEnemies setting,
            // and nothing beyond the count happens here.
            if ((__instance.forEnemies && other.gameObject.CompareTag("Enemy")) || (!__instance.forEnemies && other.gameObject == __instance.playerObject)) __instance.playerIn++;

            return false;
        }
    }
}
