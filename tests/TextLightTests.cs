/*
 * Runs mod components through simulated frames and checks what they visibly change: terminal and
 * level-name text reveals, light and fog dimming with its undo, and theme pitch changes. Each test
 * builds its objects, often inactive first, then steps time and asserts exact or ranged values.
 */
using System.Collections.Generic;
using BillionNemesis.Func;
using TMPro;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>The scrolling terminal texts, light dimming and music slowing that patches add, run frame by frame.</summary>
public class TextLightTests : HostTest
{
    [Fact]
    public void TerminalTextWaitsForItsActivatorThenRevealsItselfLetterByLetter()
    {
        // The reveal ends at 11 letters, the length of "HELLO THERE", which the last assertion
        // expects once finished.
        Transform terminal = ObjectFuncs.PlaceTerminalTestament(Path("Room").transform, "HELLO THERE", new Vector3(1f, 2f, 3f), Quaternion.identity, secondsBetweenLetters: 0.03f);
        var scrolling = terminal.GetComponentInChildren<SimpleScrollingText>(true);
        TMP_Text text = scrolling.GetComponent<TMP_Text>();
        GameObject activator = GeneralFuncs.MakeEmpty(terminal, "SimpleScrollingTextActivator");
        activator.SetActive(false);
        ObjectFuncs.AddScrollingTextActivator(activator, scrolling);

        Time.StepSeconds(0.3f);
        Assert.Equal(0, text.maxVisibleCharacters);

        // A letter every 0.03 s in frames of 0.02 s: the time left over counts toward the next.
        activator.SetActive(true);
        Time.StepSeconds(0.3f);
        int shown = text.maxVisibleCharacters;
        // 0.3 s is ten letter intervals, and the range allows the last one to fall on either side
        // of the final frame.
        Assert.InRange(shown, 9, 10);
        activator.SetActive(false);
        // Turning the activator off pauses the reveal rather than resetting it.
        Time.StepSeconds(0.2f);
        Assert.Equal(shown, text.maxVisibleCharacters);

        activator.SetActive(true);
        Time.StepSeconds(0.5f);
        Assert.True(scrolling.finished);
        Assert.Equal(11, text.maxVisibleCharacters);
    }

    [Fact]
    public void LevelNameCopyFollowsTheRevealWithoutEverShowingAHalfWrittenTag()
    {
        const string levelName = "1-1: <color=red>HEART</color>";
        var layer = Path("Canvas/Layer").AddComponent<TextMeshProUGUI>();
        layer.text = levelName;
        var level = Path("Canvas/Level").AddComponent<TextMeshProUGUI>();
        var scrolling = layer.gameObject.AddComponent<SimpleScrollingText>();
        scrolling.isLevelName = true;
        scrolling.textLevelName = level;
        scrolling.stringLevelName = levelName;

        var shown = new List<string>();
        // The 100-frame cap stops a scroll that never finishes from hanging the test; the last
        // assertion then fails instead.
        for (int frame = 0; frame < 100 && !scrolling.finished; frame++)
        {
            Time.Step();
            shown.Add(level.text);
        }

        string previous = "";
        foreach (string copy in shown)
        {
            Assert.StartsWith(copy, levelName);
            // LastIndexOf gives -1 for a missing character, so copies without tags pass, while a
            // copy such as "1-1: <col" fails because its last '<' comes after its last '>'.
            Assert.True(copy.LastIndexOf('<') <= copy.LastIndexOf('>'), $"half-written tag in \"{copy}\"");
            Assert.True(copy.Length >= previous.Length, $"\"{copy}\" came after \"{previous}\"");
            previous = copy;
        }
        Assert.Equal(levelName, shown[^1]);
    }

    private static Light Lamp(string path)
    {
        var light = Path(path).AddComponent<Light>();
        light.intensity = 2f;
        light.color = new Color(1f, 0.25f, 0f);
        return light;
    }

