/*
 * While patched, the object's RigBuilder is disabled before MirrorReaper.Death runs, so the
 * animation rig stops being evaluated.
 */
using HarmonyLib;
using UnityEngine.Animations.Rigging;

namespace BillionNemesis
{
[HarmonyPatch(typeof(MirrorReaper), nameof(MirrorReaper.Death))]
public static class MirrorReaperPatch
{
    [HarmonyPrefix]
    public static void Prefix(MirrorReaper __instance)
    {
        if (!Util.IsPatched)
            return;

        __instance.GetComponent<RigBuilder>().enabled = false;
    }
}
}
