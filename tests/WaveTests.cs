/*
 * Builds arenas, waves and enemies in loaded levels with the mod's helpers, then fires them
 * through the game's own entry points and steps time. It checks when doors lock and open, when
 * enemies and objects appear, when music leaves arena mode and when time slows. Level 6-2 serves
 * as a patched level and Level 5-1 as an unpatched one, where the custom delays are ignored.
 * Enemies are killed with one large hit.
 */
using BillionNemesis.Func;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>Arenas and waves of a patched level, set up by the mod's helpers and run by the game's own calls.</summary>
public class WaveTests : HostTest
{
    private static Collider PlayerCollider => NewMovement.Instance.GetComponent<Collider>();

    private static Door NewDoor(string path) => Path(path).AddComponent<Door>();

    /// <summary>
    /// Without spawnedBy, the enemy is added with arena triggers (none when arenas is null); with
    /// it, only the listed waves spawn the enemy. In both cases counted lists the waves that count
    /// its death.
    /// </summary>
    private static GameObject NewEnemy(Transform wave, ActivateNextWave[] counted = null, ActivateArena[] arenas = null, ActivateNextWave[] spawnedBy = null) =>
        (spawnedBy == null
            ? wave.AddEnemy(LevelAssets.Enemies["Filth"], wave.position, Quaternion.identity, counted, arenas ?? [])
            : wave.AddEnemyNoTrigger(LevelAssets.Enemies["Filth"], wave.position, Quaternion.identity, counted, spawnedBy)).gameObject;

    private static void Kill(GameObject enemy) => enemy.GetComponent<Enemy>().GetHurt(null, Vector3.zero, 1000f, 0f);

    /// <summary>A trigger with one arena, as ArenaFuncs makes it.</summary>
    private static ActivateArena NewArena(Transform room, Door[] doors = null, ArenaStatus status = null, int waitFor = 0) =>
        ArenaFuncs.MakeTrigger(room, room.name, new Vector3(-5, 0, -5), new Vector3(5, 4, 5)).AddArena(doors, arenaStatus: status, targetStatusValue: waitFor);

    private static ActivateArena NewArena(string room, Door[] doors = null) => NewArena(Path(room).transform, doors);

    [Fact]
    public void PatchedArenaLocksItsDoorsSpawnsItsWaveAndUnlocksTheDoorsOneByOneWhenCleared()
    {
        SceneHelper.LoadScene("Level 6-2");
        Door back = NewDoor("Arena/Back"), forward = NewDoor("Arena/Forward");
        ActivateArena arena = NewArena("Arena", [back, forward]);
        Transform wave = GeneralFuncs.MakeEmpty(Path("Arena").transform, "Wave").transform;
        ActivateNextWave end = wave.AddActivation([back, forward], forward);
        GameObject[] enemies = [NewEnemy(wave, [end], [arena]), NewEnemy(wave, [end], [arena])];
        Time.Step();

        arena.OnTriggerEnter(PlayerCollider);
        Assert.True(back.locked && forward.locked);
        Assert.True(MusicManager.Instance.arenaMode);
        // With doors, the enemies come a second later.
        Time.StepSeconds(0.9f);
        Assert.False(enemies[0].activeSelf);
        // Stepping 0.9 s and then 0.14 s brackets the one-second mark within a frame.
        Time.StepSeconds(0.14f);
        Assert.True(enemies[0].activeSelf && enemies[1].activeSelf);

        // The last wave ends a second after its count, then unlocks one door per 0.1 s.
        Kill(enemies[0]);
        Kill(enemies[1]);
        // 1.04 s covers the one-second end delay; back, first in the list, unlocks then, while
        // forward waits its 0.1 s turn.
        Time.StepSeconds(1.04f);
        // The ending last wave of an arena slows time to 0.15, which the enemy-only wave in a
        // later test must not do.
        Assert.Equal(0.15f, TimeController.Instance.slowDown);
        Assert.False(back.locked);
        Assert.True(forward.locked);
        Time.StepSeconds(0.1f);
        Assert.True(forward.open);
        Assert.True(MusicManager.Instance.arenaMode);
        Time.StepSeconds(0.1f);
        Assert.False(MusicManager.Instance.arenaMode);
        // Unity's overloaded == reports a destroyed component as null, so this checks that the
        // wave removed itself.
        Assert.True(end == null);
    }

