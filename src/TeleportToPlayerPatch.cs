/*
 * After EnemyIdentifier.Start, a living enemy with an onSpawn TeleportToPlayer component is placed
 * at the player's position plus the offset, whether patched or not.
 */
using HarmonyLib;
using ULTRAKILL.Enemy;

namespace BillionNemesis
{
[HarmonyPatch(typeof(EnemyIdentifier), nameof(EnemyIdentifier.Start))]
public static class TeleportToPlayerPatch {
	public static void Postfix(EnemyIdentifier __instance) {
		TeleportToPlayer teleport = __instance.GetComponent<TeleportToPlayer>();
		if (teleport == null)
			return;

		if (!teleport.onSpawn || __instance.dead)
			return;

		__instance.transform.position = teleport.offset + MonoSingleton<NewMovement>.Instance.transform.position;

		Power power = __instance.GetComponent<Power>();
		if (power == null)
			return;
		// A Power then looks for a target at once from its new spot, storing the seen target's
		// handle or clearing it.
		power.sinceLastVision = 0f;

		ULTRAKILL.Enemy.TargetDataRef target;
		if (power.vision.TrySee(power.targetQuery, out target))
		{
			power.lastTargetData = target.ToData();
			power.targetHandle = power.lastTargetData.handle;
		}
		else
		{
			power.targetHandle = null;
		}
	}
}
}
