// Stand-in for the host game's assembly: the stats of a level, the level names, the level-select
// menu with its ranks, the map info and the leaderboards. The methods the plug-in patches do the
// plain part of the game's work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FinalRank : MonoBehaviour
{
    public TMP_Text totalRank;
}

public class StatsManager : MonoSingleton<StatsManager>
{
    public int levelNumber;
    public int[] killRanks = { 10, 20, 30, 40 };
    public int[] styleRanks = { 1000, 2000, 3000, 4000 };
    public int[] timeRanks = { 600, 480, 360, 240 };
    public int kills;
    public int stylePoints;
    public float seconds;
    public int rankScore;
    public AssistController asscon;
    public FinalRank fr;
    public CheckPoint currentCheckPoint;
    public List<string> sentInfo = new();

    public void Awake()
    {
        MakeCurrent();
        asscon ??= MonoSingleton<AssistController>.Instance;
    }

    /// <summary>Respawns the player at the current checkpoint.</summary>
    public void Restart() => currentCheckPoint?.OnRespawn();

    /// <summary>Ranks each stat (0 to 4 per stat, time falling) and shows the total rank on a gold
    /// background when all are perfect.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetFinalRank()
    {
        int Rank(int value, int[] ranks, bool lowerIsBetter) =>
            ranks.Count(r => lowerIsBetter ? value <= r : value >= r);
        rankScore = Rank(kills, killRanks, false) + Rank(stylePoints, styleRanks, false) + Rank((int)seconds, timeRanks, true);
        if (rankScore > 12) rankScore = 12;
        fr.totalRank.text = rankScore switch { 12 => "P", >= 11 => "S", >= 8 => "A", >= 5 => "B", >= 2 => "C", _ => "D" };
        fr.totalRank.transform.parent.GetComponent<Image>().color = rankScore == 12 ? new Color(1f, 0.686f, 0f, 1f) : Color.white;
    }

    /// <summary>Sends the level's results, to the leaderboards too when they take scores.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendInfo()
    {
        sentInfo.Add($"level {levelNumber}: rank {rankScore}");
        if (LeaderboardController.CanSubmitScores) LeaderboardController.submitted.Add(levelNumber);
    }
}

public static class LeaderboardController
{
    /// <summary>The levels whose scores went to the leaderboards.</summary>
    public static readonly List<int> submitted = new();

    /// <summary>Scores are taken when no cheats were used.</summary>
    public static bool CanSubmitScores
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => !(MonoSingleton<AssistController>.Instance?.cheatsEnabled ?? false);
    }
}

public static class GetMissionName
{
    /// <summary>"1-4" for 9, "0-E" for 100, "P-2" for 667.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMissionNumberOnly(int missionNum)
    {
        if (missionNum >= 666) return $"P-{missionNum - 665}";
        if (missionNum >= 100) return $"{missionNum - 100}-E";
        int[] levelsInLayer = { 5, 4, 4, 2, 4, 4, 2, 4, 4, 2 };
        for (int layer = 0, first = 1; layer < levelsInLayer.Length; first += levelsInLayer[layer], layer++)
            if (missionNum < first + levelsInLayer[layer]) return $"{layer}-{missionNum - first + 1}";
        return "";
    }

    /// <summary>The level's name (the stand-in names a level by its number).</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMissionNameOnly(int missionNum) => missionNum <= 0 ? "" : $"LEVEL {GetMissionNumberOnly(missionNum)}";

    public static string GetMission(int missionNum) => $"{GetMissionNumberOnly(missionNum)}: {GetMissionNameOnly(missionNum)}";
}

public class MapInfoBase : MonoBehaviour
{
    public string levelName = "";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => levelName = GetMissionName.GetMissionNameOnly(SceneHelper.CurrentLevelNumber);
}

public class StockMapInfo : MonoBehaviour
{
    [Serializable]
    public class Assets
    {
        public string LargeText = "";
    }

    public Assets assets = new();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() => assets.LargeText = GetMissionName.GetMission(SceneHelper.CurrentLevelNumber);
}

/// <summary>The level's stats panel.</summary>
public class LevelStats : MonoBehaviour
{
    public TMP_Text levelName;
    public TMP_Text kills;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (levelName != null) levelName.text = GetMissionName.GetMission(SceneHelper.CurrentLevelNumber);
    }
}

/// <summary>A level's rank record.</summary>
public class RankData
{
    public int[] ranks = new int[6];
    public bool challenge;
    public int secretsAmount;
}

public static class GameProgressSaver
{
    public static readonly Dictionary<int, RankData> ranks = new();
    public static RankData GetRank(int levelNumber, bool returnNull = false) =>
        ranks.TryGetValue(levelNumber, out var data) ? data : returnNull ? null : new RankData();
}

public class ChapterSelectButton : MonoBehaviour
{
    public LayerSelect[] layersInChapter = Array.Empty<LayerSelect>();
    public int allPerfects;
    public Image rankButton;
    public Sprite originalSprite;

    public void OnEnable() => CheckScore();
    /// <summary>The rank is counted again when the button comes back.</summary>
    public void OnDisable() => allPerfects = 0;

    /// <summary>Counts the layers with all perfect ranks; all of them make the rank gold.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckScore()
    {
        allPerfects = layersInChapter.Count(l => l != null && l.allPerfects);
        if (rankButton != null) rankButton.color = allPerfects == layersInChapter.Length ? new Color(1f, 0.686f, 0f, 1f) : Color.white;
    }
}

public class LayerSelect : MonoBehaviour
{
    public LevelSelectPanel[] levels = Array.Empty<LevelSelectPanel>();
    public bool allPerfects;
    public Image rankImage;

    public void OnEnable() => CheckScore();

    /// <summary>All levels of the layer with a perfect rank make the layer's rank gold.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckScore()
    {
        allPerfects = levels.Length > 0 && levels.All(l => l.perfect);
        if (rankImage != null) rankImage.color = allPerfects ? new Color(1f, 0.686f, 0f, 1f) : Color.white;
    }
}

public class LevelSelectPanel : MonoBehaviour
{
    public int levelNumber;
    public int levelNumberInLayer = 1;
    public Image[] secretIcons = Array.Empty<Image>();
    public bool allSecrets;
    public bool perfect;

    public void OnEnable() => CheckScore();

    /// <summary>Shows the level's best rank; a perfect one on a gold background.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckScore()
    {
        int difficulty = MonoSingleton<PrefsManager>.Instance?.GetInt("difficulty", 0) ?? 0;
        int realNumber = levelNumber == 666 || levelNumber == 100 ? levelNumber + levelNumberInLayer - 1 : levelNumber;
        RankData data = GameProgressSaver.GetRank(realNumber);
        perfect = data.ranks[difficulty] == 12;
        Transform rank = transform.Find("Stats/Rank");
        if (rank == null) return;
        var text = rank.GetComponentInChildren<TMP_Text>(true);
        if (text != null) text.text = perfect ? "P" : "";
        var image = rank.GetComponent<Image>();
        if (image != null) image.color = perfect ? new Color(1f, 0.686f, 0f, 1f) : Color.white;
    }
}
