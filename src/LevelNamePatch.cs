/*
 * For changed levels outside custom play, these Harmony postfixes append a suffix to the displayed
 * level names and run them through LevelNameUtil.GetNewLevelName. The affected names are the
 * mission name, map info and the stock map's large text. With alt patching, level numbers are also
 * rewritten through GetAltLevelNumber. LevelStatsPatch additionally sets the tab panel title's
 * font size from per-level tables.
 */
using HarmonyLib;

namespace BillionNemesis;

[HarmonyPatch(typeof(GetMissionName), nameof(GetMissionName.GetMissionNameOnly))]
public static class GetMissionNamePatch
{
	public static void Postfix(int missionNum, ref string __result)
	{
		// Unlike the other postfixes, this one also skips when Util.IsNormalLevel holds, and it
		// relies on the missionNum passed in.
		if (!Util.IsEnabled || Util.IsNormalLevel || SceneHelper.IsPlayingCustom)
			return;

		if (!Util.IsChangedOrAltChanged(missionNum)) return;

		__result += $" {LevelNameUtil.NemesisPostfix}";
		__result = LevelNameUtil.GetNewLevelName(__result);
	}
}

[HarmonyPatch(typeof(GetMissionName), nameof(GetMissionName.GetMissionNumberOnly))]
public static class GetMissionNumberPatch
{
	public static void Postfix(int missionNum, ref string __result)
	{
		// This one does not check IsChangedOrAltChanged or custom play; it uses IsAltEnabled
		// rather than IsAltPatched.
		if (!Util.IsEnabled || !Util.IsAltEnabled || Util.IsNormalLevel)
			return;

		__result = LevelNameUtil.GetAltLevelNumber(__result);
	}
}

[HarmonyPatch(typeof(MapInfoBase), "Awake")]
public static class MapInfoBasePatch
{
	public static void Postfix(MapInfoBase __instance)
	{
		if (!Util.IsEnabled || SceneHelper.IsPlayingCustom)
			return;

		// levelNumber is null when there is no StatsManager instance, and the name is left
		// unchanged in that case.
		int? levelNum = MonoSingleton<StatsManager>.Instance?.levelNumber;
		if (levelNum == null || !Util.IsChangedOrAltChanged(levelNum.Value)) return;

		__instance.levelName += $" {LevelNameUtil.NemesisPostfix}";
		__instance.levelName = LevelNameUtil.GetNewLevelName(__instance.levelName);
	}
}

[HarmonyPatch(typeof(StockMapInfo), "Awake")]
public static class StockMapInfoPatch
{
	public static void Postfix(StockMapInfo __instance)
	{
		if (!Util.IsEnabled || SceneHelper.IsPlayingCustom)
			return;

		int? levelNum = MonoSingleton<StatsManager>.Instance?.levelNumber;
		if (levelNum == null || !Util.IsChangedOrAltChanged(levelNum.Value)) return;

		// A literal " (NEMESIS)" is appended here rather than NemesisPostfix; LevelStatsPatch
		// replaces that same literal with NemesisPostfix in its own text.
		__instance.assets.LargeText += " (NEMESIS)";
		__instance.assets.LargeText = LevelNameUtil.GetNewLevelName(__instance.assets.LargeText);

		if (Util.IsAltPatched) __instance.assets.LargeText = LevelNameUtil.GetAltLevelNumber(__instance.assets.LargeText);
	}
}

[HarmonyPatch(typeof(LevelStats), "Start")]
public static class LevelStatsPatch
{
	public static void Postfix(LevelStats __instance)
	{
		if (!Util.IsEnabled || SceneHelper.IsPlayingCustom)
			return;

		int? levelNum = MonoSingleton<StatsManager>.Instance?.levelNumber;
		if (levelNum == null || !Util.IsChangedOrAltChanged(levelNum.Value)) return;

		int currentLevel = SceneHelper.CurrentLevelNumber;

		// The alt table is tried first, then the normal table. If neither has an entry for the
		// level, the font size is left unchanged.
		if (Util.IsAltPatched && ChangedInfo.AltTabPanelTitleFontSizes.TryGetValue(currentLevel, out float altSize))
		{
			__instance.levelName.fontSize = altSize;
		}
		else if (ChangedInfo.TabPanelTitleFontSizes.TryGetValue(currentLevel, out float size))
		{
			__instance.levelName.fontSize = size;
		}

		__instance.levelName.text = __instance.levelName.text.Replace("(NEMESIS)", LevelNameUtil.NemesisPostfix);
		__instance.levelName.text = LevelNameUtil.GetNewLevelName(__instance.levelName.text);

		if (Util.IsAltPatched) __instance.levelName.text = LevelNameUtil.GetAltLevelNumber(__instance.levelName.text);
	}
}
