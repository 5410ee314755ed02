/*
 * Applies a per-level patch after a level loads. It maps the current scene to a class name, finds
 * a class of that name in the LevelPatches namespace by reflection, and calls that class's public
 * static Patch method. It then rebuilds the NemesisNavMesh if one exists and runs the class's
 * optional Music method. Any killRanks, styleRanks and timeRanks arrays the class declares are
 * copied into StatsManager. A coroutine retextures final doors, first rooms and final rooms a
 * tenth of a second later. levelNumberText is set by TryRunLevelPatch and read by
 * RecolorRoomMaterials, so TryRunLevelPatch is the entry point to call.
 */
using BillionNemesis.Func;
using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static BillionNemesis.LevelAssets;
using static BillionNemesis.Util;

namespace BillionNemesis;

public static class LevelPatching
{
    /// <summary>
    /// Joined with the normalized class name to form the full type name that is passed to
    /// Type.GetType.
    /// </summary>
    public const string LevelPatchNamespace = "BillionNemesis.LevelPatches";

    /// <summary>
    /// Values compared against levelNumberText. For these levels, "Batch Material Environment"
    /// materials never get the generic batch texture, even when one is registered.
    /// </summary>
    public static string[] batchExcludedLevels = {
        "1-3",
        "3-2"
    };

    /// <summary>
    /// Skips patching when there is no StatsManager, when its levelNumber is 0, or when no scene is
    /// current. Otherwise it stores the mission number text before RunLevelPatch, so the delayed
    /// recolor uses the right key.
    /// </summary>
    public static void TryRunLevelPatch()
    {
        var levelNumber = MonoSingleton<StatsManager>.Instance?.levelNumber;
        // "is null or 0" covers both a missing StatsManager, where the null-conditional yields
        // null, and level number 0.
        if (levelNumber is null or 0 || SceneHelper.CurrentScene is null) return;

        levelNumberText = GetMissionName.GetMissionNumberOnly(SceneHelper.CurrentLevelNumber);
        RunLevelPatch();
    }

    /// <summary>
    /// Empty until TryRunLevelPatch sets it. RecolorRoomMaterials uses it in the "batch ..."
    /// texture key and checks it against batchExcludedLevels.
    /// </summary>
    public static string levelNumberText = "";
    public static void RunLevelPatch()
    {
        // Three scenes map to fixed class names. Every other scene name is used as it stands, for
        // example "Level 1-1".
        var className = SceneHelper.CurrentScene switch
        {
            "005a4f2ce549277458596ee0f0d6e88c" => "Level P-1",
            "1f290c2101e628540bf9c6d1d2140750" => "Level P-2",
            "HELLO" => "Level P-3",
            _ => SceneHelper.CurrentScene,
        };

        // Removes spaces, turns dashes into underscores and prefixes "Patch", so "Level 1-1"
        // becomes "PatchLevel1_1".
        string classNameNormalized = $"Patch{className.Replace("-", "_").Replace(" ", "")}";

        // Unchanged levels are left alone before any reflection runs. Alt-only levels also count
        // as unchanged while alt mode is off and nothing is alt-patched.
        if (!IsChangedOrAltChanged(SceneHelper.CurrentLevelNumber)) return;

        // Names without an alternate come back unchanged, so in alt mode those levels still get
        // their normal patch.
        if (IsAltEnabled) classNameNormalized = GetAltClassName(classNameNormalized);

        var typeName = $"{LevelPatchNamespace}.{classNameNormalized}";
        // Type.GetType with a name that is not assembly-qualified searches only the calling
        // assembly and the core library, so patch classes must be compiled into this assembly.
        var type = System.Type.GetType(typeName);

        if (type == null)
        {
            Plugin.Logger.LogInfo($"Level patch class not found: {typeName}");
            return;
        }

        Plugin.Logger.LogInfo($"Level found, trying to patch: {typeName}");

        // Only a public static Patch method is accepted. It is invoked with no instance and no
        // arguments.
        var method = type.GetMethod("Patch", BindingFlags.Public | BindingFlags.Static);
        if (method == null)
        {
            Plugin.Logger.LogWarning($"OOPS: .Patch() method not found for class {typeName}");
            return;
        }

        Plugin.Logger.LogInfo("Patching...");
        method.Invoke(null, null);
        Plugin.Logger.LogInfo("Patched");

        // Runs after Patch, so any geometry the patch changed is included. Skipped when
        // NemesisNavMesh is null.
        ObjectFuncs.NemesisNavMesh?.BuildNavMesh();

        UpdateMusic(type);

        // do this here so the custom colors are actually applied properly :)
        GetAndUpdateRankRequirements(type);
        // The coroutine runs on the NewMovement instance, which must exist at this point.
        MonoSingleton<NewMovement>.Instance.StartCoroutine(RecolorRoomsDelayed());

        // Reached only when a patch class and its Patch method were found. Any earlier return
        // leaves IsPatched as it was.
        Plugin.IsPatched = true;
        if (IsAltEnabled) Plugin.IsAltPatched = true;
    }

