/*
 * Recolors rank displays through Harmony postfixes. In a patched level without cheats, a final
 * rankScore of 12 gets a pink backing. Perfect chapter, layer and level-select ranks turn pink for
 * changed content and gold otherwise. The level-select postfix also sets the title's line spacing
 * from ChangedInfo tables and hides the secret icons of listed levels. RankStuff holds the shared
 * colors and helpers, and UpdateRanksAndColors cycles OnDisable and OnEnable on chapter buttons.
 */
using BillionNemesis.Func;
using HarmonyLib;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static BillionNemesis.Util;

namespace BillionNemesis;

[HarmonyPatch(typeof(StatsManager), nameof(StatsManager.GetFinalRank))]
public static class GetFinalRankPatch
{
    /// <summary>
    /// Runs after the game computes the final rank and does nothing outside a patched level.
    /// </summary>
    public static void Postfix(StatsManager __instance)
    {
        if (!IsPatched) return;

        if (__instance.rankScore == 12 && __instance.asscon.cheatsEnabled is false)
            __instance.fr.totalRank.transform.parent.GetComponent<Image>().color = new(1f, 0f, 0.686f, 1f);
    }
}

[HarmonyPatch(typeof(ChapterSelectButton), nameof(ChapterSelectButton.CheckScore))]
public static class ChapterRankPatch { public static void Postfix(ChapterSelectButton __instance) => RankStuff.UpdateChapterColor(__instance); }

[HarmonyPatch(typeof(LayerSelect), nameof(LayerSelect.CheckScore))]
public static class LayerRankPatch { public static void Postfix(LayerSelect __instance) => RankStuff.UpdateLayerColor(__instance); }

[HarmonyPatch(typeof(LevelSelectPanel), nameof(LevelSelectPanel.CheckScore))]
public static class LevelRankPatch
{
    public static void Postfix(LevelSelectPanel __instance)
    {
        RankStuff.UpdateLevelColor(__instance);

        // E and P levels are offset by their position in the layer, so lookups use the same
        // numbers as GetLevelNumberFromScene.
        var levelNum = GetRealLevelNum(__instance.levelNumber, __instance.levelNumberInLayer);
        TextMeshProUGUI titleText = __instance.transform.Find("Name").GetComponent<TextMeshProUGUI>();

        // Alt spacing takes precedence while alt mode is on, then the normal table, then 80. Every
        // branch assigns a value, so an earlier spacing never lingers.
        if (IsAltEnabled && ChangedInfo.AltLevelTitleLineSpacing.TryGetValue(levelNum, out var altSpacing)) titleText.lineSpacing = altSpacing;
        else if (ChangedInfo.LevelTitleLineSpacing.TryGetValue(levelNum, out var spacing)) titleText.lineSpacing = spacing;
        else titleText.lineSpacing = 80;

        // Icons are disabled for listed levels and left as they are otherwise.
        if (ChangedInfo.LevelsWithoutSecrets.Contains(levelNum))
            foreach (var icon in __instance.secretIcons) icon.enabled = false;
    }
}

public static class RankStuff
{
    /// <summary>
    /// colorPink is the same tint that GetFinalRankPatch applies to the final rank.
    /// </summary>
    public static Color colorGold = new(1f, 0.686f, 0f, 1f);
    public static Color colorPink = new(1f, 0f, 0.686f, 1f);

    public static void UpdateRanksAndColors()
    {
        var chapters = UnityEngine.Object.FindObjectsByType<ChapterSelectButton>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        foreach (var chapter in chapters)
        {
            // Buttons without an original sprite are skipped.
            if (chapter.originalSprite == null)
            {
                continue;
            }
            chapter.OnDisable();
            chapter.OnEnable();
        }
    }

    /// <summary>
    /// Acts only when every layer in the chapter is perfect. It uses pink when the mod is enabled
    /// and the chapter name is listed, and gold otherwise. A chapter that is not all perfect keeps
    /// its current color.
    /// </summary>
    public static void UpdateChapterColor(ChapterSelectButton chapter)
    {
        bool isCustomChapter = IsEnabled && ChangedInfo.ChangedChapters.Contains(chapter.name);
        bool isAllPerfects = chapter.allPerfects == chapter.layersInChapter.Length;

        if (isCustomChapter && isAllPerfects)
            chapter.rankButton.color = colorPink;
        else if (!isCustomChapter && isAllPerfects)
            chapter.rankButton.color = colorGold;
    }

    /// <summary>
    /// Same rule as chapters, keyed on the layer's name and its allPerfects flag.
    /// </summary>
    public static void UpdateLayerColor(LayerSelect layer)
    {
        var isCustomLayer = IsEnabled && ChangedInfo.ChangedLayers.Contains(layer.name);

        if (isCustomLayer && layer.allPerfects)
            layer.rankImage.color = colorPink;
        else if (!isCustomLayer && layer.allPerfects)
            layer.rankImage.color = colorGold;
    }

    /// <summary>
    /// Changed or alt-changed levels get pink with a dark magenta challenge color, and other levels
    /// get gold with dark amber. changeBg stays false here, so only the rank image is tinted.
    /// </summary>
    public static void UpdateLevelColor(LevelSelectPanel level)
    {
        var realLevelNum = GetRealLevelNum(level.levelNumber, level.levelNumberInLayer);

        if (IsChangedOrAltChanged(realLevelNum))
            SetLevelRankColors(level, colorPink, new Color(.6f, 0f, .4f, 1f));
        else
            SetLevelRankColors(level, colorGold, new Color(.6f, .4f, 0f, 1f));
    }

    /// <summary>
    /// Acts only when the rank text contains the letter P in either case, and then tints the rank
    /// image. With changeBg it also tints the panel at 75% alpha. The challenge text becomes white
    /// when the challenge is not done, and black when it is done but the rank is not 12 or secrets
    /// are missing. It becomes colorChallenge when both conditions hold.
    /// </summary>
    public static void SetLevelRankColors(LevelSelectPanel level, Color color, Color colorChallenge, bool changeBg = false)
    {
        var rank = level.transform.Find("Stats/Rank").gameObject;
        var text = rank?.GetComponentInChildren<TMP_Text>(true);

        if (text == null || !text.text.ToUpper().Contains("P"))
            return;

        var image = rank.GetComponent<Image>();
        if (image != null)
            image.color = color;

        if (!changeBg)
            return;

        var bg = level.GetComponent<Image>();
        if (bg != null)
            bg.color = color.AlphaMultiplied(.75f);

        var challenge = level.transform.Find("Stats/Challenge")?.GetComponentInChildren<TMP_Text>(true);

        var realLvlNum = Util.GetRealLevelNum(level.levelNumber, level.levelNumberInLayer);

        var rankIcon = GameProgressSaver.GetRank(realLvlNum, false);

        if (rankIcon == null)
            return;

        if (!rankIcon.challenge)
        {
            if (challenge != null)
                challenge.color = Color.white;
            return;
        }

        // The stored difficulty is the index into ranks, so the check uses the rank earned on the
        // current difficulty.
        var diff = MonoSingleton<PrefsManager>.Instance.GetInt("difficulty");
        // Secrets count as complete when all were found or when the level has none.
        bool isFlawless = rankIcon.ranks[diff] == 12 && (level.allSecrets || rankIcon.secretsAmount == 0);

        if (!isFlawless)
        {
            if (challenge != null)
                challenge.color = Color.black;
            return;
        }

        if (challenge != null)
            challenge.color = colorChallenge;
    }
}
