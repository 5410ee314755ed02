/*
 * Shared helpers: flags that combine config with plugin state, level-number conversions, array
 * insert and remove helpers that replace the caller's array through ref, and transform lookups. It
 * also has loaders that turn embedded resources into textures, asset bundles and audio clips.
 * IsChangedOrAltChanged is the common test for whether a level is modded. It counts alt-only
 * levels only while alt mode is on or an alt patch has been applied. WAV loading reads the header
 * fields, finds the data chunk and converts PCM samples to floats for AudioClip.Create.
 */
using BillionNemesis.Func;
using Configgy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using TMPro;
using UnityEngine;

namespace BillionNemesis;

public static class Util
{
    /// <summary>
    /// Counts as enabled when the config entry is null.
    /// </summary>
    public static bool IsEnabled => ModConfiggy.IsEnabled?.Value ?? true;
    /// <summary>
    /// A plain mutable flag, not read from config. Patch selection and rank coloring both read it.
    /// </summary>
    public static bool IsAltEnabled = false;
    public static bool IsPatched => Plugin.IsPatched;
    public static bool IsAltPatched => Plugin.IsAltPatched;
    /// <summary>
    /// True on the main menu, or while a pending scene change leads to a changed level.
    /// </summary>
    public static bool IsPendingOrMenu =>
        SceneHelper.CurrentScene is "Main Menu" ||
        (SceneHelper.PendingScene != null && IsChangedOrAltChanged(GetLevelNumberFromScene(SceneHelper.PendingScene)));
    public static bool IsNormalLevel => !IsPatched && SceneHelper.CurrentLevelNumber > 0;
    public static bool IsPatchedLevel => IsPatched && SceneHelper.CurrentLevelNumber > 0;
    public static bool IsAltPatchedLevel => IsAltPatched && SceneHelper.CurrentLevelNumber > 0;

    public static int GetRealLevelNum(int levelNumber, int levelNumberInLayer)
    {
        // E levels (100) and P levels (666) each share one base number, so the position in the
        // layer is added. For example, 666 with levelNumberInLayer 2 gives 667. All other numbers
        // pass through unchanged.
        if (levelNumber == 666 || levelNumber == 100) return levelNumber + levelNumberInLayer - 1;
        return levelNumber;
    }

    public static bool IsChangedOrAltChanged(int levelNum) =>
        ChangedInfo.ChangedLevels.Contains(levelNum) ||
        (ChangedInfo.AltChangedLevels.Contains(levelNum) && (IsAltEnabled || IsAltPatched));

    /// <summary>
    /// Unlisted scene names give 0.
    /// </summary>
    public static int GetLevelNumberFromScene(string sceneName) => sceneName switch
    {
        "Level 0-1" => 1,
        "Level 0-2" => 2,
        "Level 0-3" => 3,
        "Level 0-4" => 4,
        "Level 0-5" => 5,
        "Level 1-1" => 6,
        "Level 1-2" => 7,
        "Level 1-3" => 8,
        "Level 1-4" => 9,
        "Level 2-1" => 10,
        "Level 2-2" => 11,
        "Level 2-3" => 12,
        "Level 2-4" => 13,
        "Level 3-1" => 14,
        "Level 3-2" => 15,
        "Level 4-1" => 16,
        "Level 4-2" => 17,
        "Level 4-3" => 18,
        "Level 4-4" => 19,
        "Level 5-1" => 20,
        "Level 5-2" => 21,
        "Level 5-3" => 22,
        "Level 5-4" => 23,
        "Level 6-1" => 24,
        "Level 6-2" => 25,
        "Level 7-1" => 26,
        "Level 7-2" => 27,
        "Level 7-3" => 28,
        "Level 7-4" => 29,
        "Level 8-1" => 30,
        "Level 8-2" => 31,
        "Level 8-3" => 32,
        "Level 8-4" => 33,
        "Level 9-1" => 34,
        "Level 9-2" => 35,
        "Level 0-E" => 100,
        "Level 1-E" => 101,
        "Level 2-E" => 102,
        "Level 3-E" => 103,
        "Level 4-E" => 104,
        "Level 5-E" => 105,
        "Level 6-E" => 106,
        "Level 7-E" => 107,
        "Level 8-E" => 108,
        "Level 9-E" => 109,
        // and all the P levels are 666-668

        "Level P-1" => 666,
        "Level P-2" => 667,
        "Level P-3" => 668,
        _ => 0
    };