    /// <summary>
    /// Any name not listed is returned as is: "PatchLevel1_1" becomes "PatchLevel1_1_ALT", while
    /// "PatchLevel1_2" stays the same.
    /// </summary>
    public static string GetAltClassName(string className) => className switch
    {
        "PatchLevelP_2" => "PatchLevelP_E",
        "PatchLevel0_1" => "PatchLevel0_1_ALT",
        "PatchLevel0_3" => "PatchLevel0_3_ALT",
        "PatchLevel1_1" => "PatchLevel1_1_ALT",
        "PatchLevel2_1" => "PatchLevel2_1_ALT",
        "PatchLevel4_1" => "PatchLevel4_1_ALT",
        _ => className,
    };

    /// <summary>
    /// A patch class without a public static Music method is skipped. Otherwise MusicName is read
    /// only for the log line, and then Music is invoked.
    /// </summary>
    public static void UpdateMusic(System.Type type)
    {
        var method = type.GetMethod("Music", BindingFlags.Public | BindingFlags.Static);

        if (method == null) return;

        var field = type.GetField("MusicName", BindingFlags.Public | BindingFlags.Static);
        var musName = (string)field.GetValue(null);
        Plugin.Logger.LogInfo($"Getting music: {musName ?? "???"}");

        method.Invoke(null, null);

        Plugin.Logger.LogInfo("Got music");
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a paused or slowed game delays the recolor further.
    /// </summary>
    public static IEnumerator RecolorRoomsDelayed()
    {
        yield return new WaitForSeconds(.1f);
        RecolorRooms();
    }
    /// <summary>
    /// Retextures the on and off material arrays of every FinalDoor, and every MeshRenderer under
    /// FirstRoomPrefab and FinalRoom objects, inactive ones included. If a renderer also has a
    /// PhysicsSceneStateEnforcer, the Renderer on that component's matchingObject is retextured the
    /// same way.
    /// </summary>
    public static void RecolorRooms()
    {
        Plugin.Logger.LogInfo("Recoloring first and final rooms...");

        var doors = UnityEngine.Object.FindObjectsByType<FinalDoor>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        foreach (var door in doors)
        {
            door.onMaterials = RecolorRoomMaterials(door.onMaterials);
            door.offMaterials = RecolorRoomMaterials(door.offMaterials);
        }

        var firstRooms = UnityEngine.Object.FindObjectsByType<FirstRoomPrefab>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        var finalRooms = UnityEngine.Object.FindObjectsByType<FinalRoom>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        // Concat<Component> upcasts both arrays so that first and final rooms go through one loop.
        var rooms = firstRooms.Concat<Component>(finalRooms).ToArray();
        foreach (var room in rooms)
        {
            var renderers = room.GetComponentsInChildren<MeshRenderer>(true);
            foreach (var render in renderers)
            {
                // Renderer.materials returns a copy of the array, so the edited array must be
                // assigned back for the change to apply.
                render.materials = RecolorRoomMaterials(render.materials);
                if (render.TryGetComponent<PhysicsSceneStateEnforcer>(out var phys))
                {
                    var ren = phys.matchingObject?.GetComponent<Renderer>();
                    // A missing matchingObject or Renderer skips only this partner renderer. The
                    // loop moves on to the next renderer.
                    if (ren == null) continue;
                    ren.materials = RecolorRoomMaterials(ren.materials);
                }
            }
        }

        Plugin.Logger.LogInfo("Recolored first and final rooms");
    }

    /// <summary>
    /// Edits the array in place and also returns it. A slot whose main texture has a texture
    /// registered under its name gets that texture. Otherwise a "Batch Material Environment" slot
    /// in a non-excluded level gets the texture registered as "batch " plus levelNumberText, e.g.
    /// "batch 1-1". A replaced slot holds a new copy of the material, so the original material is
    /// not modified.
    /// </summary>
    public static Material[] RecolorRoomMaterials(Material[] materials)
    {
        for (var i = 0; i < materials.Length; i++)
        {
            var material = materials[i];
            // Slots without a main texture are never replaced.
            if (material.mainTexture == null) continue;
            var textureName = material.mainTexture.name;
            var recolorTexture = Textures.TryGetValue(textureName, out var newTexture);
            var recolorGeneric = Textures.TryGetValue($"batch {levelNumberText}", out var newGeneric);
            if (recolorTexture && newTexture != null)
            {
                var mat = UnityEngine.Object.Instantiate(material);
                mat.mainTexture = newTexture;
                materials[i] = mat;
            }
            else if (material.name.Contains("Batch Material Environment") && !batchExcludedLevels.Contains(levelNumberText))
                if (recolorGeneric && newGeneric != null)
                {
                    var mat = UnityEngine.Object.Instantiate(material);
                    mat.mainTexture = newGeneric;
                    materials[i] = mat;
                }
        }
        return materials;
    }

    /// <summary>
    /// Reads optional public static rank arrays from the patch class. A missing field throws inside
    /// the try and becomes null, and so does a value that is not an int[].
    /// </summary>
    public static void GetAndUpdateRankRequirements(Type type)
    {
        Plugin.Logger.LogInfo("Updating rank requirements...");

        var killRanksField = type.GetField("killRanks", BindingFlags.Public | BindingFlags.Static);
        var styleRanksField = type.GetField("styleRanks", BindingFlags.Public | BindingFlags.Static);
        var timeRanksField = type.GetField("timeRanks", BindingFlags.Public | BindingFlags.Static);

        int[] killRanks;
        try { killRanks = (int[])killRanksField.GetValue(null); }
        catch { killRanks = null; }
        int[] styleRanks;
        try { styleRanks = (int[])styleRanksField.GetValue(null); }
        catch { styleRanks = null; }
        int[] timeRanks;
        try { timeRanks = (int[])timeRanksField.GetValue(null); }
        catch { timeRanks = null; }

        UpdateRankRequirements(killRanks, styleRanks, timeRanks);
    }

    /// <summary>
    /// A null argument leaves that StatsManager requirement as it was. The log then marks that
    /// array UNCHANGED and prints its current values.
    /// </summary>
    public static void UpdateRankRequirements(int[] killRanksNew = null, int[] styleRanksNew = null, int[] timeRanksNew = null)
    {
        var stats = MonoSingleton<StatsManager>.Instance;

        if (killRanksNew != null) stats.killRanks = killRanksNew;
        if (styleRanksNew != null) stats.styleRanks = styleRanksNew;
        if (timeRanksNew != null) stats.timeRanks = timeRanksNew;

        Plugin.Logger.LogInfo("Updated rank requirements");
        Plugin.Logger.LogInfo($"- killRanks{(killRanksNew == null ? " (UNCHANGED)" : "")}: {StylizeRanks(stats.killRanks)}");
        Plugin.Logger.LogInfo($"- styleRanks{(styleRanksNew == null ? " (UNCHANGED)" : "")}: {StylizeRanks(stats.styleRanks)}");
        Plugin.Logger.LogInfo($"- timeRanks{(timeRanksNew == null ? " (UNCHANGED)" : "")}: {StylizeRanks(stats.timeRanks, isTime: true)}");
    }

    /// <summary>
    /// Produces text such as "(C) 10, (B) 20, (A) 30, (S) 40". With isTime, each value is shown as
    /// a clock time, so 90 prints as "(C) 1:30".
    /// </summary>
    public static string StylizeRanks(IEnumerable<int> ranks, bool isTime = false) =>
        ranks.Select((rank, index) =>
        {
            var resultingRank = isTime ? ConvertTime(rank) : rank.ToString();
            return $"({GetRankLetter(index)}) {resultingRank}";
        })
        .Join(x => x, ", ");

    /// <summary>
    /// Indexes past 3 get an empty letter and print as "() value".
    /// </summary>
    public static string GetRankLetter(int index) => index switch
    {
        0 => "C",
        1 => "B",
        2 => "A",
        3 => "S",
        _ => ""
    };

    /// <summary>
    /// Shows hours only from one hour up: 90 gives "1:30" and 3725 gives "1:2:05".
    /// </summary>
    public static string ConvertTime(int seconds)
    {
        TimeSpan t = TimeSpan.FromSeconds(seconds);
        if (t.TotalHours >= 1) return t.ToString(@"h\:m\:ss");
        return t.ToString(@"m\:ss");
    }
}
