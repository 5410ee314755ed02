/*
 * These are marker components that work by their presence. An enabled DontEnrage on a Drone or V2
 * makes the Enrage prefix return false, and Harmony then skips the original Enrage call.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class DontCatch : MonoBehaviour {}
    public class DontEnrage : MonoBehaviour {}


    [HarmonyPatch(typeof(Drone), "Enrage")]
    public static class DroneDontEnragePatch
    {
        public static bool Prefix(Drone __instance)
        {
            DontEnrage dontEnrage = __instance.GetComponent<DontEnrage>();
            // A disabled DontEnrage lets Enrage run, so the marker can be switched at runtime.
            if (dontEnrage != null && dontEnrage.enabled) return false;
            return true;
        }
    }

    [HarmonyPatch(typeof(V2), "Enrage", [typeof(string)])]
    public static class V2DontEnragePatch
    {
        public static bool Prefix(string enrageName, V2 __instance)
        {
            DontEnrage dontEnrage = __instance.GetComponent<DontEnrage>();
            if (dontEnrage != null && dontEnrage.enabled) return false;
            return true;
        }
    }
}
