/*
 * Harmony patches on CancerousRodent. While Util.IsPatched is true, DeathEnd is replaced: it
 * restores clean music if this enemy requested music, then destroys the object. Whether patched or
 * not, OnDisable first refetches the Enemy component from the same object.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
[HarmonyPatch(typeof(CancerousRodent))]
public static class CancerousRodentPatch
{
	[HarmonyPrefix]
	[HarmonyPatch(typeof(CancerousRodent), nameof(CancerousRodent.DeathEnd))]
	public static bool DeathEndPrefix(CancerousRodent __instance)
	{
		if (!Util.IsPatched)
			return true;

		if (__instance.enemy.musicRequested)
			MonoSingleton<MusicManager>.Instance.PlayCleanMusic();
		if (__instance.gameObject != null)
			GameObject.Destroy(__instance.gameObject);

		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(CancerousRodent), "OnDisable")]
    public static void OnDisablePrefix(CancerousRodent __instance)
    {
        __instance.enemy = __instance.GetComponent<Enemy>();
        return;
    }
}
}
