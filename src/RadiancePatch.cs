/*
 * Replaces EnemyIdentifier.UpdateBuffs while patched. Each buff flag is on while its request count
 * is positive. While any buff is on or radiance is forced, hasRadianceEffected latches so the
 * particle spawns once per radiant period. When every buff ends, the latch and all request counts
 * reset to zero.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
[HarmonyPatch(typeof(EnemyIdentifier), nameof(EnemyIdentifier.UpdateBuffs))]
public static class RadiancePatch
{
    public static bool Prefix(bool visualsOnly, bool particle, EnemyIdentifier __instance)
    {
        if (!Util.IsPatched)
            return true;

        __instance.speedBuff = __instance.speedBuffRequests > 0;
        __instance.healthBuff = __instance.healthBuffRequests > 0;
        __instance.damageBuff = __instance.damageBuffRequests > 0;
        if (__instance.healthBuff || __instance.speedBuff || __instance.damageBuff || OptionsManager.forceRadiance)
        {
            if (!__instance.hasRadianceEffected)
            {
                __instance.hasRadianceEffected = true;
                if (particle)
                {
                    Collider collider = __instance.GetComponent<Collider>();
                    GameObject rEff;
                    if (collider)
                    {
                        rEff = GameObject.Instantiate(MonoSingleton<DefaultReferenceManager>.Instance.radianceEffect, collider.bounds.center, Quaternion.identity);
                    }
                    else
                    {
                        rEff = GameObject.Instantiate(MonoSingleton<DefaultReferenceManager>.Instance.radianceEffect, __instance.transform.position, Quaternion.identity);
                    }

                    // Enemies carrying a RadianceNerfHalo get the greyed particle style instead of
                    // the default one.
                    if (__instance.GetComponentInChildren<RadianceNerfHalo>() != null)
                        rEff.GetOrAddComponent<RadianceNerfParticle>();
                }
            }
        }
        else
        {
            __instance.hasRadianceEffected = false;
            __instance.speedBuffRequests = 0;
            __instance.healthBuffRequests = 0;
            __instance.damageBuffRequests = 0;
        }
        // Only a full update recalculates modifiers and notifies every component that has an
        // UpdateBuff method; SendMessage does not fail when none has one.
        if (!visualsOnly)
        {
            __instance.UpdateModifiers();
            __instance.SendMessage("UpdateBuff", SendMessageOptions.DontRequireReceiver);
        }
        return false;
    }
}
}