    [Fact]
    public void NextWaveTurnsItsObjectsOnAtOnceAndSpawnsAfterItsOwnDelayOrTheDefault()
    {
        SceneHelper.LoadScene("Level 6-2");
        Door door = NewDoor("Room/Door");
        door.Lock();
        Transform waves = Path("Room/Waves").transform;
        GameObject light = Path("Room/Light");
        light.SetActive(false);
        // An object destroyed since the wave was set up is passed over.
        GameObject gone = Path("Room/Gone");
        Object.Destroy(gone);
        ActivateNextWave first = waves.AddActivation([door], lastWave: false, toActivate: [gone, light]);
        ActivateNextWave second = waves.AddActivation(lastWave: false);
        ActivateNextWave third = Path("Room/Other").transform.AddActivation(lastWave: false, noActivationDelay: true);
        // The delay sits on the object of both waves but is aimed at the second only.
        WaveFuncs.SetWaveDelay(second, 0.5f);
        // killed1 counts for both first and second, so killing it ends first, whose only counted
        // enemy it is, while second still waits for killed2.
        GameObject killed1 = NewEnemy(waves, [first, second]), killed2 = NewEnemy(waves, [second]);
        GameObject next1 = NewEnemy(waves, spawnedBy: [first]), next2 = NewEnemy(waves, spawnedBy: [second]), next3 = NewEnemy(third.transform, spawnedBy: [third]);
        killed1.SetActive(true);
        killed2.SetActive(true);
        Time.Step();
        // third counts no enemies and has no activation delay, so its enemy appears after the
        // first frame.
        Assert.True(next3.activeSelf);

        Kill(killed1);
        Time.Step();
        Assert.True(light.activeSelf);
        Assert.False(door.locked);
        // With no delay set for first, next1 follows the default of about one second.
        Time.StepSeconds(0.9f);
        Assert.False(next1.activeSelf);
        Time.StepSeconds(0.14f);
        Assert.True(next1.activeSelf);

        Kill(killed2);
        // second's own 0.5 s delay applies, bracketed by 0.44 s and 0.54 s.
        Time.StepSeconds(0.44f);
        Assert.False(next2.activeSelf);
        Time.StepSeconds(0.1f);
        Assert.True(next2.activeSelf);
    }

    [Fact]
    public void LastWaveForEnemiesEndsAfterItsDelayWithoutSlowingTimeOrEndingTheMusic()
    {
        SceneHelper.LoadScene("Level 6-2");
        GameObject bridge = Path("Room/Bridge");
        bridge.SetActive(false);
        MusicManager.Instance.ArenaMusicStart(true);
        // A destroyed object and an empty door slot are passed over.
        GameObject gone = Path("Room/Gone");
        Object.Destroy(gone);
        // It counts no enemies, so it ends once its 0.3 s delay runs out.
        ActivateNextWave end = Path("Room/Wave").transform.AddActivation([null], toActivate: [gone, bridge], forEnemies: true);
        end.killChallenge = true;
        WaveFuncs.SetWaveDelay(end, 0.3f);
        Time.StepSeconds(0.24f);
        Assert.False(bridge.activeSelf);

        Time.StepSeconds(0.1f);
        Assert.True(bridge.activeSelf);
        // A further 0.1 s lets the wave destroy itself and, with killChallenge set, mark the
        // challenge done.
        Time.StepSeconds(0.1f);
        Assert.True(end == null);
        Assert.True(ChallengeManager.Instance.challengeDone);
        // Arena music started above stays on and no slow-down occurs, unlike an arena's ending
        // last wave.
        Assert.True(MusicManager.Instance.arenaMode);
        Assert.NotEqual(0.15f, TimeController.Instance.slowDown);
    }

    [Fact]
    public void ArenaSpawnsAtOnceWithoutDoorsOrAfterItsDelay()
    {
        SceneHelper.LoadScene("Level 6-2");
        Door hidden = NewDoor("Gate/Door");
        hidden.gameObject.SetActive(false);
        ActivateArena gated = NewArena("Gate", [hidden]), open = NewArena("Open"), delayed = NewArena("Delayed");
        // Each arena's own delay replaces the one-second wait that doors would otherwise cause.
        gated.SetArenaDelay(0.3f);
        delayed.SetArenaDelay(0.5f);
        GameObject gatedEnemy = NewEnemy(gated.transform, arenas: [gated]), openEnemy = NewEnemy(open.transform, arenas: [open]), delayedEnemy = NewEnemy(delayed.transform, arenas: [delayed]);
        ActivateArena empty = NewArena("Empty");
        empty.onlyWave = true;
        Time.Step();

        // An onlyWave arena with no enemies starts no arena music and is destroyed a frame later.
        empty.Activate();
        Assert.False(MusicManager.Instance.arenaMode);
        gated.Activate();
        open.Activate();
        delayed.Activate();
        // Activating an arena turns on an inactive door before locking it.
        Assert.True(hidden.gameObject.activeSelf && hidden.locked);
        Assert.True(openEnemy.activeSelf);
        Time.Step();
        Assert.True(empty == null);
        Time.StepSeconds(0.24f);
        Assert.False(gatedEnemy.activeSelf);
        Time.StepSeconds(0.1f);
        Assert.True(gatedEnemy.activeSelf);
        Assert.False(delayedEnemy.activeSelf);
        Time.StepSeconds(0.2f);
        Assert.True(delayedEnemy.activeSelf);
    }

