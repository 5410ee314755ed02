/*
 * While Util.IsPatched is set, the CanSubmitScores getter is forced to return false and the
 * original getter is skipped. After each SendInfo, the resulting value is logged as a warning.
 */
using HarmonyLib;

namespace BillionNemesis;

[HarmonyPatch(typeof(LeaderboardController), nameof(LeaderboardController.CanSubmitScores), MethodType.Getter)]
public static class LeaderboardPatch
{
	public static bool Prefix(ref bool __result)
	{
		if (!Util.IsPatched) return true;

		__result = false;
		return false;
	}
}

[HarmonyPatch(typeof(StatsManager), nameof(StatsManager.SendInfo))]
public static class SendInfoPatch
{
	public static void Postfix()
	{
		Plugin.Logger.LogWarning($"Score submitted: {LeaderboardController.CanSubmitScores}");
	}
}
