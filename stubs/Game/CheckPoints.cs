// Stand-in for the host game's assembly: checkpoints. A checkpoint keeps an inactive copy of
// each of its rooms; a respawn replaces every room with a fresh copy and puts the player back at
// the checkpoint. The methods the plug-in patches do the plain part of the game's work.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;

public class CheckPoint : MonoBehaviour
{
    public GameObject toActivate;
    public Door[] doorsToUnlock = Array.Empty<Door>();
    public GameObject[] rooms = Array.Empty<GameObject>();
    public List<GameObject> roomsToInherit = new();
    public List<string> inheritNames = new();
    public List<Transform> inheritParents = new();
    public List<GameObject> defaultRooms = new();
    public List<GameObject> newRooms = new();
    public bool inheritAllRooms;
    public bool startOff;
    public bool invisible;
    public bool forceOff;
    public bool unteleportable;
    public bool disableDuringCombat;
    public bool unlockAllDoors;
    public bool resetOnGetOtherCheckpoint;
    public Door[] doorsToIgnore = Array.Empty<Door>();
    public UnityEvent onRestart = new();
    public GameObject graphic;
    public GameObject player;
    public NewMovement nm;
    public StatsManager sm;
    public StyleHUD shud;
    public Vector3 gravity = Physics.gravity;
    public float additionalSpawnRotation;
    public AssetReferenceGameObject activateEffect = new("");
    public int i;
    public bool activated;
    public bool firstTime = true;
    public bool inDuringResetSafety;
    public int restartKills;
    public int stylePoints;
    public bool challengeAlreadyFailed;
    public bool challengeAlreadyDone;

    /// <summary>Keeps an inactive copy of every room as it is at the start.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        player = NewMovement.Instance?.gameObject;
        nm = NewMovement.Instance;
        if (graphic == null) graphic = transform.Find("Graphic")?.gameObject;
        foreach (var room in rooms) AddRoom(room);
        foreach (var room in roomsToInherit)
        {
            inheritNames.Add(room.name);
            inheritParents.Add(room.transform.parent);
        }
        if (startOff) SetForceOff(true);
    }

    private void AddRoom(GameObject room)
    {
        newRooms.Add(room);
        defaultRooms.Add(StoredCopy(room));
    }

    private static GameObject StoredCopy(GameObject room)
    {
        GameObject copy = Instantiate(room, room.transform.position, room.transform.rotation, room.transform.parent);
        copy.name = room.name;
        copy.SetActive(false);
        return copy;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!activated && !forceOff && other.CompareTag("Player")) ActivateCheckPoint();
    }

    /// <summary>The checkpoint becomes the one the player returns to, and keeps the rooms as they are now.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ActivateCheckPoint()
    {
        sm = MonoSingleton<StatsManager>.Instance;
        if (sm.currentCheckPoint != null && sm.currentCheckPoint != this && sm.currentCheckPoint.resetOnGetOtherCheckpoint)
            sm.currentCheckPoint.ReactivateCheckpoint();
        sm.currentCheckPoint = this;
        activated = true;
        gravity = MonoSingleton<NewMovement>.Instance.rb.GetGravityVector();
        graphic?.SetActive(false);
        stylePoints = sm.stylePoints;
        foreach (var go in roomsToInherit) InheritRoom(go);
        firstTime = false;
    }

    /// <summary>Takes a room into the checkpoint: it is reset on a respawn from now on.</summary>
    public void InheritRoom(GameObject room)
    {
        int index = newRooms.IndexOf(room);
        if (index >= 0) defaultRooms[index] = StoredCopy(room);
        else AddRoom(room);
    }

    /// <summary>The stored copies are taken again from the rooms as they are now.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateRooms()
    {
        for (int r = 0; r < newRooms.Count; r++)
        {
            if (newRooms[r] == null) continue;
            if (defaultRooms[r] != null) Destroy(defaultRooms[r]);
            defaultRooms[r] = StoredCopy(newRooms[r]);
        }
        i = 0;
    }

    /// <summary>What the game runs when the player dies after reaching this checkpoint.</summary>
    public void OnRespawn()
    {
        i = 0;
        if (defaultRooms.Count == 0) RespawnPlayer();
        else ResetRoom();
    }

    /// <summary>Replaces room i with a fresh copy, then the next; after the last, the player comes back.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetRoom()
    {
        if (newRooms[i] != null && defaultRooms[i] != null)
        {
            newRooms[i].SetActive(false);
            Destroy(newRooms[i]);
            newRooms[i] = Instantiate(defaultRooms[i], defaultRooms[i].transform.position, defaultRooms[i].transform.rotation, defaultRooms[i].transform.parent);
            newRooms[i].name = defaultRooms[i].name;
            newRooms[i].SetActive(true);
        }
        if (i + 1 < defaultRooms.Count)
        {
            i++;
            ResetRoom();
        }
        else RespawnPlayer();
    }

    private void RespawnPlayer()
    {
        if (toActivate) toActivate.SetActive(true);
        foreach (var door in doorsToUnlock)
            if (door != null) door.Unlock();
        onRestart?.Invoke();
        if (nm == null) nm = MonoSingleton<NewMovement>.Instance;
        nm.transform.position = transform.position + transform.up * 1.25f;
        nm.Respawn();
    }

    public void ReactivateCheckpoint()
    {
        activated = false;
        graphic?.SetActive(true);
    }

    public void SetForceOff(bool off) => forceOff = off;

    public void SetInvisibility(bool hidden)
    {
        invisible = hidden;
        graphic?.SetActive(!hidden && !activated);
    }
}
