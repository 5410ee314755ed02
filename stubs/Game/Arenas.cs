// Stand-in for the host game's assembly: arenas, waves, doors and triggers. An arena trigger locks
// its doors and spawns its enemies; a wave counts the deaths of the enemies below it and, at its
// count, turns on what comes next or ends the fight. The methods the plug-in patches do the
// plain part of the game's work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;

namespace ULTRAKILL.Cheats
{
    public static class DisableEnemySpawns
    {
        public static bool DisableArenaTriggers { get; set; }
    }
}

public class ArenaStatus : MonoBehaviour
{
    public int currentStatus;
}

public class ActivateArena : MonoBehaviour
{
    public bool onlyWave;
    public bool forEnemy;
    public Door[] doors = Array.Empty<Door>();
    public GameObject[] enemies = Array.Empty<GameObject>();
    public ArenaStatus astat;
    public int waitForStatus;
    public bool activated;

    /// <summary>The arena waits on the status of its parents, which it looks up when it wakes.</summary>
    public void Awake()
    {
        astat = GetComponentInParent<ArenaStatus>(true);
    }

    public void OnTriggerEnter(Collider other)
    {
        if (activated || (astat != null && astat.currentStatus < waitForStatus)) return;
        if ((forEnemy && other.CompareTag("Enemy")) || (!forEnemy && other.CompareTag("Player"))) Activate();
    }

    /// <summary>Starts the fight: the doors lock and the enemies spawn.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Activate()
    {
        if (ULTRAKILL.Cheats.DisableEnemySpawns.DisableArenaTriggers || activated) return;
        activated = true;
        if (!onlyWave && !forEnemy) MonoSingleton<MusicManager>.Instance?.ArenaMusicStart(true);
        foreach (var door in doors)
            if (door != null)
            {
                door.gameObject.SetActive(true);
                door.Lock();
            }
        if (enemies.Length > 0) SpawnEnemy();
        else Destroy(this);
    }

    public void SpawnEnemy()
    {
        foreach (var enemy in enemies)
            if (enemy != null) enemy.SetActive(true);
        Destroy(this);
    }
}

public class ActivateNextWave : MonoBehaviour
{
    public int deadEnemies;
    public int enemyCount;
    public bool lastWave;
    public bool forEnemies;
    public bool noActivationDelay;
    public bool killChallenge;
    public GameObject[] nextEnemies = Array.Empty<GameObject>();
    public GameObject[] toActivate = Array.Empty<GameObject>();
    public Door[] doors = Array.Empty<Door>();
    public Door doorForward;
    public bool activated;
    public bool objectsActivated;
    public int currentDoor;
    public float slowDown;

    public void Awake()
    {
        nextEnemies ??= Array.Empty<GameObject>();
        toActivate ??= Array.Empty<GameObject>();
        doors ??= Array.Empty<Door>();
    }

    public void AddDeadEnemy() => deadEnemies++;

    /// <summary>At its count the wave moves on: the next enemies spawn, or the fight ends.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate()
    {
        if (activated || deadEnemies < enemyCount) return;
        activated = true;
        if (lastWave)
        {
            Invoke("EndWaves", noActivationDelay ? 0f : 1f);
            if (!forEnemies) MonoSingleton<TimeController>.Instance?.SlowDown(0.15f);
            return;
        }
        foreach (var door in doors)
            if (door != null) door.Unlock();
        Invoke("SpawnEnemy", noActivationDelay ? 0f : 1f);
    }

    public void SpawnEnemy()
    {
        foreach (var enemy in nextEnemies.Concat(toActivate))
            if (enemy != null) enemy.SetActive(true);
        Destroy(this);
    }

