using System.Collections.Generic;

namespace BillionNemesis;

/// <summary>
/// The names the changed levels are shown under.
/// </summary>
public static class LevelNameUtil
{
    public static readonly string NemesisPostfix = $"<color=#{Plugin.NemesisColorHex}>NEMESIS</color>";

    /// <summary>
    /// Game level name to the name the changed level is shown under; a name not listed is kept.
    /// </summary>
    public static readonly Dictionary<string, string> NewLevelNames = [];

    /// <summary>
    /// Level number to the number of its alt level, as LevelPatching.GetAltClassName pairs their
    /// patch classes.
    /// </summary>
    public static readonly Dictionary<string, string> AltLevelNumbers = new() { ["P-2"] = "P-E" };

    public static string GetNewLevelName(string levelName)
    {
        foreach (var pair in NewLevelNames)
            levelName = levelName.Replace(pair.Key, pair.Value);
        return levelName;
    }

    /// <summary>
    /// Example: "P-2: NAME" gives "P-E: NAME".
    /// </summary>
    public static string GetAltLevelNumber(string levelText)
    {
        foreach (var pair in AltLevelNumbers)
            levelText = levelText.Replace(pair.Key, pair.Value);
        return levelText;
    }
}
