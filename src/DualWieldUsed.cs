/*
 * Adds an empty marker component to a dual-wield pickup just before its pickup handler runs. This
 * is skipped when no gun control instance exists, and GetOrAddComponent keeps the marker from
 * being added twice.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class DualWieldUsed : MonoBehaviour
    {

    }
    [HarmonyPatch(typeof(DualWieldPickup), "PickedUp")]
    public static class DualWieldUsedPatch
    {
        public static void Prefix(DualWieldPickup __instance)
        {
            if (!GunControl.Instance)
                return;
            __instance.GetOrAddComponent<DualWieldUsed>();
        }
    }
}
