/*
 * Drives the mod's menu and results hooks through the game's own calls, then checks what they
 * show: mission names and numbers, level-panel spacing and secret icons, rank colours from a
 * single level up to a chapter and on the final-rank screen, and whether scores reach the
 * leaderboard. Each test starts from the menu or a loaded level, builds only the objects a hook
 * reads with Path and AddComponent, calls the game method and asserts the result. Tests that write
 * into the shared ChangedInfo tables undo the write in a finally block, so a failing assertion
 * cannot carry a font size, spacing or secret-less level into later tests.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>Level names, rank colours, leaderboards and the settings, through the game's own calls.</summary>
public class MenuTests : HostTest
{
    /// <summary>
    /// Read from LevelNameUtil so the expected names follow that constant rather than a
    /// hand-written copy of it.
    /// </summary>
    private static readonly string Postfix = LevelNameUtil.NemesisPostfix;

    [Fact]
    public void MissionNamesGainThePostfixForChangedLevelsOutsideNormalLevels()
    {
        LoadMenu();
        Assert.Equal("LEVEL 1-4 " + Postfix, GetMissionName.GetMissionNameOnly(9));
        Assert.Equal("LEVEL 5-1", GetMissionName.GetMissionNameOnly(20));

        // IsPlayingCustom is static and shared, so the finally puts it back even if the assertion
        // fails.
        SceneHelper.IsPlayingCustom = true;
        try { Assert.Equal("LEVEL 1-4", GetMissionName.GetMissionNameOnly(9)); }
        finally { SceneHelper.IsPlayingCustom = false; }

        // Loading an unchanged level such as 5-1 is enough to drop the postfix, even from level
        // 9's name.
        SceneHelper.LoadScene("Level 5-1");
        Assert.Equal("LEVEL 1-4", GetMissionName.GetMissionNameOnly(9));
    }

    [Fact]
    public void AltModeNumbersP2AsPE()
    {
        LoadMenu();
        // Level 667 numbers as P-2 until the alt setting is on. Util.IsAltEnabled then follows the
        // config and 667 becomes P-E, while other levels such as 9 keep their number.
        Assert.Equal("P-2", GetMissionName.GetMissionNumberOnly(667));
        ModConfiggy.IsAltEnabled.SetValue(true);
        Assert.True(Util.IsAltEnabled);
        Assert.Equal("P-E", GetMissionName.GetMissionNumberOnly(667));
        Assert.Equal("1-4", GetMissionName.GetMissionNumberOnly(9));
    }

    [Fact]
    public void MapInfoAndLevelStatsShowTheChangedName()
    {
        // The size is registered under 25 (6-2) before the scene loads so LevelStats can pick it
        // up. The finally removes it because the table is shared.
        ChangedInfo.TabPanelTitleFontSizes[25] = 30f;
        try
        {
            // This scene callback builds the map-info, stock map-info and level-stats objects each
            // time Level 6-2 loads, so the hooks on those components have something to write into.
            SceneManager.sceneContents["Level 6-2"] = _ =>
            {
                Path("Map/Info").AddComponent<MapInfoBase>();
                Path("Map/Stock").AddComponent<StockMapInfo>();
                Path("Canvas/Stats").AddComponent<LevelStats>().levelName = Path("Canvas/Stats/Name").AddComponent<TextMeshProUGUI>();
            };
            SceneHelper.LoadScene("Level 6-2");
            // One frame is stepped before anything is read, so names set during the components'
            // first frame are in place.
            Time.Step();

            Assert.Equal("LEVEL 6-2 " + Postfix, GameObject.Find("Map/Info").GetComponent<MapInfoBase>().levelName);
            Assert.EndsWith(" (NEMESIS)", GameObject.Find("Map/Stock").GetComponent<StockMapInfo>().assets.LargeText);
            var stats = GameObject.Find("Canvas/Stats").GetComponent<LevelStats>();
            // The stats text joins the number and the changed name with ": ", and its font size is
            // the 30 registered for level 25.
            Assert.Equal("6-2: LEVEL 6-2 " + Postfix, stats.levelName.text);
            Assert.Equal(30f, stats.levelName.fontSize);
        }
        finally
        {
            ChangedInfo.TabPanelTitleFontSizes.Remove(25);
        }
    }

    private static Image RankImage(string path) => Path(path).AddComponent<Image>();

    /// <summary>
    /// Writes six equal ranks for the level into GameProgressSaver (12 each when perfect, 10
    /// otherwise). It then builds the panel with the child paths its check reads (Secret, Name,
    /// Stats/Rank and its Text) and runs CheckScore before returning, so colour and spacing are
    /// already set.
    /// </summary>
    private static LevelSelectPanel Level(int number, bool perfect)
    {
        GameProgressSaver.ranks[number] = new RankData { ranks = perfect ? [12, 12, 12, 12, 12, 12] : [10, 10, 10, 10, 10, 10] };
        var panel = Path($"Levels/{number}").AddComponent<LevelSelectPanel>();
        panel.levelNumber = number;
        panel.secretIcons = [RankImage($"Levels/{number}/Secret")];
        Path($"Levels/{number}/Name").AddComponent<TextMeshProUGUI>();
        RankImage($"Levels/{number}/Stats/Rank");
        Path($"Levels/{number}/Stats/Rank/Text").AddComponent<TextMeshProUGUI>();
        panel.CheckScore();
        return panel;
    }

    [Fact]
    public void PerfectChangedChaptersLayersAndLevelsArePinkAndOthersGold()
    {
        LoadMenu();
        // Both levels are perfect, but only level 9 is a changed level, so only its rank image
        // turns pink.
        var changedLevel = Level(9, true);
        var unchangedLevel = Level(20, true);
        Assert.Equal(RankStuff.colorPink, changedLevel.transform.Find("Stats/Rank").GetComponent<Image>().color);
        Assert.Equal(RankStuff.colorGold, unchangedLevel.transform.Find("Stats/Rank").GetComponent<Image>().color);

        // A layer takes its colour from its levels: Limbo holds only the changed level and Wrath
        // only the unchanged one.
        var limbo = Path("Layers/Limbo").AddComponent<LayerSelect>();
        var wrath = Path("Layers/Wrath").AddComponent<LayerSelect>();
        limbo.rankImage = RankImage("Layers/Limbo/Rank");
        wrath.rankImage = RankImage("Layers/Wrath/Rank");
        limbo.levels = [changedLevel];
        wrath.levels = [unchangedLevel];
        limbo.CheckScore();
        wrath.CheckScore();
        Assert.Equal(RankStuff.colorPink, limbo.rankImage.color);
        Assert.Equal(RankStuff.colorGold, wrath.rankImage.color);

        var actI = Path("Chapters/Act I").AddComponent<ChapterSelectButton>();
        // The chapter button needs an originalSprite, and a 1×1 texture is enough.
        actI.originalSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        actI.rankButton = RankImage("Chapters/Act I/Rank");
        actI.layersInChapter = [limbo];
        actI.CheckScore();
        Assert.Equal(RankStuff.colorPink, actI.rankButton.color);

        // Toggling the mod off runs the chapters' rank check again, which leaves them gold.
        ModConfiggy.IsEnabled.SetValue(false);
        Assert.Equal(RankStuff.colorGold, actI.rankButton.color);
    }

    [Fact]
    public void LevelPanelSpacingAndSecretIconsFollowTheChangedInfo()
    {
        LoadMenu();
        // Level 9 gets a line spacing of 60 and no secrets, while level 20 keeps the default 80
        // and its enabled secret icon. Both entries are removed again in the finally.
        ChangedInfo.LevelTitleLineSpacing[9] = 60f;
        ChangedInfo.LevelsWithoutSecrets.Add(9);
        try
        {
            var changed = Level(9, false);
            var unchanged = Level(20, false);
            Assert.Equal(60f, changed.transform.Find("Name").GetComponent<TextMeshProUGUI>().lineSpacing);
            Assert.False(changed.secretIcons.Single().enabled);
            Assert.Equal(80f, unchanged.transform.Find("Name").GetComponent<TextMeshProUGUI>().lineSpacing);
            Assert.True(unchanged.secretIcons.Single().enabled);
        }
        finally
        {
            ChangedInfo.LevelTitleLineSpacing.Remove(9);
            ChangedInfo.LevelsWithoutSecrets.Remove(9);
        }
    }

    /// <summary>
    /// Writes kills, style points and the cheat flag into the shared StatsManager, computes the
    /// final rank, and returns the Image on the parent of the total-rank text, which carries the
    /// colour. Each call overwrites all three inputs, so successive calls in one test do not depend
    /// on each other.
    /// </summary>
    private static Image FinalRankBackground(int kills, bool cheats)
    {
        var stats = StatsManager.Instance;
        stats.kills = kills;
        stats.stylePoints = 99999;
        stats.asscon.cheatsEnabled = cheats;
        stats.GetFinalRank();
        return stats.fr.totalRank.transform.parent.GetComponent<Image>();
    }

    [Fact]
    public void PerfectFinalRankOfAPatchedLevelIsPinkUnlessCheatsWereUsed()
    {
        SceneHelper.LoadScene("Level 6-2");
        // With 99 kills and 99999 style, patched 6-2 shows pink, turns gold once cheats are on,
        // and stays white with 0 kills. Unchanged 5-1 gives gold for the same score.
        Assert.Equal(RankStuff.colorPink, FinalRankBackground(99, false).color);
        Assert.Equal(RankStuff.colorGold, FinalRankBackground(99, true).color);
        Assert.Equal(Color.white, FinalRankBackground(0, false).color);

        SceneHelper.LoadScene("Level 5-1");
        Assert.Equal(RankStuff.colorGold, FinalRankBackground(99, false).color);
    }

    [Fact]
    public void ScoresAreNotSubmittedWhileAPatchedLevelIsActive()
    {
        // While 6-2 is patched, CanSubmitScores is false and SendInfo leaves level 25 out of the
        // submitted list. On 5-1, submission works and level 20 is recorded.
        SceneHelper.LoadScene("Level 6-2");
        Assert.True(Plugin.IsPatched);
        Assert.False(LeaderboardController.CanSubmitScores);
        StatsManager.Instance.SendInfo();
        Assert.DoesNotContain(25, LeaderboardController.submitted);

        SceneHelper.LoadScene("Level 5-1");
        Assert.True(LeaderboardController.CanSubmitScores);
        StatsManager.Instance.SendInfo();
        Assert.Contains(20, LeaderboardController.submitted);
    }

    [Fact]
    public void DisabledModLeavesLevelsAndNamesAsTheGameHasThem()
    {
        // With the mod disabled before the load, 6-2 is still unpatched after 0.2 s of frames,
        // scores can be submitted, and level 25 keeps its plain name.
        ModConfiggy.IsEnabled.SetValue(false);
        SceneHelper.LoadScene("Level 6-2");
        Time.StepSeconds(0.2f);
        Assert.False(Plugin.IsPatched);
        Assert.True(LeaderboardController.CanSubmitScores);
        Assert.Equal("LEVEL 6-2", GetMissionName.GetMissionNameOnly(25));
    }
}