    [Fact]
    public void UnpatchedLevelsKeepTheGamesOwnArenaAndWaveTiming()
    {
        // 5-1 is not patched, so the 0.5 s arena delay and the 0.3 s wave delay below are ignored.
        SceneHelper.LoadScene("Level 5-1");
        ActivateArena arena = NewArena("Room");
        arena.SetArenaDelay(0.5f);
        GameObject enemy = NewEnemy(arena.transform, arenas: [arena]), bridge = Path("Bridge");
        bridge.SetActive(false);
        WaveFuncs.SetWaveDelay(Path("Wave").transform.AddActivation(toActivate: [bridge]), 0.3f);
        Time.Step();

        arena.Activate();
        Assert.True(enemy.activeSelf);
        Time.StepSeconds(0.5f);
        Assert.False(bridge.activeSelf);
        Time.StepSeconds(0.5f);
        // The wave keeps the game's own timing of about one second instead of 0.3 s.
        Assert.True(bridge.activeSelf);
    }

    [Fact]
    public void ArenaLinkDeletesOrActivatesTheOtherLinkedArenas()
    {
        SceneHelper.LoadScene("Level 6-2");
        Door door = NewDoor("Room/Door"), leftDoor = NewDoor("Room/LeftDoor");
        ActivateArena left = NewArena("Room/Left", [leftDoor]), right = NewArena("Room/Right"), up = NewArena("Room/Up"), down = NewArena("Room/Down", [door]);
        NewEnemy(left.transform, arenas: [left]);
        NewEnemy(up.transform, arenas: [up]);
        // With deleteWhenActivated, entering one linked arena destroys the others; without it, the
        // others are activated instead.
        ArenaFuncs.AddArenaLink(Path("Room").transform, [left, right], deleteWhenActivated: true);
        ArenaFuncs.AddArenaLink(Path("Room").transform, [up, down]);
        Time.Step();

        left.OnTriggerEnter(PlayerCollider);
        up.OnTriggerEnter(PlayerCollider);
        Time.Step();
        Assert.True(right == null);
        Assert.False(left == null);
        // down was activated through the link, so its door locked although the player never
        // entered it.
        Assert.True(down.activated && door.locked);
    }

    [Fact]
    public void StatusUpdatersOpenAnArenaWaitingOnAStatusOutsideItsParents()
    {
        SceneHelper.LoadScene("Level 6-2");
        ArenaStatus status = Path("Status").AddComponent<ArenaStatus>();
        GameObject room = Path("Room"), add = Path("Add"), set = Path("Set");
        room.SetActive(false);
        add.SetActive(false);
        set.SetActive(false);
        ActivateArena arena = NewArena(room.transform, status: status, waitFor: 2);
        NewEnemy(arena.transform, arenas: [arena]);
        // add raises the status by 1 and may run again; set overwrites it with 1 and, as the later
        // steps show, acts only once.
        ObjectActivatorFuncs.AddArenaStatusUpdater(add, status, 1, isAdditive: true, oneTime: false);
        ObjectActivatorFuncs.AddArenaStatusUpdater(set, status, 1);
        // The arena wakes only now, and looks for a status in its parents alone.
        room.SetActive(true);
        Time.Step();

        add.SetActive(true);
        // The updater turns its object off after acting, so it can be activated again.
        Assert.False(add.activeSelf);
        arena.OnTriggerEnter(PlayerCollider);
        // Status 1 is below the target of 2, so entering does nothing yet.
        Assert.False(arena.activated);
        add.SetActive(true);
        Assert.Equal(2, status.currentStatus);
        set.SetActive(true);
        Assert.Equal(1, status.currentStatus);
        set.SetActive(false);
        // add brings the status back to 2, and set's second activation leaves it there because set
        // acts only once.
        add.SetActive(true);
        set.SetActive(true);
        Assert.Equal(2, status.currentStatus);
        arena.OnTriggerEnter(PlayerCollider);
        Assert.True(arena.activated);
    }
}
