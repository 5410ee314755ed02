/*
 * Entry point of the mod under BepInEx. Awake applies every Harmony patch in the assembly, hooks
 * two scene events, loads level assets and sets up the Configgy menu. On every active scene
 * change, all per-scene static state is cleared before any level patch runs. On each scene load,
 * the main menu title and the custom enemy placeholders are updated.
 */
using BepInEx;
using BepInEx.Logging;
using BillionNemesis.Func;
using Configgy;
using HarmonyLib;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BillionNemesis
{
    [BepInPlugin("examplemodder.billionnemesis", "Billion Nemesis", "4.3.0")]
    [BepInDependency("Hydraxous.ULTRAKILL.Configgy", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("examplemodder.spawnerarmextras", BepInDependency.DependencyFlags.HardDependency)]
    public class Plugin : BaseUnityPlugin
    {
        public const string NemesisColorHex = "ff00af";
        internal static new ManualLogSource Logger;

        /// <summary>
        /// These are per-scene flags; ResetSceneVariables sets them back to false on every active
        /// scene change.
        /// </summary>
        public static bool IsPatched = false;
        public static bool IsAltPatched = false;
        public static bool ForceDefaultLevelPath = false;

        /// <summary>
        /// Replaced with a new empty map on every active scene change, so each scene starts its
        /// lookups afresh.
        /// </summary>
        public static Dictionary<string, Transform> ObjectsLookedUpThisScene = [];
        public static bool DisableEnemyVertexLighting = false;
        public static bool DisableEnemyFriendlyFire = false;
        public static bool UseCustomLayerTextScrolling = false;


        private static readonly Harmony Harmony = new("examplemodder.billionnemesis");


        public void Awake()
        {
            Logger = base.Logger;

            // PatchAll applies every Harmony-attributed class in this assembly, which includes the
            // V2, Drone, Power and Sisyphus patches.
            Harmony.PatchAll();

            Logger.LogInfo("Plugin BillionNemesis is almost loaded!");

            SceneManager.activeSceneChanged += SceneManagerActiveSceneChanged;
            SceneManager.sceneLoaded += SceneManagerSceneLoaded;

            LevelAssets.GetAllAssets();

            ModConfiggy.Setup();


            Logger.LogInfo("Plugin BillionNemesis is loadedest!");
        }

        public static void SceneManagerActiveSceneChanged(Scene oldScene, Scene newScene)
        {
            // The reset runs even when the mod is disabled, so switching it off leaves no flags or
            // shared teleport conditions behind from the previous scene.
            ResetSceneVariables();

            if (!Util.IsEnabled) return;

            LevelPatching.TryRunLevelPatch();
        }

        public static void ResetSceneVariables()
        {
            IsPatched = false;
            IsAltPatched = false;

            ObjectsLookedUpThisScene = [];

            DisableEnemyVertexLighting = false;
            DisableEnemyFriendlyFire = false;
            UseCustomLayerTextScrolling = false;

            TeleportOnCondition.GlobalConditions = [];
            VariableDelay.AllDelays = [];
            ObjectFuncs.NemesisNavMesh = null;
        }

        public static void SceneManagerSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            MainMenuChangeTitle();

            LevelAssets.SetUpCustomEnemyPlaceholders();
        }

        public static void MainMenuChangeTitle()
        {
            if (SceneHelper.CurrentScene != "Main Menu") return;

            // The postfix goes on its own line. The Contains check keeps repeated scene loads from
            // appending it twice.
            string postfix = "\n" + LevelNameUtil.NemesisPostfix;

            Transform mainMenuTitle = GeneralFuncs.FindInactive("Canvas/Chapter Select/Title (2)");
            TextMeshProUGUI titleText = mainMenuTitle?.GetComponent<TextMeshProUGUI>();
            if (titleText == null) return;

            if (Util.IsEnabled)
            {
                if (titleText.text.Contains(postfix)) return;

                titleText.text += postfix;
                titleText.verticalAlignment = VerticalAlignmentOptions.Top;
            }
            else
            {
                // Disabling removes every copy of the postfix and restores middle alignment, which
                // undoes the enabled branch.
                titleText.text = titleText.text.Replace(postfix, "");
                titleText.verticalAlignment = VerticalAlignmentOptions.Middle;
            }
        }
    }
}
