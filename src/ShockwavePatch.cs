using System.Linq;
using HarmonyLib;

namespace BillionNemesis
{
[HarmonyPatch(typeof(PhysicalShockwave), "CreatePortalReplicas")]
public static class ShockwavePatch {
	/// <summary>
	/// The enemy types whose shockwaves are not copied through portals; none unless a level sets them.
	/// </summary>
	public static EnemyType[] unallowedEnemyTypes = [];
	public static bool Prefix(PhysicalShockwave __instance) {
        if (Util.IsPatched && unallowedEnemyTypes.Contains(__instance.enemyType))
            return false;

		return true;
	}
}
}
