// Stand-in for the host game's assembly: items, altars, breakables, hazards, terminals, music and
// the other level pieces the plug-in configures. The methods the plug-in patches do the plain
// part of the game's work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the level pieces mostly as plain fields, with a few methods that act on them. When
/// CheckItem runs, an altar zone looks at the item among its children. The accepted type opens its
/// doors, closes the reverse ones, swaps its object sets and raises its arena counters. A wrong
/// item turns on the failure objects. An empty zone undoes a placed item. With prelim set, the
/// counters stay as they are. Music changers pass their clips and pitch to the music manager
/// singleton. Its Awake builds the three theme audio sources that ChangeMusic fills, so Awake has
/// to run first.
/// </summary>
public enum ItemType { None, Torch, SkullBlue, SkullRed, HealthHalf, HealthThreeQuarter }

public class ItemIdentifier : MonoBehaviour
{
    public ItemType itemType;
    public ItemPlaceZone ipz;
}

public class InstantiateObject : MonoBehaviour
{
    public GameObject toInstantiate;
    public int instantiated;

    public void Instantiate()
    {
        instantiated++;
        if (toInstantiate != null) Instantiate(toInstantiate, transform.position, transform.rotation);
    }
}

/// <summary>An altar's zone: the right item placed in it opens its doors and turns on its objects.</summary>
public class ItemPlaceZone : MonoBehaviour
{
    public ItemType acceptedItemType;
    public bool acceptedItemPlaced;
    public bool hideEffects;
    public Door[] doors = Array.Empty<Door>();
    public Door[] reverseDoors = Array.Empty<Door>();
    public List<Bounds> doorsBounds = new();
    public List<Bounds> reverseDoorsBounds = new();
    public GameObject[] activateOnSuccess = Array.Empty<GameObject>();
    public GameObject[] deactivateOnSuccess = Array.Empty<GameObject>();
    public GameObject[] activateOnFailure = Array.Empty<GameObject>();
    public ArenaStatus[] arenaStatuses = Array.Empty<ArenaStatus>();
    public ArenaStatus[] reverseArenaStatuses = Array.Empty<ArenaStatus>();
    public InstantiateObject[] altarElements = Array.Empty<InstantiateObject>();
    public Collider col;
    public ParticleSystem elementChangeEffect;
    public GameObject soundOnActivated;
    public GameObject soundOnDeactivated;

    public void Awake() => col = GetComponent<Collider>();

    public void GetDoorBounds(Door[] doorList, List<Bounds> bounds)
    {
        foreach (var door in doorList)
            if (door != null) bounds.Add(new Bounds(door.transform.position, door.transform.lossyScale));
    }

    /// <summary>Looks at what is in the zone: the accepted item opens the doors, taking it out closes them.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckItem(bool prelim = false)
    {
        ItemIdentifier item = GetComponentInChildren<ItemIdentifier>();
        if (item != null && item.itemType == acceptedItemType)
        {
            acceptedItemPlaced = true;
            item.ipz = this;
            foreach (var go in activateOnSuccess) go.SetActive(true);
            foreach (var go in deactivateOnSuccess) go.SetActive(false);
            foreach (var door in doors) door.Open();
            foreach (var door in reverseDoors) door.Close();
            if (!prelim) foreach (var status in arenaStatuses) status.currentStatus++;
        }
        else if (item != null)
        {
            foreach (var go in activateOnFailure) go.SetActive(true);
        }
        else if (acceptedItemPlaced)
        {
            acceptedItemPlaced = false;
            foreach (var go in activateOnSuccess) go.SetActive(false);
            foreach (var go in deactivateOnSuccess) go.SetActive(true);
            foreach (var door in doors) door.Close();
            foreach (var door in reverseDoors) door.Open();
            if (!prelim) foreach (var status in arenaStatuses) status.currentStatus--;
        }
    }
}

public class Breakable : MonoBehaviour
{
    public GameObject breakParticle;
    public bool weak;
    public bool breakOnTouch;
    public bool precisionOnly;
    public bool ignoreExplosions;
    public bool forceGroundSlammable;
    public bool forceKnuckleblasterable;
    public bool forceSawbladeable;
    public GameObject[] activateOnBreak = Array.Empty<GameObject>();
    public GameObject[] destroyOnBreak = Array.Empty<GameObject>();
    public UltrakillEvent destroyEvent = new();
    public bool broken;

    /// <summary>Breaks unless it is already broken: its objects turn on or go, and it goes.</summary>
    public void Break()
    {
        if (broken) return;
        ForceBreak();
    }

