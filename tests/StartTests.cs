/*
 * Checks that the mod starts cleanly under the test host, and that its settings toggle controls
 * the chapter-select title postfix.
 */
using System.Linq;
using Configgy;
using Xunit;

namespace BillionNemesis.Tests;

public class StartTests : HostTest
{
    [Fact]
    public void LoaderStartsThePluginWhichGathersAssetsAndBuildsTheSettingsMenu()
    {
        Assert.Contains("Plugin BillionNemesis is loadedest!", StartLog);
        for (int step = 1; step <= 15; step++) Assert.Contains($"({step}/15)", StartLog);
        Assert.DoesNotContain("[Error", StartLog);

        ConfigBuilder menu = ConfigBuilder.Menus.Single(m => m.DisplayName == "Billion Nemesis");
        // Cast throws if the menu holds anything but toggles, so this also requires a menu of
        // exactly these two toggles in this order.
        var toggles = menu.Elements.Select(e => e.element).Cast<ConfigToggle>().ToArray();
        Assert.Equal([ModConfiggy.IsEnabled, ModConfiggy.IsAltEnabled], toggles);
        Assert.Equal([true, false], toggles.Select(t => t.DefaultValue));
    }

    [Fact]
    public void MenuTitleGainsThePostfixOnceAndLosesItWhenDisabled()
    {
        string postfix = "\n" + LevelNameUtil.NemesisPostfix;
        // Loading the menu twice shows that the postfix is appended once, not once per load.
        LoadMenu();
        var title = LoadMenu();
        Assert.Equal("SELECT CHAPTER" + postfix, title.text);

        ModConfiggy.IsEnabled.SetValue(false);
        Assert.Equal("SELECT CHAPTER", title.text);
        Assert.Equal(TMPro.VerticalAlignmentOptions.Middle, title.verticalAlignment);
    }
}