    /// <summary>The fight ends: what it turns on turns on, the doors unlock and the forward door opens.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EndWaves()
    {
        foreach (var go in toActivate)
            if (go != null) go.SetActive(true);
        objectsActivated = true;
        foreach (var door in doors)
            if (door != null) door.Unlock();
        currentDoor = doors.Length;
        doorForward?.Open();
        if (!forEnemies) MonoSingleton<MusicManager>.Instance?.ArenaMusicEnd();
        if (killChallenge) MonoSingleton<ChallengeManager>.Instance?.ChallengeDone();
        Destroy(this);
    }
}

/// <summary>Moves on when the target's health falls to the given value.</summary>
public class ActivateNextWaveHP : MonoBehaviour
{
    public EnemyIdentifier target;
    public float health;
    public bool lastWave;
    public bool forEnemies;
    public GameObject[] nextEnemies = Array.Empty<GameObject>();
    public GameObject[] toActivate = Array.Empty<GameObject>();
    public Door[] doors = Array.Empty<Door>();
    public Door doorForward;
    public bool activated;

    public void FixedUpdate()
    {
        if (activated || target == null || (target.health > health && !target.dead)) return;
        activated = true;
        foreach (var go in nextEnemies.Concat(toActivate))
            if (go != null) go.SetActive(true);
        foreach (var door in doors)
            if (door != null) door.Unlock();
        if (lastWave) doorForward?.Open();
    }
}

/// <summary>Counts as one death for the waves above it when it turns on.</summary>
public class DeathMarker : MonoBehaviour
{
    public bool counted;

    public void OnEnable()
    {
        if (counted) return;
        counted = true;
        foreach (var wave in GetComponentsInParent<ActivateNextWave>(true)) wave.AddDeadEnemy();
    }
}

public enum DoorType { Normal, BigDoorController }

public class Door : MonoBehaviour
{
    public DoorType doorType = DoorType.Normal;
    public bool locked;
    public bool open;
    public Vector3 closedPos;
    public Vector3 openPos = new(0f, 10f, 0f);
    public GameObject[] activatedRooms = Array.Empty<GameObject>();
    public GameObject[] deactivatedRooms = Array.Empty<GameObject>();
    private bool placed;

    public void Awake()
    {
        if (placed) return;
        placed = true;
        closedPos = transform.localPosition;
    }

    public void Lock() => locked = true;
    public void Unlock() => locked = false;

    /// <summary>An unlocked door slides open and turns its rooms on.</summary>
    public void Open(bool enemy = false, bool skull = false)
    {
        if (locked && !skull) return;
        open = true;
        // The door jumps straight to closedPos plus openPos in one step here, while the game's
        // doors move to their open place over time.
        transform.localPosition = closedPos + openPos;
        foreach (var room in activatedRooms)
            if (room != null) room.SetActive(true);
        foreach (var room in deactivatedRooms)
            if (room != null) room.SetActive(false);
    }

    public void Close(bool force = false)
    {
        open = false;
        transform.localPosition = closedPos;
    }
}

public class FinalDoor : MonoBehaviour
{
    public Material[] onMaterials = Array.Empty<Material>();
    public Material[] offMaterials = Array.Empty<Material>();
}

public class FirstRoomPrefab : MonoBehaviour { }
public class FinalRoom : MonoBehaviour { }

[Serializable]
public class UltrakillEvent
{
    public GameObject[] toActivateObjects = Array.Empty<GameObject>();
    public GameObject[] toDisActivateObjects = Array.Empty<GameObject>();
    public UnityEvent onActivate = new();
    public UnityEvent onDisActivate = new();

    public void Invoke(string name = "")
    {
        foreach (var go in toActivateObjects ?? Array.Empty<GameObject>())
            if (go != null) go.SetActive(true);
        foreach (var go in toDisActivateObjects ?? Array.Empty<GameObject>())
            if (go != null) go.SetActive(false);
        onActivate?.Invoke();
    }

    public void Revert()
    {
        foreach (var go in toActivateObjects ?? Array.Empty<GameObject>())
            if (go != null) go.SetActive(false);
        foreach (var go in toDisActivateObjects ?? Array.Empty<GameObject>())
            if (go != null) go.SetActive(true);
        onDisActivate?.Invoke();
    }
}