    public void ForceBreak()
    {
        broken = true;
        if (breakParticle != null) Instantiate(breakParticle, transform.position, transform.rotation);
        foreach (var go in activateOnBreak) go?.SetActive(true);
        foreach (var go in destroyOnBreak) Destroy(go);
        destroyEvent?.Invoke();
        Destroy(gameObject);
    }
}

public enum AffectedSubjects { All, PlayerOnly }

public class HurtZone : MonoBehaviour
{
    public AffectedSubjects affected = AffectedSubjects.All;
    public float setDamage = 10f;
    public float enemyDamageOverride = -1f;
    public float bounceForce;
    public float hurtCooldown = 1f;
    public bool ignoreInvincibility;
    public bool started;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() => started = true;
}

/// <summary>A grappling hook point.</summary>
public class HookPoint : MonoBehaviour
{
    public bool active = true;
    public float reactivationTime = 3f;
    public float slingShotForce;
    public UltrakillEvent onHook = new();
    public bool started;

    public void Start() => started = true;
    public void Deactivate() => active = false;
}

public class Readable : MonoBehaviour
{
    public string content = "";
    public bool instantScan;
}

public class ShopZone : MonoBehaviour
{
    public bool muteMusic = true;
}

public class ScrollingText : MonoBehaviour { }

public class MusicChanger : MonoBehaviour
{
    public AudioClip battle;
    public AudioClip clean;
    public AudioClip boss;
    public bool match;
    public bool onEnable;
    public bool oneTime;
    public float pitch = 1f;
    public bool startBattleVersion;
    public bool dontStart;
    public bool forceOn;
    public bool activated;

    public void OnEnable()
    {
        if (onEnable) Change();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!onEnable && other.CompareTag("Player")) Change();
    }

    public void Change()
    {
        if (oneTime && activated) return;
        activated = true;
        MonoSingleton<MusicManager>.Instance?.ChangeMusic(battle, clean, boss, pitch);
    }
}

public class MusicManager : MonoSingleton<MusicManager>
{
    public AudioSource battleTheme;
    public AudioSource cleanTheme;
    public AudioSource bossTheme;
    public AudioSource[] allThemes = Array.Empty<AudioSource>();
    public float fadeSpeed = 1f;
    public float fadeOutSpeed = 1f;
    public float volume = 1f;
    public bool arenaMode;
    public bool useBossTheme;
    public bool dontMatch;
    public bool off;
    public bool forcedOff;

    public void Awake()
    {
        battleTheme = Theme("BattleTheme");
        cleanTheme = Theme("CleanTheme");
        bossTheme = Theme("BossTheme");
        allThemes = new[] { battleTheme, cleanTheme, bossTheme };
    }

    private AudioSource Theme(string themeName)
    {
        var go = new GameObject(themeName);
        go.transform.SetParent(transform, false);
        return go.AddComponent<AudioSource>();
    }

    public void ArenaMusicStart(bool fromArena = false) => arenaMode = true;
    public void ArenaMusicEnd() => arenaMode = false;
    public void PlayCleanMusic() => arenaMode = false;

    public void ChangeMusic(AudioClip battle, AudioClip clean, AudioClip boss, float pitch)
    {
        if (battle != null) battleTheme.clip = battle;
        if (clean != null) cleanTheme.clip = clean;
        if (boss != null) bossTheme.clip = boss;
        foreach (var theme in allThemes) theme.pitch = pitch;
    }
}

public class SoundtrackSong : ScriptableObject
{
    public List<AudioClip> clips = new();
}

public class DualWieldPickup : MonoBehaviour
{
    public bool pickedUp;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PickedUp() => pickedUp = true;
}

/// <summary>A sandbox block whose mesh and collider take its size.</summary>
public class BrushBlock : MonoBehaviour
{
    public Vector3 DataSize = Vector3.one;

    public void RegenerateMesh()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null) return;
        box.size = DataSize;
        box.center = DataSize * 0.5f;
    }
}

public class PhysicsSceneStateEnforcer : MonoBehaviour
{
    public GameObject matchingObject;
}

public class HarpoonDestroyer : MonoBehaviour { }
public class SandboxNavmesh : MonoBehaviour { }

public class LerpColor : MonoBehaviour
{
    public Color startColor = Color.white;
    public Color targetColor = Color.white;
    public bool rainbow;
    public float time = 1f;
}

public class RandomPitch : MonoBehaviour
{
    public float defaultPitch = 1f;
}
