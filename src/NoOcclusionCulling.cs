/*
 * Turns off occlusion culling on the player's camera when this component starts. A Harmony postfix
 * on NewMovement.Respawn turns it off again after each respawn, but only when the component sits
 * on the player's own object.
 */
using UnityEngine;
using HarmonyLib;

namespace BillionNemesis
{
    public class NoOcclusionCulling : MonoBehaviour
    {
        public void Start()
        {
            var player = MonoSingleton<NewMovement>.Instance;
            if (player == null) return;

            player.cc.cam.useOcclusionCulling = false;
        }
    }

    [HarmonyPatch(typeof(NewMovement))]
    [HarmonyPatch("Respawn")]
    public static class NoOcclusionCullingPatch
    {
        public static void Postfix(NewMovement __instance)
        {
            var check = __instance.GetComponent<NoOcclusionCulling>();
            if (check == null) return;

            __instance.cc.cam.useOcclusionCulling = false;
        }
    }
}