    /// <summary>
    /// Inserts at index, or appends when index is -1. It replaces the caller's array and also
    /// returns it: [a, c] with b at 1 gives [a, b, c]. An index outside 0..Length throws from
    /// List.Insert.
    /// </summary>
    public static T[] ArrayAdd<T>(ref T[] array, T element, int index = -1)
    {
        if (index == -1) index = array.Length;

        var temp = array.ToList();
        temp.Insert(index, element);
        array = temp.ToArray();
        return array;
    }

    /// <summary>
    /// Inserts the elements in order starting at index: [a, d] with [b, c] at 1 gives [a, b, c, d].
    /// </summary>
    public static T[] ArrayAdd<T>(ref T[] array, T[] elements, int index = -1)
    {
        if (index == -1) index = array.Length;

        int x = index;
        var temp = array.ToList();
        for (int i = 0; i < elements.Length; i++)
            temp.Insert(x++, elements[i]);
        array = temp.ToArray();
        return array;
    }

    /// <summary>
    /// Removes only the first match. With no match the caller gets a new array with the same
    /// contents.
    /// </summary>
    public static T[] ArrayRemove<T>(ref T[] array, T element)
    {
        var temp = array.ToList();
        temp.Remove(element);
        array = temp.ToArray();
        return array;
    }

    /// <summary>
    /// Each listed element removes one occurrence, so listing a value twice removes two copies.
    /// </summary>
    public static T[] ArrayRemove<T>(ref T[] array, T[] elements)
    {
        var temp = array.ToList();
        foreach (var element in elements)
            temp.Remove(element);
        array = temp.ToArray();
        return array;
    }

    /// <summary>
    /// A snapshot of the direct children in sibling order. Later reparenting does not change the
    /// returned array.
    /// </summary>
    public static Transform[] GetChildren(this Transform transform)
    {
        int childCount = transform.childCount;
        var children = new Transform[childCount];
        for (int i = 0; i < childCount; i++)
        {
            children[i] = transform.GetChild(i);
        }
        return children;
    }

    /// <summary>
    /// The nearest parent whose name contains namePart, or null; the transform itself is not checked.
    /// </summary>
    public static Transform FindParentWithNameContaining(string namePart, Transform transform)
    {
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            if (parent.name.Contains(namePart)) return parent;
        return null;
    }

