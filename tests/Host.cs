using System;
using System.IO;
using BillionNemesis;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The mod and the stand-ins keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BillionNemesis.Tests;

/// <summary>
/// Plays the host: the loader starts the plug-in once per run, as the game's loader does, and each
/// test starts from a fresh scene with the settings at their defaults.
/// </summary>
public abstract class HostTest : IDisposable
{
    private static string startLog;

    /// <summary>What the console showed while the loader started the plug-in.</summary>
    protected static string StartLog => startLog;

    protected HostTest()
    {
        if (startLog == null)
        {
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                var loader = new GameObject("BepInEx_Manager");
                UnityEngine.Object.DontDestroyOnLoad(loader);
                loader.AddComponent<Plugin>();
            }
            finally
            {
                Console.SetOut(console);
                startLog = log.ToString();
            }
        }
        SceneManager.sceneContents.Clear();
        SceneHelper.LoadScene("Empty");
    }

    public void Dispose()
    {
        ModConfiggy.IsEnabled.SetValue(true);
        ModConfiggy.IsAltEnabled.SetValue(false);
    }

    /// <summary>Loads the main menu with the title object the game's menu has.</summary>
    protected static TextMeshProUGUI LoadMenu()
    {
        SceneManager.sceneContents["Main Menu"] = _ => Path("Canvas/Chapter Select/Title (2)").AddComponent<TextMeshProUGUI>().text = "SELECT CHAPTER";
        SceneHelper.LoadScene("Main Menu");
        return GameObject.Find("Canvas/Chapter Select/Title (2)").GetComponent<TextMeshProUGUI>();
    }

    /// <summary>Makes the objects of a path that are missing and gives the last one.</summary>
    protected static GameObject Path(string path)
    {
        Transform current = null;
        foreach (var part in path.Split('/'))
        {
            Transform next = current == null ? GameObject.Find(part)?.transform : current.Find(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                next.SetParent(current, false);
            }
            current = next;
        }
        return current.gameObject;
    }
}
