using System.Linq;
using BillionNemesis.Func;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>Checkpoints of a patched level, set up by the mod's helpers and run by the game's own calls.</summary>
public class CheckpointTests : HostTest
{
    private static Collider PlayerCollider => NewMovement.Instance.GetComponent<Collider>();

    /// <summary>
    /// Rooms get a GoreZone unless goreZone is false, because only rooms with one are inherited on
    /// activation.
    /// </summary>
    private static GameObject Room(string path, bool goreZone = true)
    {
        GameObject room = Path(path);
        if (goreZone) room.AddComponent<GoreZone>();
        return room;
    }

    /// <summary>
    /// Every checkpoint stands at (0, 0, 10), and a respawn puts the player 1.25 above it, at (0,
    /// 1.25, 10).
    /// </summary>
    private static CheckPoint NewCheckpoint(string name, GameObject toActivate, GameObject[] rooms = null, bool reusable = false) =>
        CheckpointFuncs.MakeCheckpoint(name, new Vector3(0, 0, 10), Quaternion.identity, toActivate, rooms: rooms, reusable: reusable);

    private static EnemyIdentifier AddEnemy(GameObject room)
    {
        GameObject enemy = Path(GeneralFuncs.GetPath(room) + "/Filth");
        enemy.AddComponent<Enemy>();
        return enemy.AddComponent<EnemyIdentifier>();
    }

    private static void Kill(GameObject room) => room.GetComponentInChildren<Enemy>().GetHurt(null, Vector3.zero, 1000f, 0f);

    [Fact]
    public void RespawnResetsTheRoomsThePatchChanged()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject room = Room("Hall/Stuff");
        Door door = Path("Hall/Door").AddComponent<Door>();
        CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("Hall", new Vector3(0, 0, 10), Quaternion.identity, Path("Hall"), [door], [room]);
        AddEnemy(room);
        CheckpointFuncs.UpdateRoomInCheckpoint(room.transform, checkpoint);
        // 1.1 s is past the updater's one-second delay, so the rooms are renewed before the player
        // arrives.
        Time.StepSeconds(1.1f);

        checkpoint.OnTriggerEnter(PlayerCollider);
        GameObject played = checkpoint.newRooms[0];
        Kill(played);
        door.Lock();
        // The player is moved away so the position check below shows that the respawn brought them
        // back.
        NewMovement.Instance.transform.position = new Vector3(50, 0, 0);
        StatsManager.Instance.Restart();
        Time.Step();