public class ObjectActivationCheck : MonoBehaviour
{
    public bool readyToActivate;
}

/// <summary>Runs its event when the player enters it (or, colliderless, when it turns on), after its delay.</summary>
public class ObjectActivator : MonoBehaviour
{
    public UltrakillEvent events = new();
    public float delay;
    public bool oneTime = true;
    public bool nonCollider;
    public bool reactivateOnEnable;
    public bool dontActivateOnEnable;
    public ObjectActivationCheck obac;
    public Collider[] ignoreColliders;
    public bool notIfEnemiesDisabled;
    public bool dontUseEventsIfEnemiesDisabled;
    public bool disableOnExit;
    public bool activateOnDisable;
    public bool forEnemies;
    public int playerIn;
    public GameObject playerObject;
    public bool activated;
    public bool activating;

    public void OnEnable()
    {
        if (reactivateOnEnable) activated = false;
        if (nonCollider && !dontActivateOnEnable) Trigger();
    }

    public void Start()
    {
        if (playerObject == null) playerObject = NewMovement.Instance?.gameObject;
    }

    public void OnDisable()
    {
        CancelInvoke("Activate");
        activating = false;
        if (activateOnDisable && activated) events.Revert();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        if (playerObject == null) playerObject = NewMovement.Instance?.gameObject;
        if (ignoreColliders != null && ignoreColliders.Contains(other)) return;
        if ((forEnemies && other.gameObject.CompareTag("Enemy")) || (!forEnemies && other.gameObject == playerObject))
        {
            playerIn++;
            Trigger();
        }
    }

    private void Trigger()
    {
        if ((oneTime && activated) || activating || (obac != null && !obac.readyToActivate)) return;
        activating = true;
        if (delay <= 0f) Activate();
        else Invoke("Activate", delay);
    }

    public void Activate()
    {
        activating = false;
        if (!isActiveAndEnabled || (oneTime && activated)) return;
        activated = true;
        events.Invoke();
    }
}

/// <summary>A message on the player's screen.</summary>
public class HudMessage : MonoBehaviour
{
    public string message = "";
    public string message2 = "";
    public bool timed = true;
    public float timerTime = 5f;
    public bool silent;
    public bool colliderless;
    public bool notOneTime;
    public bool deactivating;
    public string playerPref = "";
    public bool dontActivateOnTriggerEnter;
    public bool activated;

    public void OnEnable()
    {
        if (colliderless && (!activated || notOneTime)) PlayMessage();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!dontActivateOnTriggerEnter && other.CompareTag("Player") && (!activated || notOneTime)) PlayMessage();
    }

    public void PlayMessage()
    {
        activated = true;
        HudMessageReceiver.Instance?.SendHudMessage(message + message2, timed ? timerTime : 0f);
        if (deactivating) gameObject.SetActive(false);
    }
}

public class HudMessageReceiver : MonoSingleton<HudMessageReceiver>
{
    public List<string> shown = new();
    public string text = "";

    /// <summary>
    /// This receiver only stores the message in text and appends it to shown, and it ignores the
    /// time argument, while the game's receiver puts the message on the player's screen.
    /// </summary>
    public void SendHudMessage(string newMessage, float time = 5f)
    {
        text = newMessage;
        shown.Add(newMessage);
    }
}

/// <summary>Runs its event when a coin passes through it.</summary>
public class CoinActivated : MonoBehaviour
{
    public UltrakillEvent events = new();
    public bool activated;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Coin") || activated) return;
        activated = true;
        events.Invoke();
    }
}

public class GoreZone : MonoBehaviour
{
    public CheckPoint checkpoint;
}

public class Bonus : MonoBehaviour
{
    public StatsManager sm;
    public void UpdateStatsManagerReference() => sm = MonoSingleton<StatsManager>.Instance;
}
