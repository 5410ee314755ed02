/*
 * Rebuilds one level's encounters by finding existing scene objects by path, disabling or
 * stripping some of them, and wiring new enemies, doors, arenas and checkpoints to them through
 * the helper classes in BillionNemesis.Func. Patch is the entry point and calls one static method
 * per room; most methods look up their room, edit wave activators and door lists directly, then
 * register the changed room with a checkpoint. Later methods look up checkpoints by names built on
 * ones earlier methods pass to MakeCheckpoint ("RedSkull", "FourWay", "Dimmed"), so the call order
 * in Patch matters. UndimLightsOnCheckpoint is registered as a restart listener in FourWayRoom,
 * and ActivateCheckpointDimmed edits the dimmed checkpoint directly.
 */
using System.Linq;
using BillionNemesis.Func;
using BillionNemesis.LevelPatches;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Events;

namespace BillionNemesis.LevelPatches;

public static class PatchLevel0_2 
{
    /// <summary>
    /// Each table holds four values in order: kill and style values increase along the array (21 to
    /// 57, 9000 to 19000), while time values decrease (480 to 260).
    /// </summary>
    public static int[] killRanks = [ 21, 34, 43, 57 ];
    public static int[] styleRanks = [ 9000, 13000, 16500, 19000 ];
    public static int[] timeRanks = [ 480, 410, 330, 260 ];

    /// <summary>
    /// Applies the room edits in a fixed order. Several lookups depend on earlier calls. For
    /// example, WickedRoom passes "Dimmed" to MakeCheckpoint, and AlarmRoom and FinalRoom later
    /// look up "CheckpointNemesis Dimmed". Moving either of those above WickedRoom would run that
    /// lookup before the checkpoint is made.
    /// </summary>
    public static void Patch()
    {
        StatueRoomTerminal();
        SmallCorridor();

        GlassFloor();
        BloodFallRoom();
        RemoveSwordsmachine();
        SidePathSplit();
        SidePathInfightRoom();
        SidePathCorridor();
        CrusherTutorial();
        CrusherRoom();
        CrusherCorridor();

        FourWayRoom();
        SecretTerminal();
        WickedRoom();

        AlarmRoom();
        FinalRoom();
        SecretSwordsmachine();

        // Runs after every room method, so the rooms and checkpoints they changed or created are
        // all in place for this final checkpoint pass.
        CheckpointFuncs.ClearAndInheritAllRooms();
    }

    public static void StatueRoomTerminal()
    {
        // The text is rich text with align and color tags and \r\n line breaks; only the room,
        // position and rotation decide where the terminal goes.
        Transform room = GeneralFuncs.FindInactive("1A - First Room");
        string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 2.1:</color>\r\n<align=\"justified\">You can find terminals hidden in different levels talking about Billion Nemesis and the thought process behind the mod. Some of these are placed close to secret orbs, and some can be more hidden\r\n\r\nMake sure to collect the secret orbs, because their encounters are changed too";
        ObjectFuncs.PlaceTerminalTestament(room, text, new Vector3(13.3f, 13.3f, 26f), Quaternion.Euler(345f, 270f, 180f));
    }

