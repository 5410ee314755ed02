/*
 * When a Power with the PowerNoJuggle marker starts a juggle, this postfix ends the juggle right
 * after JuggleStart by calling JuggleStop(false).
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class PowerNoJuggle : MonoBehaviour {}
    
    [HarmonyPatch(typeof(Power), "JuggleStart")]
    public static class PowerNoJugglePatch
    {
        public static void Postfix(Power __instance)
        {
            if (__instance.GetComponent<PowerNoJuggle>() == null) return;

            __instance.JuggleStop(false);
        }
    }
}