        // A destroyed object is still a live C# reference, and only Unity's overloaded == reports
        // it as null, so Assert.Null would fail here.
        Assert.True(played == null);
        Assert.False(checkpoint.newRooms[0].GetComponentInChildren<EnemyIdentifier>().dead);
        Assert.False(door.locked);
        Assert.Equal(new Vector3(0, 1.25f, 10), NewMovement.Instance.transform.position);
    }

    [Fact]
    public void ASecondAfterStartUpdatedCheckpointsPlayTheirRoomsAfresh()
    {
        SceneHelper.LoadScene("Level 6-2");
        CheckPoint updated = NewCheckpoint("Court", Path("Court"), [Room("Court/Plain", goreZone: false)]), other = NewCheckpoint("Gym", Path("Gym"), [Room("Gym/Floor")]);
        CheckpointFuncs.AddRoomToCheckpoint(Room("Court/Arena").transform, updated);
        Time.Step();
        // The updater (from AddRoomToCheckpoint) renews the rooms after a second; the prefix's skip
        // past Plain, which has no GoreZone, is followed by the game's own renewal of every room.
        GameObject plain = updated.newRooms[0], arena = updated.newRooms[1], floor = other.newRooms[0];
        // With the single step before it, 0.9 s is still under the one-second delay, so nothing
        // has been renewed yet.
        Time.StepSeconds(0.9f);
        Assert.True(arena == updated.newRooms[1]);

        // This is now past one second. The updated checkpoint's rooms are rebuilt, while the other
        // checkpoint, which was never updated, keeps its played room.
        Time.StepSeconds(0.2f);
        Assert.True(arena == null);
        Assert.True(plain == null);
        Assert.Same(floor, other.newRooms[0]);
        Assert.Equal(0, updated.i);
    }

    [Fact]
    public void RespawnRebuildsEachRoomWhereItStandsAndRestoresTheCheckpointsGravity()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject exit = Path("Shaft/Exit"), lift = Room("Shaft/Lift");
        exit.SetActive(false);
        Path("Shaft/Lift/Bonus").AddComponent<Bonus>();
        CheckPoint checkpoint = NewCheckpoint("Shaft", exit, [Room("Shaft/Lost"), lift]);
        int restarts = 0;
        checkpoint.onRestart.AddListener(() => restarts++);
        Time.Step();

        // Gravity points up when the checkpoint is reached and down afterwards, so the last
        // assertion shows the respawn restores the gravity held at the checkpoint.
        NewMovement.Instance.SwitchGravity(Vector3.up * 10f);
        checkpoint.OnTriggerEnter(PlayerCollider);
        NewMovement.Instance.SwitchGravity(Vector3.down * 10f);
        // One played room is gone for good and the other was moved by the level.
        Object.Destroy(checkpoint.newRooms[0]);
        checkpoint.newRooms[1].transform.position = new Vector3(0, 30, 0);
        // Destroy takes effect at the end of the frame, and this step lets the respawn see the
        // first room as gone.
        Time.Step();
        StatsManager.Instance.Restart();

        Assert.True(checkpoint.newRooms[0] == null);
        Assert.Equal(new Vector3(0, 30, 0), checkpoint.newRooms[1].transform.position);
        Assert.Same(lift.transform.parent, checkpoint.newRooms[1].transform.parent);
        Assert.Same(StatsManager.Instance, checkpoint.newRooms[1].GetComponentInChildren<Bonus>().sm);
        // Exit, the object to activate, was off before the checkpoint was reached.
        Assert.True(exit.activeSelf);
        Assert.Equal(1, restarts);
        Assert.Equal(Vector3.up * 10f, NewMovement.Instance.rb.GetGravityVector());
    }

    [Fact]
    public void UnpatchedLevelsRebuildRoomsWhereTheGamePutsThem()
    {
        SceneHelper.LoadScene("Level 5-1");
        CheckPoint checkpoint = NewCheckpoint("Lift", Path("Shaft"), [Room("Shaft/Lift")]);
        Time.Step();
        checkpoint.OnTriggerEnter(PlayerCollider);
        checkpoint.newRooms[0].transform.position = new Vector3(0, 30, 0);
        StatsManager.Instance.Restart();
        // Unlike in Level 6-2, the move to (0, 30, 0) is not kept.
        Assert.Equal(Vector3.zero, checkpoint.newRooms[0].transform.position);
    }

    [Fact]
    public void StartLeavesOutTheFirstExceptedRoomAndActivationInheritsOnlyRoomsWithAGoreZone()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject kept = Room("Yard/Kept"), plain = Room("Yard/Plain", goreZone: false), first = Room("Yard/First"), loose = Room("Loose");
        CheckPoint checkpoint = NewCheckpoint("Yard", Path("Yard"));
        foreach (GameObject room in new[] { kept, plain, first, Room("Yard/Second"), loose })
            CheckpointFuncs.AddInheritedRoomToCheckpoint(room.transform, checkpoint);
        CheckpointFuncs.AddInheritRoomExceptions(checkpoint, ["Missing", "Second"]);
        CheckpointFuncs.AddInheritRoomExceptions(checkpoint, ["First"]);
        Time.Step();

        // Only the first excepted name found ("Second") leaves the three parallel lists.

        Assert.Equal(["Kept", "Plain", "First", "Loose"], checkpoint.inheritNames);
        Assert.Equal([kept, plain, first, loose], checkpoint.roomsToInherit);
        // Loose was made at the scene root, so its parent is null.
        Assert.Equal([kept.transform.parent, plain.transform.parent, first.transform.parent, null], checkpoint.inheritParents);
        // Plain has no GoreZone and Loose no parent to look in.
        checkpoint.OnTriggerEnter(PlayerCollider);
        Assert.Equal([kept, first], checkpoint.defaultRooms);
    }

    [Fact]
    public void ReachingAReusableCheckpointAgainKeepsItsRoomsAsTheyAreThen()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject room = Room("Tower/Stuff");
        AddEnemy(room);
        CheckPoint upper = NewCheckpoint("Upper", Path("Tower"), [room], reusable: true), lower = NewCheckpoint("Lower", Path("Tower"));
        upper.resetOnGetOtherCheckpoint = true;
        Time.Step();

        upper.OnTriggerEnter(PlayerCollider);
        Kill(upper.newRooms[0]);
        // Reaching a different checkpoint resets the same-checkpoint restart count to zero.
        NewMovement.Instance.sameCheckpointRestarts = 3;
        lower.OnTriggerEnter(PlayerCollider);
        Assert.Equal(0, NewMovement.Instance.sameCheckpointRestarts);
        // The second time, the rooms as they are now are inherited and the stale default is destroyed.
        upper.OnTriggerEnter(PlayerCollider);
        Assert.Same(upper, StatsManager.Instance.currentCheckPoint);
        Assert.Empty(upper.rooms);
        Time.Step();
        StatsManager.Instance.Restart();
        Time.Step();

        // Tower still has two children after the two visits and the respawn, so stale copies are
        // not left behind.
        Assert.Equal(2, Path("Tower").transform.childCount);
        // The enemy killed before the second visit stays dead, because the rooms were inherited in
        // that state.
        Assert.True(upper.newRooms.Single().GetComponentInChildren<EnemyIdentifier>().dead);
    }

    [Fact]
    public void RoomsAddedAndRemovedByThePatchKeepTheirIndicesForTheRespawn()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject a = Room("Wing/A"), b = Room("Wing/B"), c = Room("Wing/C");
        CheckPoint checkpoint = NewCheckpoint("Wing", Path("Wing"), [a]);
        CheckpointFuncs.AddRoomToCheckpoint(b.transform, checkpoint);
        CheckpointFuncs.AddRoomToCheckpoint(c.transform, checkpoint);
        // A room the checkpoint never held gives null.
        Assert.Null(CheckpointFuncs.UpdateRoomInCheckpoint(Room("Other/A(Clone)").transform, checkpoint));
        Time.Step();

        // Removing B shifts C down to index 1 in every list, the updater's too.
        GameObject playedB = checkpoint.newRooms[1];
        CheckpointFuncs.RemoveRoomFromCheckpoint("B", checkpoint);
        Assert.Equal([a, c], checkpoint.rooms);
        Assert.Equal([a, c], checkpoint.defaultRooms);
        Assert.Equal(["A(Clone)", "C(Clone)"], checkpoint.newRooms.Select(r => r.name));
        // The updater's rooms are keyed by index into the checkpoint's lists.
        var updated = checkpoint.GetComponent<CheckPointToUpdate>().rooms;
        Assert.Equal(new[] { 1 }, updated.Keys);
        Assert.Same(c, updated[1]);

        GameObject playedC = checkpoint.newRooms[1];
        checkpoint.OnTriggerEnter(PlayerCollider);
        StatsManager.Instance.Restart();
        Time.Step();
        // B's played copy is no longer in the lists and survives the respawn, while C's copy is
        // replaced.
        Assert.True(playedB != null);
        Assert.True(playedC == null);
        Assert.Equal("C(Clone)", checkpoint.newRooms[1].name);
    }

    [Fact]
    public void SwitchObjectsTurnCheckpointsOnOffAndActivateThem()
    {
        SceneHelper.LoadScene("Level 6-2");
        CheckPoint gate = NewCheckpoint("Gate", Path("Gate")), secret = NewCheckpoint("Secret", Path("Secret"));
        gate.startOff = true;
        GameObject turnOn = ObjectActivatorFuncs.AddCheckpointTurnOn(gate), activator = Path("Activator");
        activator.SetActive(false);
        ObjectActivatorFuncs.AddCheckpointActivator(activator, secret);
        CheckpointFuncs.AddCheckpointConstantOff(Path("Off"), secret);
        Time.Step();

        gate.OnTriggerEnter(PlayerCollider);
        // startOff keeps the gate from activating until its turn-on object is enabled.
        Assert.False(gate.activated);
        turnOn.SetActive(true);
        gate.OnTriggerEnter(PlayerCollider);
        Assert.Same(gate, StatsManager.Instance.currentCheckPoint);
        turnOn.SetActive(false);
        // Disabling the turn-on object forces the gate off again.
        Assert.True(gate.forceOff);

        // The constant-off object holds Secret forced off until the activator is enabled, which
        // makes Secret current. A step later it is forced off, invisible and unteleportable once
        // more.
        Assert.True(secret.forceOff);
        activator.SetActive(true);
        Assert.Same(secret, StatsManager.Instance.currentCheckPoint);
        Assert.False(secret.forceOff || secret.invisible);
        Time.Step();
        Assert.True(secret.forceOff && secret.invisible && secret.unteleportable);
    }
}
