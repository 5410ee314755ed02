/*
 * Defines the plugin's identity constants and two enums, one naming kinds of blocks and one naming
 * kinds of hazards, in the BillionNemesis namespace.
 */
using BepInEx;
using Configgy;
using HarmonyLib;
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement;
using SpawnerArmExtras;
using System.Resources;
using static UnityEngine.ParticleSystem;
using UnityEngine.Events;

namespace BillionNemesis
{
    public static class MyPluginInfo
    {
        /// <summary>
        /// Because these are const fields, each string is copied into referencing code when that
        /// code is compiled.
        /// </summary>
        public const string PLUGIN_GUID = "BillionNemesis";
        public const string PLUGIN_NAME = "Billion Nemesis";
        public const string PLUGIN_VERSION = "4.3.0";
    }

    public enum BlockType
    {
        Metal, 
        SandboxCube,
        ArenaWall,
        Lava,
        Invisible,
        InvisibleJumpless,
        BlackNonPSX
    }

    public enum HazardType
    {
        /// <summary>
        /// None is the zero value, so an unset HazardType reads as None.
        /// </summary>
        None,
        LaserWall,
        VirtueBeams,
        PhaserBlueBeams,
        FlangerOrangeBeams,
        Lava
    }
}
