/*
 * Static helpers for scene setup: making parented empty objects, finding objects (inactive ones
 * too) by a slash-separated hierarchy path, building such paths back from an object, and attaching
 * preconfigured components such as music changers, audio players and delays. FindInactive matches
 * a root object by the first path segment and then walks down its children with FindChildByPath.
 * Hits are stored in Plugin.ObjectsLookedUpThisScene so later lookups skip the scene search.
 * GetPath produces strings in the same format FindInactive reads, and FindDoor builds on
 * FindInactive.
 */
using System;
using System.Linq;
using UnityEngine;

namespace BillionNemesis.Func;

public static class GeneralFuncs
{
    /// <summary>
    /// Yaw-only rotations about the Y axis in 45-degree steps, built once and reused.
    /// </summary>
    public static readonly Quaternion Quat_0 = Quaternion.Euler(0, 0, 0);
    public static readonly Quaternion Quat_45 = Quaternion.Euler(0, 45, 0);
    public static readonly Quaternion Quat_90 = Quaternion.Euler(0, 90, 0);
    public static readonly Quaternion Quat_135 = Quaternion.Euler(0, 135, 0);
    public static readonly Quaternion Quat_180 = Quaternion.Euler(0, 180, 0);
    public static readonly Quaternion Quat_225 = Quaternion.Euler(0, 225, 0);
    public static readonly Quaternion Quat_270 = Quaternion.Euler(0, 270, 0);
    public static readonly Quaternion Quat_315 = Quaternion.Euler(0, 315, 0);

    /// <summary>
    /// The new object is placed at the parent's world position, so its local position ends up zero;
    /// with a null parent it sits at the scene root at the world origin.
    /// </summary>
    public static GameObject MakeEmpty(Transform parent, string name)
    {
        GameObject empty = new(name);
        empty.transform.SetParent(parent);
        if (parent != null)
            empty.transform.position = parent.position;
        else
            empty.transform.position = Vector3.zero;
        return empty;
    }

    /// <summary>
    /// Supports object finding that is inactive, e.g. GameObject/Door
    /// </summary>
    public static Transform FindInactive(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        // Leading and trailing slashes are stripped, so "/A/B/" and "A/B" share one cache key and
        // split into the same parts.
        path = path.Trim('/');

        if (Plugin.ObjectsLookedUpThisScene.TryGetValue(path, out Transform cachedPath)) return cachedPath;

        string[] pathParts = path.Split('/');

        Transform[] allTransforms = UnityEngine.Object.FindObjectsByType<Transform>(
            FindObjectsInactive.Include,
            FindObjectsSortMode.None
        );
        // Only root transforms with no hide flags can match the first path segment; several roots
        // may share a name, and each is tried until one contains the rest of the path.
        var topLevelObjects = allTransforms
            .Where(t => t.hideFlags == 0 && t.parent == null);

        foreach (var candidate in topLevelObjects)
        {
            // A one-segment path matches a root directly, and this hit is returned without being
            // cached.
            if (candidate.name == path)
                return candidate;

            // Example: for "GameObject/Door" a root named "GameObject" is passed on, and
            // FindChildByPath then looks for its direct child "Door".
            if (candidate.name == pathParts[0])
            {
                Transform child = FindChildByPath(candidate, path);
                if (child != null)
                {
                    Plugin.ObjectsLookedUpThisScene[path] = child;
                    return child;
                }
            }

        }

        return null;
    }

    /// <summary>
    /// A nice little path finder for normal and inactive game objects
    /// </summary>
    public static Transform FindChildByPath(Transform parent, string path)
    {
        string[] parts = path.Split('/');
        Transform current = parent;

        // Starts at index 1 because parts[0] names the parent itself, so a one-segment path
        // returns the parent unchanged. Each step takes the first direct child with the next name;
        // a missing child makes current null, and the search ends with null.
        for (int currentIndex = 1; currentIndex < parts.Length; currentIndex++)
        {
            if (current == null) return null;
            current = Util.GetChildren(current)
                .FirstOrDefault(child => child.name == parts[currentIndex]);
        }

        return current;
    }

