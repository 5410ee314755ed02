// The host's part, played by a short program: the loader makes the plug-in, the game loads its
// main menu, the enable toggle is turned off and on again in the settings menu, and the game loads
// a changed level and runs some frames.
using System;
using BillionNemesis;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// The menu's title text, as the game's main menu holds it.
SceneManager.sceneContents["Main Menu"] = _ =>
{
    var chapterSelect = new GameObject("Chapter Select");
    chapterSelect.transform.SetParent(new GameObject("Canvas").transform);
    var title = new GameObject("Title (2)");
    title.transform.SetParent(chapterSelect.transform);
    title.AddComponent<TextMeshProUGUI>().text = "SELECT CHAPTER";
};

// The loader: a kept game object with the plug-in added, which runs its Awake.
var loader = new GameObject("BepInEx_Manager");
UnityEngine.Object.DontDestroyOnLoad(loader);
loader.AddComponent<Plugin>();

SceneHelper.LoadScene("Main Menu");
var titleText = GameObject.Find("Canvas/Chapter Select/Title (2)").GetComponent<TextMeshProUGUI>();
Console.WriteLine($"Menu title: {titleText.text.Replace("\n", " / ")}");

ModConfiggy.IsEnabled.SetValue(false);
Console.WriteLine($"Menu title with the mod turned off: {titleText.text.Replace("\n", " / ")}");
ModConfiggy.IsEnabled.SetValue(true);

// A changed level whose patch looks nothing up by path; the room colours come 0.1 s after it.
SceneHelper.LoadScene("Level 6-2");
Time.StepSeconds(0.25f);
Console.WriteLine($"Level 6-2 patched: {Plugin.IsPatched}");
