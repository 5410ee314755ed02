using System.Collections.Generic;

namespace BillionNemesis;

/// <summary>
/// What the mod changes, by the numbers Util.GetLevelNumberFromScene gives and by the names of the
/// level-select menu's chapter and layer objects, and the per-level layout of the longer titles.
/// </summary>
public static class ChangedInfo
{
    /// <summary>
    /// Every level with a patch class in LevelPatches: 0-1 to 4-4, 6-1, 6-2 and P-2.
    /// </summary>
    public static readonly HashSet<int> ChangedLevels = [1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 24, 25, 667];

    /// <summary>
    /// Levels with an alt patch class (P-2 runs PatchLevelP_E); they count only in alt mode.
    /// </summary>
    public static readonly HashSet<int> AltChangedLevels = [667];

    /// <summary>
    /// Chapters holding a changed layer.
    /// </summary>
    public static readonly HashSet<string> ChangedChapters = ["Prelude", "Act I", "Act II", "Prime"];

    /// <summary>
    /// Layers holding a changed level.
    /// </summary>
    public static readonly HashSet<string> ChangedLayers = ["Prelude", "Limbo", "Lust", "Gluttony", "Greed", "Heresy", "Prime"];

    /// <summary>
    /// Line spacing of a level-select title by level number; levels not listed use 80.
    /// </summary>
    public static readonly Dictionary<int, float> LevelTitleLineSpacing = [];
    public static readonly Dictionary<int, float> AltLevelTitleLineSpacing = [];

    /// <summary>
    /// Font size of the tab panel's level title by level number; levels not listed keep theirs.
    /// </summary>
    public static readonly Dictionary<int, float> TabPanelTitleFontSizes = [];
    public static readonly Dictionary<int, float> AltTabPanelTitleFontSizes = [];

    /// <summary>
    /// Levels whose secrets the changes remove, so the level select hides their secret icons.
    /// </summary>
    public static readonly HashSet<int> LevelsWithoutSecrets = [];
}