    /// <summary>
    /// Returns null when the resource is missing or the bytes do not decode as an image. LoadImage
    /// replaces the 2x2 placeholder size, and point filtering keeps pixels sharp when scaled.
    /// </summary>
    public static Texture2D LoadEmbeddedTexture(string resourceName, string textureName)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();

        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
        {
            if (stream == null)
            {
                Plugin.Logger.LogError($"Embedded resource '{resourceName}' not found");
                return null;
            }

            byte[] textureBytes = new byte[stream.Length];
            stream.Read(textureBytes, 0, textureBytes.Length);

            var texture = new Texture2D(2, 2);
            if (texture.LoadImage(textureBytes))
            {
                texture.name = textureName;
                texture.filterMode = FilterMode.Point;
                return texture;
            }

            Plugin.Logger.LogError($"Failed to load embedded texture");
            return null;
        }
    }

    /// <summary>
    /// Looks fileName up under the BillionNemesis.Assets.Other resource path. A missing resource or
    /// any thrown exception is logged and yields null.
    /// </summary>
    public static AssetBundle GetBundle(string fileName)
    {
        string path = $"BillionNemesis.Assets.Other.{fileName}";
        try
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The stream stays open: the bundle reads its assets from it until it is unloaded.
            Stream stream = assembly.GetManifestResourceStream(path);
            if (stream == null)
            {
                Plugin.Logger.LogError($"Couldn't find asset bundle \"{fileName}\"");
                return null;
            }
            AssetBundle bundle = AssetBundle.LoadFromStream(stream);
            return bundle;
        }
        catch (Exception e)
        {
            Plugin.Logger.LogError($"Error with bundle '{fileName}' ({path})\n{e.ToString()}");
            return null;
        }
    }

    public static AudioClip MakeClip(string resourceName)
    {
        byte[] wav = LoadEmbeddedWav(resourceName);
        return WavToAudioClip(wav, resourceName);
    }

    /// <summary>
    /// Returns null when the resource is missing, which WavToAudioClip then turns into a null clip.
    /// </summary>
    public static byte[] LoadEmbeddedWav(string resourceName)
    {
        Assembly assembly = Assembly.GetExecutingAssembly();

        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
        {
            if (stream == null) return null;
            byte[] wavBytes = new byte[stream.Length];
            stream.Read(wavBytes, 0, wavBytes.Length);
            return wavBytes;
        }
    }

    /// <summary>
    /// Reads channels, sample rate and bits per sample from fixed offsets in a 44-byte canonical
    /// header, then locates the data chunk by its tag. Returns null for input shorter than 44 bytes
    /// or without a usable data chunk.
    /// </summary>
    public static AudioClip WavToAudioClip(byte[] wavBytes, string name = "wav")
    {
        if (wavBytes == null || wavBytes.Length < 44) return null;

        short channels = BitConverter.ToInt16(wavBytes, 22);
        int sampleRate = BitConverter.ToInt32(wavBytes, 24);
        short bitsPerSample = BitConverter.ToInt16(wavBytes, 34);

        // scan for the data chunk

        int dataStart = 44;
        int dataSize = 0;
        // Looks for the "data" tag at offset 12 and every 8 bytes after it. dataStart skips the
        // chunk's 4-byte tag and 4-byte size.
        for (int i = 12; i < wavBytes.Length - 7; i += 8)
        {
            if (wavBytes[i] == 'd' && wavBytes[i + 1] == 'a' && wavBytes[i + 2] == 't' && wavBytes[i + 3] == 'a')
            {
                dataStart = i + 8;
                dataSize = BitConverter.ToInt32(wavBytes, i + 4);
                break;
            }
        }
        // A zero size, or a chunk that runs past the end of the bytes, is rejected.
        if (dataSize == 0 || dataStart + dataSize > wavBytes.Length)
        {
            Plugin.Logger.LogWarning("Invalid WAV, no data chunk found");
            return null;
        }

        int bytesPerSample = bitsPerSample / 8;
        // Counts frames per channel: 1000 data bytes of 16-bit stereo give 1000 / 2 / 2 = 250
        // frames, which is 500 interleaved samples.
        int sampleCount = dataSize / bytesPerSample / channels;
        float[] samples = new float[sampleCount * channels];

        // Each sample's top 16 bits are decoded as PCM and scaled to -1..1, so 16- and 24-bit
        // samples both work; for example 16384 becomes 0.5.
        for (int i = 0; i < samples.Length; i++)
        {
            short sample = BitConverter.ToInt16(wavBytes, dataStart + i * bytesPerSample + bytesPerSample - 2);
            samples[i] = sample / 32768f;
        }

        // Creates a non-streamed clip whose length is counted in frames. SetData then fills it
        // with the interleaved samples.
        var clip = AudioClip.Create(name, sampleCount, channels, sampleRate, false);
        clip.SetData(samples, 0);
        return clip;
    }
}
