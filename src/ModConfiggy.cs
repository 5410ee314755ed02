using Configgy;

namespace BillionNemesis;

/// <summary>
/// The mod's settings menu: the enable toggle and the alt-mode toggle.
/// </summary>
public static class ModConfiggy
{
    public static ConfigBuilder Config;

    /// <summary>
    /// Null until Setup runs; Util.IsEnabled reads it as enabled until then.
    /// </summary>
    public static ConfigToggle IsEnabled;
    public static ConfigToggle IsAltEnabled;

    public static void Setup()
    {
        IsEnabled = new ConfigToggle(true);
        IsEnabled.SetDisplayName("Enabled");
        // The menu title and the rank colours depend on the toggle, so both are redone on a change.
        IsEnabled.OnValueChanged += _ =>
        {
            Plugin.MainMenuChangeTitle();
            RankStuff.UpdateRanksAndColors();
        };

        IsAltEnabled = new ConfigToggle(false);
        IsAltEnabled.SetDisplayName("Alt mode (P-2 plays as P-E)");
        IsAltEnabled.OnValueChanged += value => Util.IsAltEnabled = value;
        Util.IsAltEnabled = IsAltEnabled.Value;

        Config = new ConfigBuilder("examplemodder.billionnemesis", "Billion Nemesis");
        Config.RegisterElement("", IsEnabled);
        Config.RegisterElement("", IsAltEnabled);
        Config.Build();
    }
}
