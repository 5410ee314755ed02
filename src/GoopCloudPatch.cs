/*
 * After each HurtZone starts while patched, a zone whose direct parent's name contains GoopCloud
 * is switched to hurt only the player.
 */
using HarmonyLib;

namespace BillionNemesis
{
[HarmonyPatch(typeof(HurtZone), nameof(HurtZone.Start))]
public static class GoopCloudPatch
{
    public static void Postfix(HurtZone __instance)
    {
        if (!Util.IsPatched)
            return;

        if (__instance.transform.parent != null && __instance.transform.parent.name.Contains("GoopCloud"))
        {
            __instance.affected = AffectedSubjects.PlayerOnly;
        }
    }
}
}
