// Stand-in for the host game's assembly: checkpoints. A checkpoint keeps each of its rooms as an
// inactive default and plays in a copy of it; a respawn replaces every copy with a fresh one and
// puts the player back at the checkpoint. The methods the plug-in patches do the plain part of the
// game's work.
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

    /// <summary>Every room becomes an inactive default, and a copy of it is the room played in.</summary>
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
        defaultRooms.Add(room);
        newRooms.Add(PlayedCopy(room, room.transform.position));
    }

    /// <summary>Turns a default room off and gives an active copy of it, placed after it under the same parent.</summary>
    private static GameObject PlayedCopy(GameObject room, Vector3 position)
    {
        room.SetActive(false);
        GameObject copy = Instantiate(room, position, room.transform.rotation, room.transform.parent);
        copy.SetActive(true);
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

    /// <summary>Takes a room into the checkpoint as it is now: it becomes the default, and a copy of it is played in.</summary>
    public void InheritRoom(GameObject room)
    {
        int index = newRooms.IndexOf(room);
        if (index < 0)
        {
            AddRoom(room);
            return;
        }
        defaultRooms[index] = room;
        newRooms[index] = PlayedCopy(room, room.transform.position);
    }

    /// <summary>The rooms from i on are played in fresh copies of their defaults again; i is 0 again after.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateRooms()
    {
        for (; i < defaultRooms.Count; i++) ReplaceRoom();
        i = 0;
    }

    /// <summary>What the game runs when the player dies after reaching this checkpoint.</summary>
    public void OnRespawn()
    {
        foreach (var door in doorsToUnlock)
            if (door != null) door.Unlock();
        i = 0;
        if (defaultRooms.Count == 0) RespawnPlayer();
        else ResetRoom();
    }

    /// <summary>Replaces room i with a fresh copy of its default, then the next; after the last, the player comes back.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetRoom()
    {
        ReplaceRoom();
        if (i + 1 < defaultRooms.Count)
        {
            i++;
            ResetRoom();
        }
        else RespawnPlayer();
    }

    private void ReplaceRoom()
    {
        if (newRooms[i] == null || defaultRooms[i] == null) return;
        newRooms[i].SetActive(false);
        Destroy(newRooms[i]);
        newRooms[i] = PlayedCopy(defaultRooms[i], defaultRooms[i].transform.position);
    }

    private void RespawnPlayer()
    {
        if (toActivate) toActivate.SetActive(true);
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