    public static string GetPath(GameObject obj)
    {
        string path = obj.name;
        Transform parent = obj.transform.parent;

        // Prepends each ancestor in turn, so a child "B" under root "A" yields "A/B", the format
        // FindInactive accepts.
        while (parent != null)
        {
            path = parent.name + "/" + path;
            parent = parent.parent;
        }

        return path;
    }

    public static bool PlayerHasElectricWeapon()
    {
        int coilLevel = MonoSingleton<PrefsManager>.Instance.GetInt("weapon.nai2");
        int rocketLevel = MonoSingleton<PrefsManager>.Instance.GetInt("weapon.rai0");
        // True when either of the two preference values is nonzero.
        return coilLevel != 0 || rocketLevel != 0;
    }

    public static Door FindDoorByRoom(string doorRootName, Transform room)
    {
        // First throws InvalidOperationException when no door both sits under a root with this
        // name and lists the room's GameObject among its activated rooms.
        Door door = UnityEngine.Object.FindObjectsByType<Door>(FindObjectsInactive.Include, FindObjectsSortMode.None).First
            (d => d.transform.root.name == doorRootName && d.activatedRooms.Contains(room.gameObject));
        return door;
    }

    public static Door FindDoor(string path)
    {
        // The path must resolve through FindInactive to an object that carries a Door.
        return FindInactive(path).GetComponent<Door>();
    }

    public static AudioOnEnable PlayAudioOnEnable(GameObject obj, AudioSource audioSource)
    {
        AudioOnEnable audioOnEnable = obj.AddComponent<AudioOnEnable>();
        audioOnEnable.audioSource = audioSource;
        return audioOnEnable;
    }

    public static MusicChanger AddMusicChanger(
        this GameObject trigger,
        AudioClip battle = null,
        AudioClip clean = null,
        AudioClip boss = null,
        bool match = false,
        bool onEnable = false,
        bool oneTime = false,
        float pitch = 1f,
        bool startBattleVersion = false,
        bool dontStart = false,
        bool forceOn = false
    )
    {
        MusicChanger musicChanger = trigger.AddComponent<MusicChanger>();
        musicChanger.battle = battle;
        musicChanger.clean = clean;
        musicChanger.boss = boss;
        musicChanger.match = match;
        musicChanger.onEnable = onEnable;
        musicChanger.oneTime = oneTime;
        musicChanger.pitch = pitch;
        musicChanger.dontStart = dontStart;
        musicChanger.forceOn = forceOn;
        musicChanger.startBattleVersion = startBattleVersion;
        return musicChanger;
    }

    public static VariableDelay AddVariableDelay(Component targetComponent, string delayName, float delayValue = 1)
    {
        VariableDelay variableDelay = targetComponent.gameObject.AddComponent<VariableDelay>();
        variableDelay.targetComponent = targetComponent;
        variableDelay.delayName = delayName;
        // AllDelays is shared by every VariableDelay, and a name's value is stored only the first
        // time. A call with "x" and 2 followed by one with "x" and 5 leaves 2 in place for both
        // components.
        if (!VariableDelay.AllDelays.ContainsKey(delayName)) VariableDelay.AllDelays.Add(delayName, delayValue);
        return variableDelay;
    }

    public static void DoFlash(Vector3 position, float scale = 25, float volume = 1)
    {
        Transform flash = GameObject.Instantiate(MonoSingleton<DefaultReferenceManager>.Instance.unparryableFlash, position, Quaternion.identity).transform;
        // Multiplies the prefab's existing scale rather than replacing it, then turns the flash to
        // face the player.
        flash.localScale *= scale;
        flash.LookAt(MonoSingleton<NewMovement>.Instance.transform);
        flash.GetComponent<AudioSource>().volume = volume;
    }

    public static void DisableChandeliers()
    {
        HarpoonDestroyer[] chandeliers = UnityEngine.Object.FindObjectsByType<HarpoonDestroyer>(FindObjectsInactive.Include, FindObjectsSortMode.None);
        // Transform.Find looks only at direct children, and the null-conditional skips chandeliers
        // that have no "Droppable" child.
        foreach (HarpoonDestroyer chandelier in chandeliers) chandelier.transform.Find("Droppable")?.gameObject.SetActive(false);
    }
}