    [Fact]
    public void LightManipulatorDimsAndInvertsAllButEnemyAndMarkedLightsAndCanBeReversed()
    {
        Light room = Lamp("Room/Lamp");
        Light hidden = Lamp("Hidden/Lamp");
        // Lamps under inactive parents are still dimmed, as the hidden lamp's assertions show.
        hidden.transform.parent.gameObject.SetActive(false);
        NemesisEnemy virtue = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Filth"], Vector3.zero, Quaternion.identity, null);
        Light glow = Lamp("Glow");
        glow.transform.SetParent(virtue.transform);
        Light shop = Lamp("Shop/Lamp");
        Light unmarked = Lamp("Shop2/Lamp");
        ObjectManipulationFuncs.DontManipulateLights(shop.transform.parent);
        ObjectManipulationFuncs.DontManipulateLights(unmarked.transform.parent);
        // A disabled DontManipulateLight marker does not protect its light.
        unmarked.GetComponent<DontManipulateLight>().enabled = false;
        RenderSettings.fogColor = new Color(0.25f, 0.5f, 1f);
        GameObject dimmer = GeneralFuncs.MakeEmpty(null, "LightManipulator");
        dimmer.SetActive(false);
        var manipulator = dimmer.AddComponent<LightManipulator>();

        dimmer.SetActive(true);
        Time.Step();
        // Inverting takes each channel from 1, so (1, 0.25, 0) becomes (0, 0.75, 1), while
        // intensity drops from 2 to 0.25.
        foreach (Light dimmed in new[] { room, hidden, unmarked })
        {
            Assert.Equal(0.25f, dimmed.intensity);
            Assert.Equal(new Color(0f, 0.75f, 1f), dimmed.color);
        }
        foreach (Light kept in new[] { glow, shop })
        {
            Assert.Equal(2f, kept.intensity);
            Assert.Equal(new Color(1f, 0.25f, 0f), kept.color);
        }
        // Fog is inverted the same way: (0.25, 0.5, 1) becomes (0.75, 0.5, 0).
        Assert.Equal(new Color(0.75f, 0.5f, 0f), RenderSettings.fogColor);

        // Reversing restores intensity, colour and fog, and brings the counter back to zero.
        manipulator.DimLights(reversed: true);
        Assert.Equal(2f, room.intensity);
        Assert.Equal(new Color(1f, 0.25f, 0f), room.color);
        Assert.Equal(new Color(0.25f, 0.5f, 1f), RenderSettings.fogColor);
        Assert.Equal(0, manipulator.dimmedCounter);

        // With factor 0.5, no inversion and enemies included, the enemy's glow halves from 2 to 1
        // while colours and fog stay the same.
        manipulator.Configure(0.5f, invertColors: false, ignoreEnemies: false).DimLights();
        Assert.Equal(1f, glow.intensity);
        Assert.Equal(new Color(1f, 0.25f, 0f), glow.color);
        Assert.Equal(new Color(0.25f, 0.5f, 1f), RenderSettings.fogColor);
    }

    [Fact]
    public void MusicSlowerSlowsEveryThemeAndEasesEachPitchTowardItsTarget()
    {
        SceneHelper.LoadScene("Level 6-2");
        AudioSource[] themes = MusicManager.Instance.allThemes;
        // Pitches are set to 1 after the level load so the assertions start from known values.
        foreach (AudioSource theme in themes) theme.pitch = 1f;
        GameObject slowerObject = GeneralFuncs.MakeEmpty(null, "MusicSlower");
        slowerObject.SetActive(false);
        var slower = slowerObject.AddComponent<MusicSlower>();

        slowerObject.SetActive(true);
        Assert.All(themes, theme => Assert.Equal(0.1f, theme.pitch, 5));
        slower.Slow(reversed: true);
        Assert.All(themes, theme => Assert.Equal(1f, theme.pitch, 5));

        // Targets here are double each starting pitch, 0.5 to 1 and 1 to 2, and the asserted
        // values fit both moving 1 per second: theme 0 arrives at 0.5 s and holds, while theme 1
        // is halfway, at 1.5.
        themes[0].pitch = 0.5f;
        slower.GradualPitchChange(2f, 1f);
        Time.StepSeconds(0.5f);
        Assert.Equal(1f, themes[0].pitch, 2);
        Assert.Equal(1.5f, themes[1].pitch, 2);
        Assert.True(slower.isGradualPitch);
        Time.StepSeconds(0.6f);
        Assert.Equal(1f, themes[0].pitch);
        Assert.Equal(2f, themes[1].pitch);
        Assert.False(slower.isGradualPitch);

        // A new change starts from the pitches the themes have when it begins.
        slower.GradualPitchChange(0.5f, 10f);
        Time.StepSeconds(0.2f);
        // Halving from 1 and 2 gives targets of 0.5 and 1, and both are reached within 0.2 s.
        Assert.Equal((0.5f, 1f), (themes[0].pitch, themes[1].pitch));
    }
}
