using System.Linq;
using HarmonyLib;

namespace BillionNemesis
{
[HarmonyPatch(typeof(PhysicalShockwave), "CreatePortalReplicas")]
public static class ShockwavePatch {
	/// <summary>
	/// Must be set before use; a null array throws here while the patch is on.
	/// </summary>
	public static EnemyType[] unallowedEnemyTypes;
	public static bool Prefix(PhysicalShockwave __instance) {
        if (Util.IsPatched && unallowedEnemyTypes.Contains(__instance.enemyType))
            return false;

		return true;
	}
}
}
