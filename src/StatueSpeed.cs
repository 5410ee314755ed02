/*
 * After StatueFake.Start, a StatueSpeed on the same object multiplies the animator speed by its
 * multiplier, so the default 1.2 turns a speed of 1 into 1.2.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class StatueSpeed : MonoBehaviour
    {
        public float multiplier = 1.2f;
    }


    [HarmonyPatch(typeof(StatueFake), "Start")]
    public static class StatueFakePatch
    {
        public static void Postfix(StatueFake __instance)
        {
            StatueSpeed statueSpeed = __instance.GetComponent<StatueSpeed>();
            if (statueSpeed == null) return;

            __instance.anim.speed *= statueSpeed.multiplier;
        }
    }

}