    public static void SmallCorridor()
    {
        // Only the hallway's ArenaTrigger object is disabled; its enemies and doors are not
        // touched here.
        Transform arena = GeneralFuncs.FindInactive("1B - Projectiles Hallway/ArenaTrigger");
        arena.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replaces the glass-floor hallway's first wave. The arena's door list is extended with doors
    /// 2A and 3A, the wave is passed to ClearWave before new enemies are parented to it, and the
    /// activator added last gets door3A as its forward door.
    /// </summary>
    public static void GlassFloor()
    {
        Transform wave = GeneralFuncs.FindInactive("2 - Crusher Hallway/Enemies/Wave 1");
        ActivateArena arena = GeneralFuncs.FindInactive("2 - Crusher Hallway/FightTrigger").GetComponent<ActivateArena>();
        Door door2A = GeneralFuncs.FindDoor("Door (Large) With Controllers (1)/Door (Large)");
        Door door3A = GeneralFuncs.FindDoor("Door (Large) With Controllers (2)/Door (Large)");
        Door[] doorsToLock = [ door2A, door3A ];
        // Concat builds a new array rather than changing the old one, so the result is assigned
        // back; it throws if arena.doors is null.
        arena.doors = arena.doors.Concat(doorsToLock).ToArray();

        // Called before the AddEnemy calls below, so whatever it does to the wave's current
        // contents does not reach the enemies added afterwards.
        WaveFuncs.ClearWave(wave, null, [ arena ]);

        EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Providence"], new Vector3(0f, 0f, 70f), GeneralFuncs.Quat_0, null, [ arena ]);
        // Every enemy in this wave except the Providence is wrapped with AddStopper.
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Cerberus"], new Vector3(0f, -10f, 119f), GeneralFuncs.Quat_180, null, [ arena ]));

        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Drone"], new Vector3(0f, 7f, 72f), GeneralFuncs.Quat_0, null, [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Drone"], new Vector3(0f, 7f, 92f), GeneralFuncs.Quat_0, null, [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Drone"], new Vector3(0f, 7f, 112f), GeneralFuncs.Quat_180, null, [ arena ]));

        // Built after the five enemies, on the same wave object; it receives the same two doors
        // the arena now locks, with door3A as its forward door.
        WaveFuncs.AddActivation(wave, doorsToLock, door3A, true, 5);

        // Same FightTrigger object found at the top. Its x and y scale are tripled and z doubled,
        // so a local scale of (2, 4, 10) becomes (6, 12, 20).
        Transform arenaTrigger = GeneralFuncs.FindInactive("2 - Crusher Hallway/FightTrigger").transform;
        Vector3 triggerScale = arenaTrigger.localScale;
        arenaTrigger.localScale = new Vector3(triggerScale.x * 3, triggerScale.y * 3, triggerScale.z * 2);
    }

    /// <summary>
    /// Rebuilds the blood room as three linked stages. Wave 1 holds a Cerberus statue and a Virtue
    /// counted by door2Activator, and a new Deathcatcher group has its own activator. A third
    /// group, wave3, reaches door4Activator only through death markers on both of those activators.
    /// door4Activator ends up holding the room's exit doors, while door2Activator is stripped of
    /// its door settings.
    /// </summary>
    public static void BloodFallRoom()
    {
        Transform enemies = GeneralFuncs.FindInactive("3 - Blood Room/3 Stuff/Enemies");
        Transform wave1 = enemies.Find("Wave 1");
        ActivateArena arena1 = ArenaFuncs.GetArena(enemies, "ArenaTrigger");
        ActivateArena arena2 = ArenaFuncs.GetArena(enemies, "ArenaTrigger (1)");
        ActivateNextWave door2Activator = wave1.GetComponent<ActivateNextWave>();
        Door door4 = GeneralFuncs.FindDoor("Door (Large) With Controllers (9)/Door (Large)");
        Door door3B = GeneralFuncs.FindDoor("Door (Large) With Controllers (2)/Door (Large)");
        Door[] doorsToLock = [ door3B, door4 ];
        GameObject level4 = GeneralFuncs.FindInactive("5 - Crusher Tutorial").gameObject;
        // door4 and, below, door2 both get the crusher tutorial room appended to activatedRooms.
        door4.activatedRooms = door4.activatedRooms.Concat([ level4 ]).ToArray();

        // Replaces rather than extends arena1's door list, so it holds only door3B and door4.
        arena1.doors = doorsToLock;
        Door door2 = GeneralFuncs.FindDoor("4 - Swordsmachine Hallway/Door (Large) With Controllers (10)/Door (Large)");
        door2.activatedRooms = door2.activatedRooms.Concat([ level4 ]).ToArray();
        arena2.onlyWave = false;
        WaveFuncs.ClearWave(wave1, null, [ arena1 ]);

        // The Deathcatcher gets a wave object of its own with a door-less activator, and is given
        // that activator plus arena1. canRespawnIdols is then cleared on it.
        Transform deathcatcherWave = GeneralFuncs.MakeEmpty(enemies, "Deathcatcher").transform;
        ActivateNextWave deathcatcherActivation = WaveFuncs.AddActivation(deathcatcherWave, [], null, false, 0);
        NemesisEnemy deathcatcher = EnemyFuncs.AddEnemy(deathcatcherWave, LevelAssets.Enemies["Deathcatcher"], new Vector3(30f, -30f, 142f), Quaternion.Euler(45, 270, 0f), [ deathcatcherActivation ], [ arena1 ]);
        deathcatcher.eid.dcatch.canRespawnIdols = false;

        NemesisEnemy cerberusStatue = EnemyFuncs.AddCerberusStatue(wave1, new Vector3(-27.4055f, -7.2594f, 143.2597f), GeneralFuncs.Quat_90, [ door2Activator ], [ arena1 ], 1.25f, true);
        NemesisEnemy virtue = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(20f, -5f, 143f), GeneralFuncs.Quat_270, [ door2Activator ], [ arena1 ]);
        EnemyFuncs.AddStopper(virtue);
        // The condition reuses the point the Virtue was spawned at, (20, -5, 143), so the spawn
        // position and this point must be changed together.
        EnemyFuncs.AddTeleportOnCondition(virtue).AddCondition(new Vector3(20, -5, 143), true).AddAxis(virtue.transform, 'y', -25, false);

        // These run after both wave-1 enemies were registered with door2Activator, so they
        // override anything left in these fields. The lastWave flag, door list and forward door
        // are cleared because the room's doors move to door4Activator below. enemyCount is set to
        // 2 to match the statue and the Virtue.
        door2Activator.lastWave = false;
        door2Activator.doors = [];
        door2Activator.doorForward = null;
        door2Activator.enemyCount = 2;

        // One HP activator is made per wave-1 enemy, and the pair is handed to every idol and face
        // in wave3 below.
        ActivateNextWaveHP door2HP1 = WaveFuncs.AddActivationHP(wave1, 11, cerberusStatue, []);
        ActivateNextWaveHP door2HP2 = WaveFuncs.AddActivationHP(wave1, 5, virtue, []);
        ActivateNextWaveHP[] door2HPs = [ door2HP1, door2HP2 ];

        Transform statue = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/Decorations/Statue");
        statue.gameObject.SetActive(false);

        // AlwaysLookAtCamera is disabled before the model's local rotation is set to Quat_0. The
        // whole Deathcatcher is then scaled by 1.25, so a unit scale becomes (1.25, 1.25, 1.25).
        Transform model = deathcatcher.transform.Find("Model");
        model.GetComponent<AlwaysLookAtCamera>().enabled = false;
        model.localRotation = GeneralFuncs.Quat_0;

        deathcatcher.transform.localScale = 1.25f * Vector3.one;

        // Built last because its activator collects the exit doors: door3B and door4 from
        // doorsToLock, then door2 appended, with door4 as the forward door.
        Transform wave3 = GeneralFuncs.MakeEmpty(enemies, "Bitches").transform;
        ActivateNextWave door4Activator = WaveFuncs.AddActivation(wave3, doorsToLock, door4, true, 0);
        door4Activator.doors = door4Activator.doors.Concat([ door2 ]).ToArray();

        // Both earlier activators are tied through death markers to door4Activator, so the wave-1
        // stage and the Deathcatcher stage both lead into the exit activator.
        WaveFuncs.AddDeathMarker(wave3, door2Activator, [ door4Activator ]);
        WaveFuncs.AddDeathMarker(wave3, deathcatcherActivation, [ door4Activator ]);

        // Unlike the enemies above, these four get no arena; they are given deathcatcherActivation
        // and both HP activators instead.
        NemesisEnemy idol1 = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Idol"], new Vector3(-45, -3, 133), GeneralFuncs.Quat_90, [ door4Activator ], [ deathcatcherActivation ], door2HPs);
        NemesisEnemy idol2 = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Idol"], new Vector3(-45, -3, 153), GeneralFuncs.Quat_90, [ door4Activator ], [ deathcatcherActivation ], door2HPs);
        NemesisEnemy mf1 = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["MaliciousFace"], new Vector3(3, -10, 133), GeneralFuncs.Quat_270, [ door4Activator ], [ deathcatcherActivation ], door2HPs);
        NemesisEnemy mf2 = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["MaliciousFace"], new Vector3(3, -10, 153), GeneralFuncs.Quat_270, [ door4Activator ], [ deathcatcherActivation ], door2HPs);
        // Each face is paired with the idol at the same z: mf1 with idol1 at z 133, and mf2 with
        // idol2 at z 153.
        EnemyFuncs.SetIdolTarget(mf1, idol1);
        EnemyFuncs.SetIdolTarget(mf2, idol2);
    }

    /// <summary>
    /// Switches off the swordsmachine encounters and alternate-path switches from room 3B to 8B. It
    /// deactivates their objects and removes GoreZone and ObjectActivator components from several
    /// of them. Object.Destroy on a component removes only that component, at the end of the
    /// current frame, and leaves its GameObject in the scene.
    /// </summary>
    public static void RemoveSwordsmachine()
    {
        // 3B swordsmachine
        Transform enemyContainer = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/3B - Infight Area/Bonus Area/3B Enemies");
        enemyContainer.gameObject.SetActive(false);

        Transform goreZone = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/3B - Infight Area/Bonus Area/FakeGore");
        Object.Destroy(goreZone.GetComponent<GoreZone>());

        // 3B back room
        Transform room = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/3B - Infight Area/Alt Room Changer");
        room.gameObject.SetActive(false);

        // 4B alt
        Transform room4 = GeneralFuncs.FindInactive("7 - Crusher Hallway/Alt Path Updater");
        room4.gameObject.SetActive(false);

        // 4 First room
        Transform room1 = GeneralFuncs.FindInactive("4 - Swordsmachine Hallway/Invisible Wall");
        room1.gameObject.SetActive(false);

        // 4 Middle room
        Transform room2 = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/Swordsmachine Trigger");
        room2.gameObject.SetActive(false);

        // 4B back
        Transform room3 = GeneralFuncs.FindInactive("4B - Hallway/4B Nonstuff/4B Contents (2)");
        room3.gameObject.SetActive(false);

        // Found by the same path as room3 above, so this removes the GoreZone from the object just
        // deactivated; the 5B lookup below follows the same pattern.
        Transform goreZone4B = GeneralFuncs.FindInactive("4B - Hallway/4B Nonstuff/4B Contents (2)");
        Object.Destroy(goreZone4B.GetComponent<GoreZone>());

        // 5B fake enemies
        Transform fakeEnemies = GeneralFuncs.FindInactive("5B - Secret Arena/5B Nonstuff/Fake Enemies (1)");
        fakeEnemies.gameObject.SetActive(false);

        Transform goreZone5B = GeneralFuncs.FindInactive("5B - Secret Arena/5B Nonstuff/Fake Enemies (1)");
        Object.Destroy(goreZone5B.GetComponent<GoreZone>());

        // 7 wave 2
        Transform wave2Trigger = GeneralFuncs.FindInactive("7 - Crusher Hallway/7 Contents/Enemies/Wave 2 Trigger");
        wave2Trigger.gameObject.SetActive(false);

        // 7 invis wall
        Transform invisWall7 = GeneralFuncs.FindInactive("7 - Crusher Hallway/7 Nonstuff/Invisible Wall");
        invisWall7.gameObject.SetActive(false);

        // 8B Contents
        Transform room8B = GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/8B Contents");
        room8B.gameObject.SetActive(false);

        Transform room8BAlt = GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/8B Contents Alt");
        room8BAlt.gameObject.SetActive(false);
        Object.Destroy(room8BAlt.GetComponentInChildren<GoreZone>());

        // Alt path triggers 8B
        Object.Destroy(GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/Alt Changer").GetComponent<ObjectActivator>());
        Object.Destroy(GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/Alt Changer 2").GetComponent<ObjectActivator>());
        Object.Destroy(GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/Alt Changer Disabler").GetComponent<ObjectActivator>());
    }

    /// <summary>
    /// Places a red-skull altar in the swordsmachine hallway and passes it the door found at the
    /// (14) controller path.
    /// </summary>
    public static void SidePathSplit()
    {
        Transform room4 = GeneralFuncs.FindInactive("4 - Swordsmachine Hallway").transform;
        Door door6A = GeneralFuncs.FindDoor("Door (Large) With Controllers (14)/Door (Large)");

        ObjectFuncs.PlaceAltar(ItemType.SkullRed, room4, false, new Vector3(15, -10, 183), GeneralFuncs.Quat_90, [ door6A ]);
    }

    /// <summary>
    /// Builds two fights in the 3B infight area under new containers. The first pair of waves
    /// starts from its own trigger. The "GoBack" pair starts from a trigger that is created
    /// inactive and is listed in the skull trigger's ObjectActivator. Both pairs use door6A and
    /// door6B through their arenas and final activators.
    /// </summary>
    public static void SidePathInfightRoom()
    {
        Transform infightRoom = GeneralFuncs.FindInactive("3 - Blood Room/3 Nonstuff/3B - Infight Area/Bonus Area");
        ObjectManipulationFuncs.FixCollisions(infightRoom);
        Transform container = GeneralFuncs.MakeEmpty(infightRoom, "NemesisStuff").transform;
        container.GetOrAddComponent<GoreZone>();

        Transform wave1 = GeneralFuncs.MakeEmpty(container, "Wave 1").transform;
        Door door6A = GeneralFuncs.FindDoor("Door (Large) With Controllers (12)/Door (Large)");
        Door door6B = GeneralFuncs.FindDoor("Door (Large) With Controllers (13)/Door (Large)");
        Door[] door6s = [ door6A, door6B ];

        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
        // door6s is appended here, before the RedSkull checkpoint below is built from this same
        // list, so both checkpoints include the two doors.
        checkpoint.doorsToUnlock = checkpoint.doorsToUnlock.Concat(door6s).ToArray();

        GameObject startArena = ArenaFuncs.MakeTrigger(container, "Wave 1", new Vector3(-60, -4, 163), new Vector3(-80, 5, 183));
        ActivateArena arena = ArenaFuncs.AddArena(startArena, door6s, false);
        // Created before the wave's enemies, but its count is set only after them, so 1 replaces
        // whatever was stored earlier. The second wave's enemies list this activator.
        ActivateNextWave wave2Activation = WaveFuncs.AddActivation(wave1, [], null, false, 0);

        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-44.5f, -5, 168), GeneralFuncs.Quat_270, [], [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-94.5f, -5, 168), GeneralFuncs.Quat_90, [], [ arena ]));
        // The stand-less rocket launcher is shrunk to three quarters, so a unit scale becomes 0.75
        // on each axis.
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-69, 2, 177.5f), GeneralFuncs.Quat_90, [], [ arena ]).transform.localScale *= 0.75f;

        ActivateNextWave infightActivation = WaveFuncs.AddActivation(wave1, [], null, false, 3);
        wave2Activation.enemyCount = 1;

        Transform wave2 = GeneralFuncs.MakeEmpty(container, "Wave 2").transform;
        // endArena holds both door6 doors with door6B forward, and the death marker links
        // infightActivation to it.
        ActivateNextWave endArena = WaveFuncs.AddActivation(wave2, door6s, door6B, true, 0);
        WaveFuncs.AddDeathMarker(wave2, infightActivation, [ endArena ]);

        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-92, 3, 177), GeneralFuncs.Quat_0, [endArena], [ wave2Activation ]);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-46, 3, 177), GeneralFuncs.Quat_180, [endArena], [ wave2Activation ]);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(-51.5f, -3, 178.5f), GeneralFuncs.Quat_270, [endArena], [ wave2Activation ]);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(-51.5f, -3, 167.5f), GeneralFuncs.Quat_270, [endArena], [ wave2Activation ]);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(-87.5f, -3, 167.5f), GeneralFuncs.Quat_90, [endArena], [ wave2Activation ]);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(-87.5f, -3, 178.5f), GeneralFuncs.Quat_90, [endArena], [ wave2Activation ]);

        // The first container is kept because container is reused for the GoBack fight, and the
        // final AddInheritedRoomToCheckpoint call must receive the first one.
        Transform firstContainer = container;
        container = GeneralFuncs.MakeEmpty(infightRoom, "NemesisStuff GoBack").transform;
        container.GetOrAddComponent<GoreZone>();

        Transform wave4 = GeneralFuncs.MakeEmpty(container, "GoBack Wave 1").transform;
        // Uses the same two points as the first start trigger but is created inactive; the skull
        // trigger's ObjectActivator lists it as the object to activate.
        GameObject startArena4 = ArenaFuncs.MakeTrigger(container, "GoBack Wave 1", new Vector3(-60, -4, 163), new Vector3(-80, 5, 183));
        startArena4.SetActive(false);

        GameObject skullTrigger = ArenaFuncs.MakeTrigger(container, "Skull", new Vector3(-98, -5, 180), new Vector3(-108, 5, 198));
        ObjectActivator skullActivator = ObjectActivatorFuncs.AddObjectActivator(skullTrigger, ObjectActivatorFuncs.MakeUltrakillEvent([ startArena4 ]));
        
        // Placed at (-103, -5, 185), between the skull trigger's two points. It reuses the main
        // checkpoint's door list, which already contains door6s, and lists the GoBack container as
        // its room.
        CheckPoint redSkullCheckpoint = CheckpointFuncs.MakeCheckpoint("RedSkull", new Vector3(-103, -5, 185), GeneralFuncs.Quat_180, infightRoom.gameObject,
         checkpoint.doorsToUnlock, [ container.gameObject ], []);
        ActivateArena arena4 = ArenaFuncs.AddArena(startArena4, door6s, false);
        ActivateNextWave wave5 = WaveFuncs.AddActivation(wave4, [], null, false, 0);

        NemesisEnemy idol1 = EnemyFuncs.AddEnemy(wave4, LevelAssets.Enemies["Idol"], new Vector3(-49.25f, -4, 181.25f), GeneralFuncs.Quat_270, [ wave5 ], [arena4]);
        NemesisEnemy idol2 = EnemyFuncs.AddEnemy(wave4, LevelAssets.Enemies["Idol"], new Vector3(-89.5f, -4, 164.25f), GeneralFuncs.Quat_90, [ wave5 ], [arena4]);
        NemesisEnemy mv1 = EnemyFuncs.AddEnemy(wave4, LevelAssets.Enemies["Providence"], new Vector3(-47, 0, 173), GeneralFuncs.Quat_270, [ wave5 ], [arena4]);
        NemesisEnemy mv2 = EnemyFuncs.AddEnemy(wave4, LevelAssets.Enemies["Virtue"], new Vector3(-93, 0, 173), GeneralFuncs.Quat_90, [ wave5 ], [arena4]);

        EnemyFuncs.AddStopper(mv1);
        EnemyFuncs.AddStopper(mv2);
        // Each pairing crosses the room: mv2 at x -93 gets idol1 at x -49.25, and mv1 at x -47
        // gets idol2 at x -89.5.
        EnemyFuncs.SetIdolTarget(mv2, idol1);
        EnemyFuncs.SetIdolTarget(mv1, idol2);

        Transform wave6 = GeneralFuncs.MakeEmpty(container, "GoBack Wave 2").transform;
        // wave7 ends the GoBack fight with both door6 doors and door6A forward. The two
        // Mindflayers list it and wave5, and each is scaled to 0.85.
        ActivateNextWave wave7 = WaveFuncs.AddActivation(wave6, door6s, door6A, true, 0);

        EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["Mindflayer"], new Vector3(-51.5f, 0, 173), GeneralFuncs.Quat_270, [ wave7 ], [ wave5 ]).transform.localScale *= 0.85f;
        EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["Mindflayer"], new Vector3(-87, 0, 173), GeneralFuncs.Quat_90, [ wave7 ], [ wave5 ]).transform.localScale *= 0.85f;

        // Called after both fights exist, with only the first container; the GoBack container is
        // already listed by the RedSkull checkpoint.
        CheckpointFuncs.AddInheritedRoomToCheckpoint(firstContainer, checkpoint);
    }

    public static void SidePathCorridor()
    {
        Transform room = GeneralFuncs.FindInactive("4B - Hallway/4B Nonstuff");
        // A second red-skull altar, in the 4B hallway; unlike the SidePathSplit altar, it passes
        // true and no door list.
        ObjectFuncs.PlaceAltar(ItemType.SkullRed, room, true, new Vector3(-45, -11, 193), GeneralFuncs.Quat_180);
    }

    public static void CrusherTutorial()
    {
        Transform room = GeneralFuncs.FindInactive("5 - Crusher Tutorial/5 Contents");
        Transform wave = room.Find("Enemies");
        ActivateArena arena = ArenaFuncs.GetArena(room, "Cube (1)");
        Door door3A = GeneralFuncs.FindDoor("Door (Large) With Controllers (15)/Door (Large)");

        // Harmony's AddToArray returns a new array with the hallway appended, so the result is
        // assigned back to activatedRooms.
        door3A.activatedRooms = door3A.activatedRooms.AddToArray(GeneralFuncs.FindInactive("4 - Swordsmachine Hallway").gameObject);

        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
        
        WaveFuncs.ClearWave(wave, null, [ arena ]);
        NemesisEnemy power = EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Power"], new Vector3(15, -6.2f, 220), GeneralFuncs.Quat_180, null, [ arena ]);
        power.transform.localScale *= 0.85f;
        // The generic argument matches the Power asset spawned above, and the enemy is also shrunk
        // to 0.85 of its scale.
        EnemyFuncs.RemoveEnemyLogic<Power>(power);

        // ??= keeps an existing onRestart event and its listeners, and only creates one when none
        // is set.
        checkpoint.onRestart ??= new UnityEvent();
        // The lambda looks the room up each time the event fires, rather than holding a reference
        // taken now.
        checkpoint.onRestart.AddListener(() => GeneralFuncs.FindInactive("5 - Crusher Tutorial").gameObject.SetActive(true));
        // room.parent is the "5 - Crusher Tutorial" object, because room was found at its "5
        // Contents" child path.
        CheckpointFuncs.UpdateRoomInCheckpoint(room.parent, checkpoint);
    }

    /// <summary>
    /// Turns the crusher arena's second wave into three Virtues followed by a single MaliciousFace
    /// stage. The original wave activator, maurice, stays on the Virtues but hands its doors to
    /// mauriceActivation in a new "Maurice" group.
    /// </summary>
    public static void CrusherRoom()
    {
        Transform room = GeneralFuncs.FindInactive("6 - Crusher Arena/6 Contents/Enemies");
        Transform wave = room.Find("Wave 2");
        ActivateArena arena = ArenaFuncs.GetArena(room, "Trigger");
        ActivateNextWave maurice = wave.GetComponent<ActivateNextWave>();
        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

        // The doors and forward door are read before they are cleared below; reading them
        // afterwards would give empty values to mauriceActivation.
        Door[] doorsToLeever = maurice.doors;
        Door doorForward = maurice.doorForward;

        maurice.lastWave = false;
        maurice.doors = [];
        maurice.doorForward = null;

        WaveFuncs.ClearWave(wave, [ maurice ], [ arena ]);

        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Virtue"], new Vector3(6, 3, 244), GeneralFuncs.Quat_180, [ maurice ], [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Virtue"], new Vector3(24, 3, 244), GeneralFuncs.Quat_180, [ maurice ], [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Virtue"], new Vector3(15, 3, 254), GeneralFuncs.Quat_180, [ maurice ], [ arena ]));
        // Added after the three Virtues; the MaliciousFace below lists it.
        ActivateNextWave wave2Turnoff = WaveFuncs.AddActivation(wave, [], null, false, 1, null, false, true);

        Transform mauriceRoom = GeneralFuncs.MakeEmpty(room, "Maurice").transform;

        ActivateNextWave mauriceActivation = WaveFuncs.AddActivation(mauriceRoom, doorsToLeever, doorForward, true, 0);
        // The death marker links maurice to mauriceActivation inside the new group.
        WaveFuncs.AddDeathMarker(mauriceRoom, maurice, [ mauriceActivation ]);

        NemesisEnemy maurice2 = EnemyFuncs.AddEnemyNoTrigger(mauriceRoom, LevelAssets.Enemies["MaliciousFace"], new Vector3(15, -10, 234), GeneralFuncs.Quat_0, [ mauriceActivation ], [ wave2Turnoff ]);
        EnemyFuncs.AddStopper(maurice2);

        CheckpointFuncs.UpdateRoomInCheckpoint(room.parent, checkpoint);
    }

    /// <summary>
    /// Swaps the crusher hallway's first wave for a Gutterman and a Schism, both with stoppers, and
    /// re-registers the room with the main checkpoint.
    /// </summary>
    public static void CrusherCorridor()
    {
        Transform room = GeneralFuncs.FindInactive("7 - Crusher Hallway/7 Contents/Enemies");
        Transform wave = room.Find("Wave 1");
        ActivateArena arena = ArenaFuncs.GetArena(room, "Wave 1 Trigger");
        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

        WaveFuncs.ClearWave(wave, null, [ arena ]);

        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Gutterman"], new Vector3(-50, -11, 277), GeneralFuncs.Quat_90, null, [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["Schism"], new Vector3(-45, -10.9f, 282), GeneralFuncs.Quat_90, null, [ arena ]));

        CheckpointFuncs.UpdateRoomInCheckpoint(room.parent, checkpoint);
    }

    /// <summary>
    /// Locks doors 7B and 9A and gives the four-way junction its own checkpoint. Both doors are
    /// first removed from the unlock lists of four existing checkpoints, then locked. The secret
    /// arena room is taken off the red-skull and main checkpoints and listed by the new FourWay
    /// checkpoint instead.
    /// </summary>
    public static void FourWayRoom()
    {
        Transform room = GeneralFuncs.FindInactive("7 - Crusher Hallway/7 Contents");
        GameObject room8 = GeneralFuncs.FindInactive("5B - Secret Arena/5B Contents").gameObject;

        Door door7B = GeneralFuncs.FindDoor("Door (Large) With Controllers (5)/Door (Large)");
        Door door9A = GeneralFuncs.FindDoor("Door (Large) With Controllers (3)/Door (Large)");
        Door door8A = GeneralFuncs.FindDoor("Door (Large) With Controllers (4)/Door (Large)");
        Door door8B = GeneralFuncs.FindDoor("Door (Large) With Controllers (7)/Door (Large)");
        Door door9B = GeneralFuncs.FindDoor("Door (Large) With Controllers (11)/Door (Large)");

        CheckPoint redSkull = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
        // Where drops every entry equal to either door, duplicates included, and ToArray gives a
        // new array to assign back.
        redSkull.doorsToUnlock = redSkull.doorsToUnlock.Where(door => door != door7B && door != door9A).ToArray();
        redSkull.roomsToInherit.Remove(room8);
        CheckpointFuncs.AddCheckpointConstantOff(redSkull.gameObject, redSkull);

        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
        checkpoint.doorsToUnlock = checkpoint.doorsToUnlock.Where(door => door != door7B && door != door9A).ToArray();
        // The main checkpoint loses both the secret arena and this 7 Contents room.
        checkpoint.rooms = [.. checkpoint.rooms.Where(obj => obj != room8 && obj != room.gameObject)];

        CheckPoint checkpointDimmed = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
        checkpointDimmed.doorsToUnlock = checkpointDimmed.doorsToUnlock.Where(door => door != door7B && door != door9A).ToArray();

        CheckPoint nemesis = CheckpointFuncs.FindCheckpoint("CheckpointNemesis RedSkull");
        nemesis.doorsToUnlock = nemesis.doorsToUnlock.Where(door => door != door7B && door != door9A).ToArray();

        // Locked after the four unlock lists above have been filtered, so none of those
        // checkpoints names these doors any more.
        door7B.Lock();
        door9A.Lock();

        CheckPoint fourWayCheckpoint = CheckpointFuncs.MakeCheckpoint("FourWay", new Vector3(-45, -11, 269), GeneralFuncs.Quat_180, room.parent.gameObject,
         [ door8A, door8B, door9B ], [ room8 ], []);
        // Assigning a new UnityEvent discards any existing onRestart listeners, unlike the ??= in
        // CrusherTutorial, so UndimLightsOnCheckpoint is the only listener after this.
        fourWayCheckpoint.onRestart = new UnityEvent();
        fourWayCheckpoint.onRestart.AddListener(UndimLightsOnCheckpoint);

        // The locker object is a child of door8B and is switched on by an ObjectActivator on the
        // checkpoint's Hitbox child. This relies on MakeCheckpoint producing a child named Hitbox,
        // because Transform.Find returns null when there is none.
        GameObject doorSetInteractable = GeneralFuncs.MakeEmpty(door8B.transform, "DoorConstantLocker");
        ObjectActivatorFuncs.AddDoorConstantLocker(doorSetInteractable, door8B, true);
        ObjectActivatorFuncs.AddObjectActivator(fourWayCheckpoint.transform.Find("Hitbox").gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: [ doorSetInteractable ]));

        Breakable breakable1 = GeneralFuncs.FindInactive("9B - Swordsmachine Arena Hallway/9B Nonstuff/Vent").GetComponent<Breakable>();
        Breakable breakable2 = GeneralFuncs.FindInactive("9B - Swordsmachine Arena Hallway/9B Nonstuff/Vent (1)").GetComponent<Breakable>();
        // Removing the Breakable components leaves both vents in place.
        Object.Destroy(breakable1);
        Object.Destroy(breakable2);
    }

    /// <summary>
    /// Finds the first LightManipulator, inactive ones included, such as the LightMan object
    /// WickedRoom creates inactive. It calls DimLights(true) only when dimmedCounter is above zero,
    /// then deactivates the manipulator. The result is used without a null check, so a
    /// LightManipulator must exist.
    /// </summary>
    public static void UndimLightsOnCheckpoint()
    {
        LightManipulator lightManipulator = Object.FindFirstObjectByType<LightManipulator>(FindObjectsInactive.Include);
        if (lightManipulator.dimmedCounter > 0) lightManipulator.DimLights(true);
        lightManipulator.gameObject.SetActive(false);
    }

    public static void SecretTerminal()
    {
        Transform room = GeneralFuncs.FindInactive("7B - Bonus Platforming").transform;
        string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 2.2:</color>\r\n<align=\"justified\">This mod got way too complicated when I started trying to do more than just spawning enemies\r\n\r\nCount your days Hakita";
        // Passing true also searches inactive children, so the scrolling text is found even when
        // its object starts disabled.
        SimpleScrollingText terminal = ObjectFuncs.PlaceTerminalTestament(room, text, new Vector3(-45, -1, 383), Quaternion.Euler(0, 180, 180)).GetComponentInChildren<SimpleScrollingText>(true);
        // The activator is made a child of the terminal's text object and is linked to that text
        // by AddScrollingTextActivator.
        GameObject scrollingTextActivator = GeneralFuncs.MakeEmpty(terminal.transform, "SimpleScrollingTextActivator");

        ObjectFuncs.AddScrollingTextActivator(scrollingTextActivator, terminal);
        // The text activator is listed to activate on success, so the terminal starts scrolling
        // once the red skull is placed.
        ObjectFuncs.PlaceAltar(ItemType.SkullRed, room, false, new Vector3(-45, 10, 374), Quaternion.Euler(0, 90, 270), activateOnSuccess: [ scrollingTextActivator ]);
    }

    /// <summary>
    /// Builds the secret arena as a timed sequence. The tesla coils' Activated object lists
    /// powerZone, whose arena locks doors 8A and 8B around a single PowerEffect. powerActivation
    /// lists three dormant activators: one for the shutdown sound player, one for LightMan together
    /// with the Dimmed checkpoint's turn-on object, and one for virtueZone, where the idol and
    /// Virtue stage ends through door8A. Finally, every door is made to activate the 5B room.
    /// </summary>
    public static void WickedRoom()
    {
        Transform room = GeneralFuncs.FindInactive("5B - Secret Arena/5B Contents");

        Door door8A = GeneralFuncs.FindDoor("Door (Large) With Controllers (4)/Door (Large)");
        Door door8B = GeneralFuncs.FindDoor("Door (Large) With Controllers (7)/Door (Large)");
        Door door9B = GeneralFuncs.FindDoor("Door (Large) With Controllers (5)/Door (Large)");
        Door[] doorsToLock = [ door8A, door8B ];
        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("CheckpointNemesis FourWay");

        // Instantiated at a world position first; SetParent keeps world position by default, so
        // the coils stay at (-45, -11, 244) after moving under the room.
        Transform tesla = Object.Instantiate(LevelAssets.Objects["TeslaCoils"], new Vector3(-45, -11, 244), GeneralFuncs.Quat_0).transform;
        tesla.SetParent(room);

        // Created inactive; the tesla coils' ObjectActivator below is where it gets listed for
        // activation.
        GameObject powerZone = ArenaFuncs.MakeTrigger(room, "Power", new Vector3(-60, 20, 256), new Vector3(-30, -10, 216));
        powerZone.SetActive(false);

        ObjectActivator teslaActivator = tesla.Find("Activated").GetComponent<ObjectActivator>();
        teslaActivator.events.toActivateObjects = teslaActivator.events.toActivateObjects.Concat([ powerZone ]).ToArray();

        // Created with forceOff set; ActivateCheckpointDimmed later calls SetForceOff(false) on
        // the checkpoint looked up as "CheckpointNemesis Dimmed".
        CheckPoint idolPhaseCheckpoint = CheckpointFuncs.MakeCheckpoint("Dimmed", new Vector3(-48.5f, -11, 193), GeneralFuncs.Quat_270, GeneralFuncs.FindInactive("4B - Hallway").gameObject,
         [ door9B ], [], [], forceOff: true);
        ObjectManipulationFuncs.DontManipulateLights(idolPhaseCheckpoint.transform);
        GameObject virtueZone = ArenaFuncs.MakeTrigger(room, "Virtues", new Vector3(-60, 20, 256), new Vector3(-30, -10, 216));
        virtueZone.SetActive(false);
        // virtueZone is built from the same two points as powerZone but doubled in scale, so a
        // unit trigger becomes 2 by 2 by 2.
        virtueZone.transform.localScale *= 2;
        ObjectActivatorFuncs.AddObjectActivator(virtueZone, ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: [ virtueZone ]), 0.5f);
        WaveFuncs.AddActivation(virtueZone.transform, [ door8B ], door8B, true, 0, null, true, true);
        ObjectActivatorFuncs.AddHudMessage(virtueZone, "Oh no I better start running!");

        GameObject soundPlayerActivator = GeneralFuncs.MakeEmpty(room, "SoundPlayerActivator");
        soundPlayerActivator.SetActive(false);

        // A null parent leaves the sound player at the scene root, outside the 5B room; the
        // LightMan object below is placed the same way.
        GameObject soundPlayer = GeneralFuncs.MakeEmpty(null, "SoundPlayer");
        soundPlayer.SetActive(false);
        AudioSource soundSource = soundPlayer.AddComponent<AudioSource>();
        GeneralFuncs.PlayAudioOnEnable(soundPlayer, soundSource);
        soundSource.clip = LevelAssets.AudioClips["Shutdown"];
        soundSource.SetSpatialBlend(0);
        
        // The three activator objects start inactive and are only listed in powerActivation's
        // toActivate array below. The values passed to them rise as 2, 3.5 and 5 in the order
        // sound, lights, virtues.
        ObjectActivator soundActivator = ObjectActivatorFuncs.AddObjectActivator(soundPlayerActivator,
         ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: [ soundPlayer ]), 2, true, true);

        GameObject lightManipulatorActivator = GeneralFuncs.MakeEmpty(room, "LightManActivator");
        lightManipulatorActivator.SetActive(false);

        GameObject lightManipulator = GeneralFuncs.MakeEmpty(null, "LightMan");
        lightManipulator.SetActive(false);
        LightManipulator lightManipulatorComponent = lightManipulator.AddComponent<LightManipulator>();
        lightManipulatorComponent.Configure(0.125f, true, true);

        // The turn-on object is listed by the same activator as LightMan, so the Dimmed checkpoint
        // and the light manipulator are switched on together.
        GameObject checkpointTurnOn = ObjectActivatorFuncs.AddCheckpointTurnOn(idolPhaseCheckpoint);

        ObjectActivator lightActivator = ObjectActivatorFuncs.AddObjectActivator(lightManipulatorActivator,
         ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: [ lightManipulator, checkpointTurnOn ]), 3.5f, true, true);
        
        GameObject virtueActivator = GeneralFuncs.MakeEmpty(room, "VirtueActivator");
        virtueActivator.SetActive(false);

        ObjectActivator idolPhaseActivator = ObjectActivatorFuncs.AddObjectActivator(virtueActivator,
         ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: [ virtueZone ]), 5, true, true);

        Transform wave1 = GeneralFuncs.MakeEmpty(room, "Wave 1").transform;
        ActivateArena arena1 = ArenaFuncs.AddArena(powerZone, doorsToLock, false);
        // Passing the three ObjectActivator GameObjects here is the link from this wave to the
        // sound, light and virtue steps.
        ActivateNextWave powerActivation = WaveFuncs.AddActivation(wave1, [ door9B ], null, true, 0, [ soundActivator.gameObject, lightActivator.gameObject, idolPhaseActivator.gameObject ], false, true);
        NemesisEnemy power = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["PowerEffect"], new Vector3(-45, 3, 236), GeneralFuncs.Quat_0, [ powerActivation ], [ arena1 ]);

        EnemyFuncs.AddPowerStayClose(power, 18.5f);

        // Idols and Virtues sit in separate wave objects with their own activators, and both
        // activators name door8A.
        ActivateArena arena2 = ArenaFuncs.AddArena(virtueZone, [], true);
        Transform wave2idols = GeneralFuncs.MakeEmpty(room, "Wave 2 idols").transform;
        ActivateNextWave idolActivation = WaveFuncs.AddActivation(wave2idols, [ door8A ], door8A, false, 2, null, false, true);
        Transform wave2 = GeneralFuncs.MakeEmpty(room, "Wave 2").transform;
        ActivateNextWave idolActivation2 = WaveFuncs.AddActivation(wave2, [ door8A ], door8A, true, 2);

        NemesisEnemy idol1 = EnemyFuncs.AddEnemy(wave2idols, LevelAssets.Enemies["Idol"], new Vector3(-45, -11, 274.5f), GeneralFuncs.Quat_90, [], [ arena2 ]);
        NemesisEnemy idol2 = EnemyFuncs.AddEnemy(wave2idols, LevelAssets.Enemies["Idol"], new Vector3(-45, -11, 279.5f), GeneralFuncs.Quat_90, [], [ arena2 ]);
        NemesisEnemy virtue1 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Virtue"], new Vector3(-45, 5, 253.5f), GeneralFuncs.Quat_180, [], [ arena2 ]);
        NemesisEnemy virtue2 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Virtue"], new Vector3(-45, 8, 221), GeneralFuncs.Quat_180, [], [ arena2 ]);

        // Each Virtue is paired with one idol at x -45: idol1 is 21 units past virtue1 along z
        // (274.5 against 253.5), and idol2 is 58.5 units past virtue2 (279.5 against 221).
        EnemyFuncs.SetIdolTarget(virtue1, idol1);
        EnemyFuncs.SetIdolTarget(virtue2, idol2);

        Breakable bigBreakable1 = GeneralFuncs.FindInactive("5B - Secret Arena/5B Contents/Cube").GetComponent<Breakable>();
        Object.Destroy(bigBreakable1);
        GameObject room8B = GeneralFuncs.FindInactive("5B - Secret Arena").gameObject;
        // Every Door in the scene, inactive ones included, gets the 5B root appended to
        // activatedRooms and removed from deactivatedRooms. Concat does not check for an existing
        // entry, so a door that already listed the room lists it twice, while Where removes every
        // copy from the other list.
        foreach (var door in Object.FindObjectsByType<Door>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            door.activatedRooms = door.activatedRooms.Concat([ room8B ]).ToArray();
            door.deactivatedRooms = door.deactivatedRooms.Where(obj => obj != room8B).ToArray();
        }

        // The checkpoint was looked up as "CheckpointNemesis FourWay", built on the name
        // FourWayRoom passed to MakeCheckpoint earlier in Patch.
        CheckpointFuncs.UpdateRoomInCheckpoint(room, checkpoint);
    }

    /// <summary>
    /// Clears the force-off state of the dimmed checkpoint and resets its activated flag to false,
    /// so it reads as not yet activated.
    /// </summary>
    public static void ActivateCheckpointDimmed()
    {
        CheckPoint checkpointDimmed = CheckpointFuncs.FindCheckpoint("CheckpointNemesis Dimmed");
        checkpointDimmed.SetForceOff(false);
        checkpointDimmed.activated = false;
    }

    /// <summary>
    /// Merges the alarm room's two waves into one. Wave 1 takes over wave 2's toActivate array and
    /// becomes the last wave with the room's doors, and wave 2 is disabled. The ObjectActivators on
    /// the arena and AlarmLight are removed. The room then moves from the older checkpoints to the
    /// Dimmed one and to a new AlarmRoom checkpoint.
    /// </summary>
    public static void AlarmRoom()
    {
        Transform room = GeneralFuncs.FindInactive("8 - Sim Arena/8 Contents/Enemies");
        Transform wave1 = room.Find("Wave 1");
        ActivateArena arena = ArenaFuncs.GetArena(room.parent, "Trigger");
        ActivateNextWave reinforcements = wave1.GetComponent<ActivateNextWave>();

        Door door5 = GeneralFuncs.FindDoor("Door (Large) With Controllers (5)/Door (Large)");
        Door door9 = GeneralFuncs.FindDoor("Door (Large) With Controllers (11)/Door (Large)");
        Door[] doorsToLock = [ door5, door9 ];

        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

        arena.doors = doorsToLock;
        Transform wave2 = room.Find("Wave 2");
        ActivateNextWave wave2Activation = wave2.GetComponent<ActivateNextWave>();
        // reinforcements takes wave 2's toActivate array before wave 2 is disabled, so the objects
        // listed there now belong to this activator.
        reinforcements.toActivate = wave2Activation.toActivate;
        wave2.gameObject.SetActive(false);

        reinforcements.lastWave = true;
        reinforcements.doors = doorsToLock;
        reinforcements.doorForward = door9;

        Object.Destroy(arena.GetComponent<ObjectActivator>());
        Object.Destroy(room.parent.Find("AlarmLight").GetComponent<ObjectActivator>());

        WaveFuncs.ClearWave(wave1, [ reinforcements ], [ arena ]);
        // All four enemies report to reinforcements: two idols at y 5.25, and a Cerberus and a
        // Sentry at y -11.
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(-72, 5.25f, 277), GeneralFuncs.Quat_270, [ reinforcements ], [ arena ]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(-90, 5.25f, 277), GeneralFuncs.Quat_90, [ reinforcements ], [ arena ]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new Vector3(-91, -11, 277), GeneralFuncs.Quat_90, [ reinforcements ], [ arena ]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-81, -11, 269.5f), GeneralFuncs.Quat_0, [ reinforcements ], [ arena ]);

        CheckPoint redSkull = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
        // The room is removed from the inherit lists of both "Checkpoint (2)" and "Checkpoint
        // (1)"; FinalRoom repeats this for its own room.
        redSkull.roomsToInherit.Remove(room.parent.gameObject);
        
        CheckPoint dimmedNemesis = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
        dimmedNemesis.roomsToInherit.Remove(room.parent.gameObject);

        // The main checkpoint drops the room by its "8 Contents" name, and the Dimmed checkpoint
        // made in WickedRoom gains it, so WickedRoom must run first.
        CheckpointFuncs.RemoveRoomFromCheckpoint("8 Contents", checkpoint);
        CheckpointFuncs.AddRoomToCheckpoint(room.parent, CheckpointFuncs.FindCheckpoint("CheckpointNemesis Dimmed"));

        // The new checkpoint lists door9 and door5 and the alarm room itself.
        CheckpointFuncs.MakeCheckpoint("AlarmRoom", new Vector3(-67.5f, -11, 277), GeneralFuncs.Quat_270, room.parent.gameObject, [ door9, door5 ], [ room.parent.gameObject]);
    }

    /// <summary>
    /// Splits the last arena into an enemy wave and a follow-up group. The original last-wave
    /// activator keeps the new enemies but gives up its doors, forward door and toActivate list to
    /// secondaryFightActivation, which a death marker links to it. idolWave and secondaryWave are
    /// listed by the follow-up enemies.
    /// </summary>
    public static void FinalRoom()
    {
        Transform room = GeneralFuncs.FindInactive("9 - Crushers Arena/9 Contents/Enemies");
        Transform wave1 = room.Find("Wave 2");
        ActivateArena arena = ArenaFuncs.GetArena(room.parent, "ActivateArena");
        ActivateNextWave lastWave = wave1.GetComponent<ActivateNextWave>();

        // All three values are saved before they are cleared below; secondaryFightActivation
        // receives them.
        Door[] doorsToLock = lastWave.doors;
        Door frontDoor = lastWave.doorForward;
        GameObject[] objectsToActivate = lastWave.toActivate;
        CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

        lastWave.doors = [];
        lastWave.doorForward = null;
        lastWave.toActivate = [];
        lastWave.lastWave = false;
        lastWave.forEnemies = true;

        WaveFuncs.ClearWave(wave1, [ lastWave ], [ arena ]);
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(-129, -15.9f, 267), GeneralFuncs.Quat_90, [ lastWave ], [ arena ]));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(-129, -15.9f, 287), GeneralFuncs.Quat_90, [ lastWave ], [ arena ]));
        NemesisEnemy gutterman = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(-119, -14.5f, 286.7f), GeneralFuncs.Quat_270, [ lastWave ], [ arena ]);
        EnemyFuncs.AddStopper(gutterman);
        // Each Gutterman gets a stopper, sand and a 0.85 scale, so a unit scale becomes 0.85 per
        // axis.
        EnemyFuncs.ApplySand(gutterman);
            gutterman.transform.localScale *= 0.85f;
        NemesisEnemy gutterman2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(-119, -14.5f, 266.7f), GeneralFuncs.Quat_270, [ lastWave ], [ arena ]);
        EnemyFuncs.AddStopper(gutterman2);
        EnemyFuncs.ApplySand(gutterman2);
            gutterman2.transform.localScale *= 0.85f;
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(-106, -1, 267), GeneralFuncs.Quat_270, [ lastWave ], [ arena ]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(-106, -1, 287), GeneralFuncs.Quat_270, [ lastWave ], [ arena ]);
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(-101, -10.9f, 279.5f), GeneralFuncs.Quat_270, [ lastWave ], [ arena ]));

        ActivateNextWave idolWave = WaveFuncs.AddActivation(wave1, [], null, false, 2, null, false, true);
        ActivateNextWave secondaryWave = WaveFuncs.AddActivation(wave1, [], null, false, 4, null, false, true);

        Transform secondaryFights = GeneralFuncs.MakeEmpty(room, "Secondary").transform;
        ActivateNextWave secondaryFightActivation = WaveFuncs.AddActivation(secondaryFights, doorsToLock, frontDoor, true, 0, objectsToActivate);
        WaveFuncs.AddDeathMarker(secondaryFights, lastWave, [ secondaryFightActivation ]);

        // The Mannequins and Streetcleaners share positions (-104, -10.9, 267) and (-104, -10.9,
        // 287), but list different activators: idolWave for the Mannequins, secondaryWave for the
        // Streetcleaners.
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Idol"], new Vector3(-101.5f, -11.5f, 274.5f), GeneralFuncs.Quat_270, [ secondaryFightActivation ], [ idolWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Mannequin"], new Vector3(-104, -10.9f, 267), GeneralFuncs.Quat_270, [ secondaryFightActivation ], [ idolWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Mannequin"], new Vector3(-104, -10.9f, 287), GeneralFuncs.Quat_270, [ secondaryFightActivation ], [ idolWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Idol"], new Vector3(-137, -26.5f, 277), GeneralFuncs.Quat_90, [ secondaryFightActivation ], [ secondaryWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Streetcleaner"], new Vector3(-104, -10.9f, 267), GeneralFuncs.Quat_270, [ secondaryFightActivation ], [ secondaryWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["Streetcleaner"], new Vector3(-104, -10.9f, 287), GeneralFuncs.Quat_270, [ secondaryFightActivation ], [ secondaryWave ]);
        EnemyFuncs.AddEnemyNoTrigger(secondaryFights, LevelAssets.Enemies["RocketLauncher"], new Vector3(-147, -16, 277), GeneralFuncs.Quat_0, [ secondaryFightActivation ], [ secondaryWave ]);

        // Passing true includes inactive pistons. Each piston's DeathZone is limited to the player
        // and marked as not affecting enemies. zone is used without a null check, so every piston
        // needs a DeathZone beneath it.
        Piston[] pistons = room.parent.GetComponentsInChildren<Piston>(true);
        foreach (var piston in pistons)
        {
            DeathZone zone = piston.GetComponentInChildren<DeathZone>(true);
            zone.affected = AffectedSubjects.PlayerOnly;
            zone.enemyAffected = false;
            zone.enemiesCanDodge = true;
        }

        // The same checkpoint moves as in AlarmRoom, applied to the 9 Contents room; the Dimmed
        // checkpoint must already exist from WickedRoom.
        CheckPoint redSkull = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
        redSkull.roomsToInherit.Remove(room.parent.gameObject);
        CheckPoint dimmedNemesis = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
        dimmedNemesis.roomsToInherit.Remove(room.parent.gameObject);

        CheckpointFuncs.AddRoomToCheckpoint(room.parent, CheckpointFuncs.FindCheckpoint("CheckpointNemesis Dimmed"));
        CheckpointFuncs.RemoveRoomFromCheckpoint("9 Contents", checkpoint);
    }

    /// <summary>
    /// Adds a Power registered with the fight's existing activator, and appends it to the Trigger's
    /// toActivateObjects alongside whatever that trigger already lists.
    /// </summary>
    public static void SecretSwordsmachine()
    {
        Transform room = GeneralFuncs.FindInactive("10B - Swordsmachine Arena/10B Contents");
        Transform enemies = room.Find("Enemies");

        ActivateNextWave fightActivation = enemies.GetComponent<ActivateNextWave>();
        ObjectActivator trigger = room.Find("Trigger").GetComponent<ObjectActivator>();
        NemesisEnemy power = EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Power"], new Vector3(-81, 10, 356.5f), GeneralFuncs.Quat_180, [ fightActivation ]);
            EnemyFuncs.AddPowerStayClose(power, 18.5f);
        trigger.events.toActivateObjects = trigger.events.toActivateObjects.Concat([ power.gameObject ]).ToArray();
    }
}
