/*
 * Rewrites the encounters of one level when Patch runs: each room method finds scene objects by
 * path, switches off or clears the level's own triggers and waves, and spawns new enemies, passing
 * each one the activation components it feeds and the arena or earlier activation it is linked to.
 * Patch calls the rooms in a fixed order, beginning with BigRoomAltPrepare, which clones the final
 * arena as "5B Stuff". BigRoomSetAlt then flips between the clone and the original through child
 * activation, portal blocking, a checkpoint and the two static transform lists. Triggers placed in
 * later rooms enable setter objects that call BigRoomSetAlt during play.
 */
using BillionNemesis.Func;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using ULTRAKILL.Portal;
using System;
using UnityEngine.AI;

namespace BillionNemesis.LevelPatches;

/// <summary>
/// Holds no instance state; the only mutable state is the two transform lists below, which
/// BigRoomAltPrepare fills and BigRoomSetAlt reads, including from listeners that run during play
/// long after Patch returns.
/// </summary>
public static class PatchLevel4_1
{
    /// <summary>
    /// Four values per array. The kill and style values rise with the index while the time values
    /// fall, so a later index pairs more kills and more style with less time.
    /// </summary>
    public static int[] killRanks = [19, 32, 50, 64];
    public static int[] styleRanks = [20000, 27500, 32500, 35000];
    public static int[] timeRanks = [760, 670, 590, 520];

    /// <summary>
    /// Objects that should be visible only while the cloned arena is in use; BigRoomSetAlt
    /// activates each entry when its argument is true and deactivates it otherwise. Entries are
    /// read with a null-conditional, so a null reference in the list is skipped.
    /// </summary>
    private static List<Transform> altObjects = new();
    /// <summary>
    /// The opposite set: door light transforms switched off by BigRoomAltPrepare and turned back on
    /// by BigRoomSetAlt(false). An object kept in both lists would end up in the state this list
    /// sets, because it is processed second.
    /// </summary>
    private static List<Transform> nonAltObjects = new();

    public static void Patch()
    {
        // Static field initialisers run only once, so the lists are replaced here on every Patch;
        // otherwise transforms recorded during an earlier call would stay in them and be toggled
        // alongside the new ones.
        altObjects = new();
        nonAltObjects = new();

        // Has to come first: it clones "9 Stuff" before BigRoom adds its own wave container, so
        // the clone starts without it, and it creates the BigRoomSetterAlt and BigRoomSetterNormal
        // objects that VirtueStairs and PreBigRoom look up with FindInactive.
        BigRoomAltPrepare();

        TerminalWarning();
        TerminalOutsideElevator();

        // Several rooms look up the same doors by name, for example DoorGreed (4) in
        // BigRoomAltPrepare, PillarRoom and LayeredRoom, and DoorGreed (8) in BigRoomAltPrepare,
        // LayeredRoom, BigRoomAlt and BigRoom, so one door can belong to more than one arena or
        // activation.
        OutsideStart();
        VirtueRoom();
        VirtueStairs();
        PillarRoom();
        BigRoomAlt(); //Must happen after PillarRoom
        LayeredRoom();
        OutsideBridges();
        PreBigRoom();
        BigRoom();

        // Runs after every room, so the checkpoints made by PillarRoom and BigRoomAlt are included
        // along with inactive ones; each gets the clone's root added to roomsToInherit. The clone
        // is looked up again on every pass of the loop.
        foreach(var checkpoint in GameObject.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None))
        {
            checkpoint.roomsToInherit.Add(GeneralFuncs.FindInactive("9 - Final Arena/5B Stuff").gameObject);
        }
        // Called once after the loop, so the refresh sees every extended list.
        CheckpointFuncs.UpdateAllRoomsInCheckpoints();

        // Runs last because it needs objects created above: the Mirror and Reaper portals from
        // BigRoom, the alt portals from BigRoomAltPrepare and the BigRoomAlt checkpoint. Passing
        // true makes the clone's children active and the original's children inactive at level
        // start.
        BigRoomSetAlt(true);
	}

    public static void TerminalWarning()
    {
        Transform startRoom = GeneralFuncs.FindInactive("FirstRoom/Room");

        // TextMesh Pro rich-text tags centre and colour the heading and justify the body; the run
        // of blank lines pushes the final paragraph down the screen.
        var terminalText = "<align=\"center\"><color=#ff00af>Warning</color>\r\n" +
            "<align=\"justified\">In case you don't know, act 2 is harder than act 1. Be aware of what you're getting into\r\n" +
            "\r\n" +
            "And have fun!\r\n" +
            "\r\n" +
            "\r\n" +
            "\r\n" +
            "\r\n" +
            "\r\n" +
            "(Also here's a reminder that enemies with a blue halo and a black-and-white outline effect have reduced health, speed and/or damage)";

        ObjectFuncs.PlaceTerminalPrime(startRoom, terminalText, new(-9, -2, 259.5f), Quaternion.Euler(0, 90, 180));
    }

    public static void TerminalOutsideElevator()
    {
        Transform entrance = GeneralFuncs.FindInactive("Exterior Areas/Entrance");

        var terminalText = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 16:</color>\r\n" +
            "<align=\"justified\">\"Nerf-radiance\" is used to fine-tune encounters by reducing enemy health or speed (technically damage too but that wasn't used yet). When an enemy doesn't need to stay alive for very long or when they're too fast, this can help with arena balancing\r\n" +
            "\r\n" +
            "If an enemy has both normal radiance and nerf-radiance, the blue halo and the black and white tint will be added on a case by case basis if the nerfs noticeably outweigh the buffs";

        // The named arguments set one letter per step with a 0.02 second gap; the returned
        // transform, placed under the exterior entrance, is then passed to SwitchToOutdoors.
        var terminalTransform = ObjectFuncs.PlaceTerminalTestament(entrance, terminalText, new(15, 10, 250.5f), Quaternion.Euler(0, 90, 180), letterCountIncrease: 1, secondsBetweenLetters: 0.02f);
        ObjectManipulationFuncs.SwitchToOutdoors(terminalTransform);
    }

    public static void OutsideStart()
    {
        Transform startRoom = GeneralFuncs.FindInactive("1 - Bridge/1 Stuff");

        // The level's own triggers and waves for this room are switched off so they never start.
        // Transform.Find returns null for a missing child, so a renamed child makes this loop
        // throw a NullReferenceException.
        string[] initiallyRemove = { "Trigger 1", "Wave 1", "Trigger 2", "Wave 2" };
        foreach (var childName in initiallyRemove)
        {
            startRoom.Find(childName).gameObject.SetActive(false);
        }

        // DoorGreed is both in doorList, which the arena and wave3_2 receive, and the door passed
        // separately to wave3_2.
        var doorGreed = GeneralFuncs.FindDoor("DoorGreed");
        Door[] doorList = [doorGreed];

        // The new arena trigger is named Enemies and spans the two given points; AddArena below
        // attaches the arena to it with doorList.
        var arenaTrigger = ArenaFuncs.MakeTrigger(startRoom, "Enemies", new(24, -20, 335.5f), new(-109, 14.5f, 419f));

        // Empty container that receives the first-wave enemies and the wave2 and wave3 activation
        // components.
        Transform wave1Trigger = GeneralFuncs.MakeEmpty(startRoom, "Nemesis Wave 1").transform;

        var arena = ArenaFuncs.AddArena(arenaTrigger, doorList, false);
        // wave2 and wave3 both sit on the first container with no doors. They differ in the fifth
        // argument (0 versus 4) and the final flag; every first-wave enemy feeds wave2, while the
        // second-wave enemies list wave3 as their link.
        var wave2 = WaveFuncs.AddActivation(wave1Trigger, [], null, false, 0, null, false, false);
        var wave3 = WaveFuncs.AddActivation(wave1Trigger, [], null, false, 4, null, false, true);

        // Every first-wave enemy gets [wave2] as the activation it feeds and [arena] as its link.
        var sander1 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Sander"], new(0, -20.5f, 354f), GeneralFuncs.Quat_180, [wave2], [arena]);
        var sander2 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Sander"], new(-84, -22.5f, 361.5f), GeneralFuncs.Quat_90, [wave2], [arena]);
        var sander3 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Sander"], new(-84, -22.5f, 396.5f), GeneralFuncs.Quat_90, [wave2], [arena]);

        var insurrectionist = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Insurrectionist"], new(-84, -18.9f, 401), GeneralFuncs.Quat_90, [wave2], [arena]);
        // SetIdolTarget receives all three Sanders as one group for the Insurrectionist.
        EnemyFuncs.SetIdolTarget(insurrectionist, [sander1, sander2, sander3]);
        // The Insurrectionist teleports back to its spawn point when the condition's axis check is met. Here
        // the check is its y crossing -35, in the default (non-greaterThan) direction.
        EnemyFuncs.AddTeleportOnCondition(insurrectionist, true).AddCondition(new(-84, -18.9f, 401)).AddAxis(insurrectionist.transform, 'y', -35);

        var guttertank1 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Guttertank"], new(-99, -22, 364), GeneralFuncs.Quat_90, [wave2], [arena]);
        var guttertank2 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Guttertank"], new(-99, -22, 394), GeneralFuncs.Quat_90, [wave2], [arena]);

        var swordsmachine1 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Swordsmachine"], new(-112.5f, -21.9f, 381.5f), GeneralFuncs.Quat_90, [wave2], [arena]);
        var swordsmachine2 = EnemyFuncs.AddEnemy(wave1Trigger, LevelAssets.Enemies["Swordsmachine"], new(-112.5f, -21.9f, 376.5f), GeneralFuncs.Quat_90, [wave2], [arena]);

        // Second wave: its enemies are created without their own trigger, list wave3 as their link
        // and feed wave3_2, which carries doorList and DoorGreed.
        Transform wave2Trigger = GeneralFuncs.MakeEmpty(startRoom, "Nemesis Wave 2").transform;

        var wave3_2 = WaveFuncs.AddActivation(wave2Trigger, doorList, doorGreed, true, 0, null, false, false);
        // Ties wave2 to wave3_2 through a death marker placed on the second container.
        WaveFuncs.AddDeathMarker(wave2Trigger, wave2, [wave3_2]);

        var mindflayer = EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Mindflayer"], new(-114, -16, 379), GeneralFuncs.Quat_90, [wave3_2], [wave3]);
        var geryon = EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["FuchsiaUp"], new(-56.5f, -18, 379), GeneralFuncs.Quat_270, [wave3_2], [wave3]);
        // Radiance flags (false, false, true, false) with 2 in the seventh slot; SetFuchsiaValues
        // then changes only its second value to 90 and leaves the other three null.
        EnemyFuncs.ApplyRadiance(geryon, false, false, true, false, null, 2, null, 1);
        EnemyFuncs.SetFuchsiaValues(geryon, null, 90, null, null);

        // GetOrAddComponent reuses a ChallengeTrigger already on the arena object before adding
        // one. checkForNoEnemies is set, colliderless is false and the type is Basic; the same
        // five settings are repeated in VirtueStairs and OutsideBridges.
        var doorGreed2hardmode = arena.GetOrAddComponent<ChallengeTrigger>();
        doorGreed2hardmode.checkForNoEnemies = true;
        doorGreed2hardmode.colliderless = false;
        doorGreed2hardmode.disableOnExit = false;
        doorGreed2hardmode.evenIfPlayerDead = false;
        doorGreed2hardmode.type = ChallengeType.Basic;
    }

    public static void VirtueRoom()
    {
        // Unlike OutsideStart, this room keeps the level's Wave 1 and Wave 2 objects and their
        // ActivateNextWave components, clearing their enemies and refilling them.
        Transform roomTransform = GeneralFuncs.FindInactive("3 - Virtue Arena/3 Stuff");

        Transform wave1 = roomTransform.Find("Wave 1");

        var virtueArena = ArenaFuncs.GetArena(roomTransform);
        // The HUD message helper is attached to the arena object; SetArenaDelay then gives the
        // arena a 1.5 second delay.
        var virtueArenaMessage = ObjectActivatorFuncs.AddHudMessage(virtueArena.gameObject, "<color=#5af7cf>PHASER</color>: shoots moving Geryon beams");
        ArenaFuncs.SetArenaDelay(virtueArena, 1.5f);
        var phaser1wave = wave1.GetComponent<ActivateNextWave>();

        // ClearWave is given the wave's own ActivateNextWave and the arena, the same pair each new
        // first-wave enemy below receives.
        WaveFuncs.ClearWave(wave1, [phaser1wave], [virtueArena]);

        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new(-220.5f, -27, 378.75f), GeneralFuncs.Quat_90, [phaser1wave], [virtueArena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new(-210, -34.4f, 394), GeneralFuncs.Quat_90, [phaser1wave], [virtueArena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new(-210, -34.4f, 364), GeneralFuncs.Quat_90, [phaser1wave], [virtueArena]);

        Transform wave2 = roomTransform.Find("Wave 2");
        var phaser2wave = wave2.GetComponent<ActivateNextWave>();
        // A separate activation with no doors and the final flag set; its toActivate is replaced
        // below by the two idol case openers, and only the Mindflayer and the Power feed it.
        var phaser2arenaactivator = WaveFuncs.AddActivation(wave2, [], null, false, 0, null, false, true);

        // ClearWaveNoTrigger links the cleared Wave 2 to phaser1wave, matching the link given to
        // the first Phaser pair, the Mindflayer and the Power.
        WaveFuncs.ClearWaveNoTrigger(wave2, [phaser2wave], [phaser1wave]);

        // Each Phaser is paired with its own IdolCase through SetIdolTarget with true. The first
        // pair is linked to phaser1wave; the second pair gets an empty link list and appears
        // through the delayed activator built at the end of this method.
        var idol1 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["IdolCase"], new(-241.75f, -19.5f, 385.25f), GeneralFuncs.Quat_90, [phaser2wave], [phaser1wave]);
        var phaser1 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Phaser"], new(-240.5f, -15, 394), GeneralFuncs.Quat_90, [phaser2wave], [phaser1wave]);
        EnemyFuncs.SetIdolTarget(phaser1, idol1, true);

        var idol2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["IdolCase"], new(-241.75f, -19.5f, 377.75f), GeneralFuncs.Quat_90, [phaser2wave], []);
        var phaser2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Phaser"], new(-240.5f, -15, 364), GeneralFuncs.Quat_90, [phaser2wave], []);
        EnemyFuncs.SetIdolTarget(phaser2, idol2, true);

        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new(-235.5f, -14.5f, 379), GeneralFuncs.Quat_90, [phaser2wave, phaser2arenaactivator], [phaser1wave]);

        var power = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Power"], new(-216.5f, -26, 378.75f), GeneralFuncs.Quat_90, [phaser2wave, phaser2arenaactivator], [phaser1wave]);
        // Power radiance: first and third flags set, 0.75 in the seventh slot.
        EnemyFuncs.ApplyRadiance(power, true, false, true, false, null, 0.75f, null, 1);

        // Overwrites whatever AddActivation put in toActivate, so this activation's list holds
        // only the case openers of idol1 and idol2.
        phaser2arenaactivator.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idol1), EnemyFuncs.GetCaseOpener(idol2) };

        // Starts inactive; appending it to phaser1wave.toActivate below turns it on when that wave
        // activates, and its ObjectActivator, whose event lists idol2 and phaser2, runs after the
        // computed delay.
        GameObject phaser2arenaopener = GeneralFuncs.MakeEmpty(roomTransform, "PhaserDelayedActivator");
        phaser2arenaopener.SetActive(false);
        // The delay grows as the difficulty modifier shrinks: with a modifier of 1.5 it is 1 + 1.5
        // / 1.5 = 2 seconds, with 0.75 it is 1 + 2 = 3 seconds. The difficulty is read from
        // PrefsManager with 0 as the default.
        var delay = 1 + (1.5f / SpawnerArmExtras.PhaserSpawned.GetDifficultyModifier(MonoSingleton<PrefsManager>.Instance.GetInt("difficulty", 0)));

        ObjectActivatorFuncs.AddObjectActivator(phaser2arenaopener, ObjectActivatorFuncs.MakeUltrakillEvent([idol2.gameObject, phaser2.gameObject]), delay, true, true, false, null);

        // Util.ArrayAdd takes the array by ref, so the toActivate field itself can be updated with
        // the opener added.
        Util.ArrayAdd(ref phaser1wave.toActivate, phaser2arenaopener);
    }

    public static void VirtueStairs()
    {
        Transform roomTransform = GeneralFuncs.FindInactive("4 - Tower/4 Stuff");

        // Only the level's triggers are switched off here; unlike OutsideStart, no Wave children
        // are named.
        var triggerChildrenToRemove = new[] { "Trigger 1", "Trigger 2", "Trigger 3" };
        foreach (var tri in triggerChildrenToRemove)
        {
            roomTransform.Find(tri).gameObject.SetActive(false);
        }

        // DoorGreed (3) is the door passed separately to bigRoomActivator, and PillarRoom lists it
        // again in its own doorList.
        var virtueDoor1 = GeneralFuncs.FindDoor("DoorGreed (2)");
        var virtueDoor2 = GeneralFuncs.FindDoor("DoorGreed (3)");
        Door[] virtueRightDoors = [virtueDoor1, virtueDoor2];

        var virtueTrigger = ArenaFuncs.MakeTrigger(roomTransform, "Enemies", new(-264.5f, -19.5f, 419), new(-334.5f, 40.5f, 329));
        Transform wave1 = GeneralFuncs.MakeEmpty(roomTransform, "Nemesis Wave 1").transform;
        var virtueArena = ArenaFuncs.AddArena(virtueTrigger, virtueRightDoors, false);
        var wave2 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, false);

        // Both Powers pass through AddPowerNoJuggle straight after creation; AddEnemy's return
        // value is handed in directly.
        EnemyFuncs.AddPowerNoJuggle(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Power"], new(-320, -12, 379), GeneralFuncs.Quat_90, [wave2], [virtueArena]));
        EnemyFuncs.AddPowerNoJuggle(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Power"], new(-320, -1.5f, 349), GeneralFuncs.Quat_90, [wave2], [virtueArena]));

        var insurrectionist = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new(-290, .5f, 348.5f), GeneralFuncs.Quat_0, [wave2], [virtueArena]);
        // Two independent conditions send the Insurrectionist back to its spawn. The first checks
        // its height against -25. The second combines a y check at 0 with z bounds at 343
        // (greater) and 353, plus x bounds at -295 (greater) and -285.
        var insurrectionistTp = EnemyFuncs.AddTeleportOnCondition(insurrectionist, true);
        insurrectionistTp.AddCondition(new(-290, .5f, 348.5f)).AddAxis(insurrectionist.transform, 'y', -25);
        // AddCondition returns a new condition object; keeping it in insurrectionistTp2 lets five
        // axes be added to one condition, while the first condition took a single chained axis.
        var insurrectionistTp2 = insurrectionistTp.AddCondition(new(-290, .5f, 348.5f));
        insurrectionistTp2.AddAxis(insurrectionist.transform, 'y', 0);
        insurrectionistTp2.AddAxis(insurrectionist.transform, 'z', 343, greater: true);
        insurrectionistTp2.AddAxis(insurrectionist.transform, 'z', 353);
        insurrectionistTp2.AddAxis(insurrectionist.transform, 'x', -285);
        insurrectionistTp2.AddAxis(insurrectionist.transform, 'x', -295, greater: true);

        // Wave 2 enemies have no trigger of their own, feed bigRoomActivator and list wave2 as
        // their link; the death marker ties wave2 to bigRoomActivator.
        Transform wave2Trigger = GeneralFuncs.MakeEmpty(roomTransform, "Nemesis Wave 2").transform;
        var bigRoomActivator = WaveFuncs.AddActivation(wave2Trigger, virtueRightDoors, virtueDoor2, true, 0, null, false, false);
        WaveFuncs.AddDeathMarker(wave2Trigger, wave2, [bigRoomActivator]);

        EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Watchtower"], new(-321.5f, -9.5f, 347.5f), GeneralFuncs.Quat_45, [bigRoomActivator], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Watchtower"], new(-255, -19.5f, 379), GeneralFuncs.Quat_270, [bigRoomActivator], [wave2]);

        var sander1 = EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Sander"], new(-290, 0, 349), GeneralFuncs.Quat_0, [bigRoomActivator], [wave2]);
        var sander2 = EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Sander"], new(-262.5f, -20, 379), GeneralFuncs.Quat_270, [bigRoomActivator], [wave2]);

        var ferryman = EnemyFuncs.AddEnemyNoTrigger(wave2Trigger, LevelAssets.Enemies["Ferryman"], new(-290, .5f, 371), GeneralFuncs.Quat_180, [bigRoomActivator], [wave2]);
        // The Ferryman's idol target is both Sanders; it also gets its own teleport back to its
        // spawn, checking y against -25 like the first Insurrectionist condition.
        EnemyFuncs.SetIdolTarget(ferryman, [sander1, sander2]);
        var ferrymanTp = EnemyFuncs.AddTeleportOnCondition(ferryman, true);
        ferrymanTp.AddCondition(new(-290, .5f, 371)).AddAxis(ferryman.transform, 'y', -25);

        // Entering this box enables BigRoomSetterAlt, whose ActionOnEnable calls
        // BigRoomSetAlt(true). The setter is looked up once here, so it must already exist, which
        // BigRoomAltPrepare guarantees by running first in Patch.
        var bigRoomTrigger = ArenaFuncs.MakeTrigger(roomTransform, "BigRoomAlt", new(-296, .5f, 409), new(-284, 15.5f, 419));
        ObjectActivatorFuncs.AddObjectActivator(bigRoomTrigger, ObjectActivatorFuncs.MakeUltrakillEvent([GeneralFuncs.FindInactive("BigRoomSetterAlt").gameObject]), 0, false, false, false, null);

        var virtueArena2hardmode = virtueArena.GetOrAddComponent<ChallengeTrigger>();
        virtueArena2hardmode.checkForNoEnemies = true;
        virtueArena2hardmode.colliderless = false;
        virtueArena2hardmode.disableOnExit = false;
        virtueArena2hardmode.evenIfPlayerDead = false;
        virtueArena2hardmode.type = ChallengeType.Basic;
    }

    public static void PillarRoom()
    {
        Transform roomTransform = GeneralFuncs.FindInactive("5 - Pillar Hallway/5 Stuff");
        // Fresh container; this method leaves the level's own wave objects in place and only
        // empties the arena's enemy list.
        Transform wave1 = GeneralFuncs.MakeEmpty(roomTransform, "Nemesis Wave 1").transform;

        var pillarDoor1 = GeneralFuncs.FindDoor("DoorGreed (3)");
        var pillarDoor2 = GeneralFuncs.FindDoor("DoorGreed (4)");
        Door[] doorList = [pillarDoor1, pillarDoor2];

        var arena = ArenaFuncs.GetArena(roomTransform);
        // wave2 gets both doors and true but no forward door, unlike the last activations of the
        // other rooms.
        var wave2 = WaveFuncs.AddActivation(wave1, doorList, null, true, 0, null, false, false);
        // Emptied after wave2 is made and before any enemy is added, so the level's original
        // enemies are no longer listed on the arena.
        arena.enemies = Array.Empty<GameObject>();

        // Checkpoint named PillarRoom, given the scene root and this room in its room list;
        // unlockAllDoors is set on it.
        var checkpoint = CheckpointFuncs.MakeCheckpoint("PillarRoom", new(-290, 0, 431), GeneralFuncs.Quat_0, roomTransform.root.gameObject, rooms: [roomTransform.gameObject]);
        checkpoint.unlockAllDoors = true;
        
        var phaser1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new(-278, 6.5f, 497f), GeneralFuncs.Quat_180, [wave2], [arena]);
        // Both Phasers get the same radiance: second and third flags, 0.75 in the sixth slot and 2
        // in the seventh.
        EnemyFuncs.ApplyRadiance(phaser1, false, true, true, false, 0.75f, 2, null, 1);
        var phaser2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new(-302, 6.5f, 425f), GeneralFuncs.Quat_0, [wave2], [arena]);
        EnemyFuncs.ApplyRadiance(phaser2, false, true, true, false, 0.75f, 2, null, 1);

        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new(-290, .5f, 491), GeneralFuncs.Quat_180, [wave2], [arena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new(-290, .5f, 471), GeneralFuncs.Quat_180, [wave2], [arena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new(-290, .5f, 451), GeneralFuncs.Quat_180, [wave2], [arena]);
    }

    public static void BigRoomAltPrepare()
    {
        // Clones the final-arena contents before BigRoom runs, so its wave container, reapers and
        // MusicDeactivator exist only in the original.
        var bigR = GeneralFuncs.FindInactive("9 - Final Arena/9 Stuff");
        var bigRAlt = GameObject.Instantiate(bigR, bigR.parent);
        // The new name keeps the clone out of every StartsWith("9 Stuff") check in BigRoomSetAlt
        // and ActivateDualWield.
        bigRAlt.name = "5B Stuff";
        bigRAlt.localPosition = bigR.localPosition;
        bigRAlt.localRotation = bigR.localRotation;
        // The clone loses its DualWieldPowerup; GameObject.Destroy takes effect at the end of the
        // frame, not immediately.
        GameObject.Destroy(bigRAlt.Find("DualWieldPowerup").gameObject);

        // Entrance portal: one side at z 504 facing 0 degrees and the other at z 816 facing 180,
        // both 9 by 9. The exit portal below pairs z 922 with a side back at z 504.
        var altPortalEnter = PortalFuncs.MakePortal("BigRoomAltEntrance", PortalFuncs.MakePortalSide(null, new(-290, 5, 504), GeneralFuncs.Quat_0), PortalFuncs.MakePortalSide(null, new(-290, 5, 816), GeneralFuncs.Quat_180), new(9, 9));
        // A maxRecursions of 0 is passed for both alt portals. The same maximum is used for the
        // entrance and exit pairs.
        PortalFuncs.SetPortalVisibility(altPortalEnter, maxRecursions:0);
        var altPortalExit = PortalFuncs.MakePortal("BigRoomAltExit", PortalFuncs.MakePortalSide(null, new(-290, -5, 922), GeneralFuncs.Quat_0), PortalFuncs.MakePortalSide(null, new(-290, 5, 504), GeneralFuncs.Quat_180), new(9, 9));
        PortalFuncs.SetPortalVisibility(altPortalExit, maxRecursions:0);

        var bigRDoor1 = GeneralFuncs.FindDoor("DoorGreed (4)");
        // Both doors gain activated rooms through ArrayAdd by ref: DoorGreed (4) adds the second
        // interior hallway and the final arena, DoorGreed (8) adds the staircase arena.
        Util.ArrayAdd(ref bigRDoor1.activatedRooms, [GeneralFuncs.FindInactive("8 - Interior Hallway 2").gameObject, GeneralFuncs.FindInactive("9 - Final Arena").gameObject]);
        var bigRDoor2 = GeneralFuncs.FindDoor("DoorGreed (8)");
        Util.ArrayAdd(ref bigRDoor2.activatedRooms, [GeneralFuncs.FindInactive("6 - Staircase Arena").gameObject]);

        // altMetals1 is not added to altObjects, so its frame stays whichever layout is active,
        // and the two DoorGreed (4) lights switched off below are not stored in nonAltObjects, so
        // nothing here turns them back on.
        Transform altMetals1 = GeneralFuncs.MakeEmpty(null, "Metals1").transform;
        var altFrame1 = PortalFuncs.MakePortalFrame(altPortalEnter, true, altMetals1, true, false, 2f);
        altFrame1.entryDown.SetActive(false);
        for (int i = 0; i <= 1; i++)
        {
            var light1a = GeneralFuncs.FindInactive("DoorGreed (4)/Lights").GetChild(i);
            light1a.gameObject.SetActive(false);
        }

        // altMetals2 and its frame, like altMetals3, are shown only in the alt layout; this frame
        // hides its exitDown piece rather than entryDown.
        Transform altMetals2 = GeneralFuncs.MakeEmpty(null, "Metals2").transform;
        altObjects.Add(altMetals2);
        var altFrame2 = PortalFuncs.MakePortalFrame(altPortalEnter, true, altMetals2, false, true, 2f);
        altFrame2.exitDown.SetActive(false);
        // DoorGreed (7) lights 0 and 1 and, below, DoorGreed (8) lights 2 and 3 are recorded so
        // BigRoomSetAlt(false) can turn them back on.
        for (int i = 0; i <= 1; i++)
        {
            var light2a = GeneralFuncs.FindInactive("DoorGreed (7)/Lights").GetChild(i);
            light2a.gameObject.SetActive(false);
            nonAltObjects.Add(light2a);
        }

        Transform altMetals3 = GeneralFuncs.MakeEmpty(null, "Metals3").transform;
        altObjects.Add(altMetals3);
        var altFrame3 = PortalFuncs.MakePortalFrame(altPortalExit, true, altMetals3, true, false, 2f);
        altFrame3.entryDown.SetActive(false);
        for (int i = 2; i <= 3; i++)
        {
            var light3a = GeneralFuncs.FindInactive("DoorGreed (8)/Lights").GetChild(i);
            light3a.gameObject.SetActive(false);
            nonAltObjects.Add(light3a);
        }

        // Both setters start inactive; oneTime is false so each listener is not limited to the
        // first enable, and the last setter enabled decides the layout.
        var setterAlt = GeneralFuncs.MakeEmpty(null, "BigRoomSetterAlt");
        setterAlt.SetActive(false);
        var aoeA = setterAlt.AddComponent<ActionOnEnable>();
        aoeA.oneTime = false;
        aoeA.enableEvent.AddListener(() => BigRoomSetAlt(true));
        var setterNormal = GeneralFuncs.MakeEmpty(null, "BigRoomSetterNormal");
        setterNormal.SetActive(false);
        var aoeN = setterNormal.AddComponent<ActionOnEnable>();
        aoeN.oneTime = false;
        aoeN.enableEvent.AddListener(() => BigRoomSetAlt(false));
    }

    public static void BigRoomSetAlt(bool isAlt = false)
    {
        // Walks the final arena's children from last to first. A child whose name starts with "5B
        // Stuff" follows isAlt, one starting with "9 Stuff" follows the opposite while keeping
        // DualWieldUsed children as they are; other children are untouched.
        var nine = GeneralFuncs.FindInactive("9 - Final Arena");
        foreach (var child in Enumerable.Reverse(Util.GetChildren(nine)))
        {
            if (child.name.StartsWith("5B Stuff"))
            {
                SetActiveChildren(child, isAlt);
            }
            else if (child.name.StartsWith("9 Stuff"))
            {
                SetActiveChildren(child, !isAlt, true);
            }
        }

        foreach (var t in altObjects)
        {
            t?.gameObject.SetActive(isAlt);
        }

        foreach (var t in nonAltObjects)
        {
            t?.gameObject.SetActive(!isAlt);
        }

        // Portals are found by "Portal In - " plus the name given to MakePortal. Trace for isAlt
        // true: both alt portals are blocked, Mirror and Reaper unblocked, and the BigRoomAlt
        // checkpoint gets SetForceOff(false); false reverses all five settings.
        var portalin1 = GeneralFuncs.FindInactive("Portal In - BigRoomAltEntrance").GetComponent<Portal>();
        var portalin2 = GeneralFuncs.FindInactive("Portal In - BigRoomAltExit").GetComponent<Portal>();
        PortalFuncs.BlockPortal(portalin1, isAlt);
        PortalFuncs.BlockPortal(portalin2, isAlt);
        CheckpointFuncs.FindCheckpoint("CheckpointNemesis BigRoomAlt").SetForceOff(!isAlt);

        var portalin3 = GeneralFuncs.FindInactive("Portal In - Mirror").GetComponent<Portal>();
        var portalin4 = GeneralFuncs.FindInactive("Portal In - Reaper").GetComponent<Portal>();
        PortalFuncs.BlockPortal(portalin3, !isAlt);
        PortalFuncs.BlockPortal(portalin4, !isAlt);
    }

    public static void SetActiveChildren(Transform parent, bool value, bool skipDualWieldIfUsed = false)
    {
        // Sets active on each child returned by Util.GetChildren. A child named MusicDeactivator
        // is always skipped, so the one BigRoom creates under "9 Stuff" stays off until wave2 in
        // BigRoom activates it.
        foreach (var child in Util.GetChildren(parent))
        {
            // With the flag set, a child carrying DualWieldUsed keeps its current state;
            // BigRoomSetAlt sets the flag only for the original arena's children.
            if (skipDualWieldIfUsed && child.TryGetComponent<DualWieldUsed>(out _)) continue;
            if (child.name == "MusicDeactivator") continue;

            child.gameObject.SetActive(value);
        }
    }

    public static void BigRoomAlt()
    {
        // Runs on the clone, so it must follow BigRoomAltPrepare; the arena found here is the
        // clone's copy of the original arena component.
        Transform roomTransform = GeneralFuncs.FindInactive("9 - Final Arena/5B Stuff");
        Transform wave1 = GeneralFuncs.MakeEmpty(roomTransform, "Nemesis Wave 1").transform;

        var bigRDoor1 = GeneralFuncs.FindDoor("DoorGreed (7)");
        var bigRDoor2 = GeneralFuncs.FindDoor("DoorGreed (8)");
        Door[] doorList = [bigRDoor1, bigRDoor2];

        var arena = ArenaFuncs.GetArena(roomTransform);
        // The copied arena's enemy list is emptied and onlyWave set to false, the opposite of the
        // original arena in BigRoom.
        arena.enemies = Array.Empty<GameObject>();
        arena.onlyWave = false;

        // Checkpoint at z 821.5, 5.5 units from the entrance portal's second side at z 816;
        // BigRoomSetAlt finds it as "CheckpointNemesis BigRoomAlt".
        var checkpoint = CheckpointFuncs.MakeCheckpoint("BigRoomAlt", new(-290, 0, 821.5f), GeneralFuncs.Quat_0, roomTransform.root.gameObject, rooms: [roomTransform.gameObject]);
        checkpoint.unlockAllDoors = true;

        // wave2 is the last activation, with both doors and DoorGreed (8) passed separately. wave3
        // and wave4 have no doors and the final flag set; wave3 opens both idol cases.
        var wave2 = WaveFuncs.AddActivation(wave1, doorList, bigRDoor2, true, 0, null, false, false);
        var wave3 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, true);

        // Each IdolCase is paired with a BlackHoleLauncher through SetIdolTarget with true; only
        // the first launcher also gets radiance, with just the fourth flag set.
        var idol1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new(-287.5f, -14.5f, 904), GeneralFuncs.Quat_180, [wave2], [arena]);
        var idol1switcher = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new(-290, -14.5f, 894), GeneralFuncs.Quat_180, [wave2], [arena]);
        EnemyFuncs.ApplyRadiance(idol1switcher, false, false, false, true, null, null, null, 1);
        EnemyFuncs.SetIdolTarget(idol1switcher, idol1, true);
        var idol2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new(-292.5f, -14.5f, 844), GeneralFuncs.Quat_0, [wave2], [arena]);
        var idol2switcher = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new(-290, -14.5f, 854), GeneralFuncs.Quat_180, [wave2], [arena]);
        EnemyFuncs.SetIdolTarget(idol2switcher, idol2, true);
        wave3.toActivate = [EnemyFuncs.GetCaseOpener(idol1), EnemyFuncs.GetCaseOpener(idol2)];

        var wave4 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, true);
        // The four Sentries stand at each combination of x -322.5 or -257.5 and z 826.5 or 911.5,
        // are marked stationary through eid, and feed wave2, wave4 and wave3.
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new(-322.5f, 0.5f, 826.5f), GeneralFuncs.Quat_45, [wave2, wave4, wave3], [arena]).eid.stationary = true;
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new(-322.5f, 0.5f, 911.5f), GeneralFuncs.Quat_135, [wave2, wave4, wave3], [arena]).eid.stationary = true;
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new(-257.5f, 0.5f, 911.5f), GeneralFuncs.Quat_225, [wave2, wave4, wave3], [arena]).eid.stationary = true;
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new(-257.5f, 0.5f, 826.5f), GeneralFuncs.Quat_315, [wave2, wave4, wave3], [arena]).eid.stationary = true;

        var wave5 = WaveFuncs.AddActivation(wave1, [], null, false, 2, null, false, true);
        // This Virtue feeds the same three activations as the Sentries but links to wave5; every
        // enemy after it feeds wave2 and wave3 and links to wave4.
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new(-290, 9, 824), GeneralFuncs.Quat_0, [wave2, wave4, wave3], [wave5]);
        // The Guttertank is wrapped with AddStopper straight after creation, as the Gutterman is
        // in LayeredRoom.
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Guttertank"], new(-290, .5f, 824), GeneralFuncs.Quat_0, [wave2, wave3], [wave4]));
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new(-305, 15, 895), GeneralFuncs.Quat_180, [wave2, wave3], [wave4]);
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new(-275, 15, 895), GeneralFuncs.Quat_180, [wave2, wave3], [wave4]);
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["ShockwaveShuffler"], new(-290, -10.5f, 874), GeneralFuncs.Quat_180, [wave2, wave3], [wave4]);
        var shufflerJuggleable = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["ShockwaveShuffler"], new(-290, 18, 915), GeneralFuncs.Quat_180, [wave2, wave3], [wave4]);
        // This Shuffler is given its own cooldown (3) and shockwave speed (125), unlike the one
        // spawned beside it.
        EnemyFuncs.SetShockwaveShufflerValues(shufflerJuggleable, cooldown:3, shockwaveSpeed:125);
    }

    public static void LayeredRoom()
    {
        // Works on the level's Enemies object: the arena is read from it, and its Wave 1 and that
        // wave's ActivateNextWave are reused.
        Transform roomTransform = GeneralFuncs.FindInactive("6 - Staircase Arena/6 Stuff/Enemies");

        var wave1 = roomTransform.Find("Wave 1");
        var tArena = ArenaFuncs.GetArena(roomTransform);
        var scNextWave = wave1.GetComponent<ActivateNextWave>();

        var scDoor1 = GeneralFuncs.FindDoor("DoorGreed (4)");
        var scDoor2 = GeneralFuncs.FindDoor("DoorGreed (8)");
        var scDoor3 = GeneralFuncs.FindDoor("DoorGreed (5)");
        Door[] scAllDoors = [scDoor1, scDoor2, scDoor3];

        var scHintMessage = ObjectActivatorFuncs.AddHudMessage(tArena.gameObject, "<color=#ffcc00>SCORCH</color>: an Idol that creates a <color=#ffcc00>sphere of lava</color> around an enemy");
        ArenaFuncs.SetArenaDelay(tArena, 2);
        // The arena and the existing next-wave component get the same three doors; DoorGreed (5)
        // becomes the forward door and lastWave is set.
        tArena.doors = scAllDoors;
        scNextWave.doors = scAllDoors;
        scNextWave.doorForward = scDoor3;
        scNextWave.lastWave = true;

        WaveFuncs.ClearWave(wave1, [scNextWave], [tArena]);

        // Set after ClearWave, so these values hold whatever ClearWave left in the fields: no next
        // enemies and a count of 0.
        scNextWave.nextEnemies = Array.Empty<GameObject>();
        scNextWave.enemyCount = 0;

        var wave2 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, true);
        var wave3 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, true);
        // ScorchCase with default Scorch values, while OutsideBridges passes a render queue for
        // its own.
        var scIdol = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["ScorchCase"], new(-287.5f, 0.5f, 534f), GeneralFuncs.Quat_180, [scNextWave], [tArena]);
        EnemyFuncs.SetScorchValues(scIdol);
        // The Gutterman feeds scNextWave, wave3 and wave2; wave2 opens the Scorch case and the
        // Mindflayer and Watchtower below link to wave3.
        var gutterman = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new(-290, 10.6f, 563), GeneralFuncs.Quat_180, [scNextWave, wave3, wave2], [tArena]);
        EnemyFuncs.AddStopper(gutterman);
        EnemyFuncs.SetIdolTarget(gutterman, scIdol, false);
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Mindflayer"], new(-290, 5.5f, 540.5f), GeneralFuncs.Quat_0, [scNextWave, wave2], [wave3]);
        EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Watchtower"], new(-290, .5f, 523), GeneralFuncs.Quat_0, [scNextWave, wave2], [wave3]);

        wave2.toActivate = [EnemyFuncs.GetCaseOpener(scIdol)];
    }

    public static void OutsideBridges()
    {
        Transform outsideBridges = GeneralFuncs.FindInactive("7 - Platforms/7 Stuff");

        // Switches off every child from GetChildren whose name starts with Trigger or Wave,
        // without naming each one.
        foreach (var t in Util.GetChildren(outsideBridges))
        {
            if (t.name.StartsWith("Trigger") || t.name.StartsWith("Wave"))
                t.gameObject.SetActive(false);
        }

        var bigRDoor1 = GeneralFuncs.FindDoor("DoorGreed (5)");
        var bigRDoor2 = GeneralFuncs.FindDoor("DoorGreed (6)");
        Door[] doorList = [bigRDoor1, bigRDoor2];

        // New trigger and arena with DoorGreed (5) and (6); DoorGreed (5) is also LayeredRoom's
        // forward door.
        var arenaTrigger = ArenaFuncs.MakeTrigger(outsideBridges, "Enemies", new(-240, 6, 665), new(-260, 26, 725));
        Transform wave1 = GeneralFuncs.MakeEmpty(outsideBridges, "Nemesis Wave 1").transform;

        var arena = ArenaFuncs.AddArena(arenaTrigger, doorList, false);
        var wave2 = WaveFuncs.AddActivation(wave1, [], null, false, 0, null, false, false);

        var bridge1 = outsideBridges.Find("BridgeDrop/Droppable");
        var bridge2 = outsideBridges.Find("BridgeDrop (1)/Droppable");
        bridge1.tag = "Floor"; //This has to be done to allow the bridges to fall
        bridge2.tag = "Floor";
        // The arena's activator event carries both Dropper objects with a delay of 0.
        ObjectActivatorFuncs.AddObjectActivator(arena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent([bridge1.Find("Dropper").gameObject, bridge2.Find("Dropper").gameObject]), 0, true, false, false, null);

        // Container for the Hideous Mass; its wave3 opens idol1's case. The Scorch idol itself
        // sits in wave1 and feeds wave2.
        Transform wave2Trigger = GeneralFuncs.MakeEmpty(outsideBridges, "Nemesis Wave HideousMass").transform;
        var wave3 = WaveFuncs.AddActivation(wave2Trigger, [], null, false, 0, null, false, true);
        var idol1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["ScorchCase"], new(-252.5f, 5.5f, 632.5f), GeneralFuncs.Quat_0, [wave2], [arena]);
        // lavaRenderQueue 3001 is passed for this Scorch, and its transform then goes through
        // SwitchToOutdoors; LayeredRoom's Scorch uses the defaults.
        EnemyFuncs.SetScorchValues(idol1, lavaRenderQueue: 3001);
        ObjectManipulationFuncs.SwitchToOutdoors(idol1.transform);
        // Hideous Mass radiance: third flag with 2 in the seventh slot; its idol target is the
        // Scorch case.
        var himas1 = EnemyFuncs.AddEnemy(wave2Trigger, LevelAssets.Enemies["HideousMass"], new(-250, 5.5f, 695), GeneralFuncs.Quat_180, [wave3], [arena]);
        EnemyFuncs.ApplyRadiance(himas1, false, false, true, false, null, 2, null, 1);
        EnemyFuncs.SetIdolTarget(himas1, idol1, true);

        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["RocketLauncher"], new(-290, -9.5f, 715), GeneralFuncs.Quat_0, [wave2], [arena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Providence"], new(-300, 25, 715), GeneralFuncs.Quat_180, [wave2], [arena]);
        EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Providence"], new(-270, 25, 715), GeneralFuncs.Quat_180, [wave2], [arena]);

        wave3.toActivate = [EnemyFuncs.GetCaseOpener(idol1)];

        // Third container, named Nemesis Wave 2: three Towers, three MaliciousFaces and an
        // Insurrectionist, all without triggers, feeding hardmodeDoor and linked to wave2.
        Transform wave3Trigger = GeneralFuncs.MakeEmpty(outsideBridges, "Nemesis Wave 2").transform;
        var hardmodeDoor = WaveFuncs.AddActivation(wave3Trigger, doorList, bigRDoor2, true, 0, null, false, false);

        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["Tower"], new(-290, -9.5f, 715), GeneralFuncs.Quat_180, [hardmodeDoor], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["MaliciousFace"], new(-250, 5.5f, 715), GeneralFuncs.Quat_180, [hardmodeDoor], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["Tower"], new(-242.5f, 5.5f, 675), GeneralFuncs.Quat_270, [hardmodeDoor], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["MaliciousFace"], new(-290, -9.5f, 635), GeneralFuncs.Quat_0, [hardmodeDoor], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["Tower"], new(-282.5f, -9.5f, 602.5f), GeneralFuncs.Quat_0, [hardmodeDoor], [wave2]);
        EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["MaliciousFace"], new(-290, -9.5f, 755.5f), GeneralFuncs.Quat_180, [hardmodeDoor], [wave2]);

        // Spawns at the same point as the Hideous Mass and teleports back there once its y check
        // against -30 is met; its radiance has 1.5 in the seventh slot.
        var insurrectionist = EnemyFuncs.AddEnemyNoTrigger(wave3Trigger, LevelAssets.Enemies["Insurrectionist"], new(-250, 5.5f, 695), GeneralFuncs.Quat_180, [hardmodeDoor], [wave2]);
        EnemyFuncs.ApplyRadiance(insurrectionist, false, false, true, false, null, 1.5f, null, 1);
        var insurrectionistTp = EnemyFuncs.AddTeleportOnCondition(insurrectionist, true);
        insurrectionistTp.AddCondition(new(-250, 5.5f, 695)).AddAxis(insurrectionist.transform, 'y', -30);

        var outsidebridges2hardmode = arena.GetOrAddComponent<ChallengeTrigger>();
        outsidebridges2hardmode.checkForNoEnemies = true;
        outsidebridges2hardmode.colliderless = false;
        outsidebridges2hardmode.disableOnExit = false;
        outsidebridges2hardmode.evenIfPlayerDead = false;
        outsidebridges2hardmode.type = ChallengeType.Basic;
    }

    public static void PreBigRoom()
    {
        Transform internalWall = GeneralFuncs.FindInactive("8 - Interior Hallway 2/2 Nonstuff");

        // Box in the second interior hallway carrying MusicFadeOut.
        var musicFadeTrigger = ArenaFuncs.MakeTrigger(internalWall, "Fade", new(-285, -9.5f, 774.5f), new(-295, .5f, 779.5f));
        musicFadeTrigger.AddComponent<MusicFadeOut>();

        // MusicManager is changed directly at patch time: boss theme on, its clip replaced with
        // the first clip of the MirrorRim soundtrack entry, and fadeOutSpeed set to 1.5.
        MonoSingleton<MusicManager>.Instance.useBossTheme = true;
        MonoSingleton<MusicManager>.Instance.bossTheme.clip = LevelAssets.SoundtrackSongs["MirrorRim"].clips[0];
        MonoSingleton<MusicManager>.Instance.fadeOutSpeed = 1.5f;

        var cp = CheckpointFuncs.FindCheckpoint("Checkpoint (4)");
        // On restart from Checkpoint (4) the music volume drops to 0 and ActivateDualWield runs;
        // MusicBosser later sets the volume back to 1.
        cp.onRestart.AddListener(() => MonoSingleton<MusicManager>.Instance.volume = 0f);
        cp.onRestart.AddListener(ActivateDualWield);

        var platforms = GeneralFuncs.FindInactive("7 - Platforms/7 Stuff");
        // Two boxes on the platforms: z 585 to 595 enables BigRoomSetterAlt and z 755 to 765
        // enables BigRoomSetterNormal, each calling BigRoomSetAlt with its own value.
        var bigRoomAltTrigger = ArenaFuncs.MakeTrigger(platforms, "BigRoomAlt", new(-296, -9.5f, 585), new(-284, 5.5f, 595));
        ObjectActivatorFuncs.AddObjectActivator(bigRoomAltTrigger, ObjectActivatorFuncs.MakeUltrakillEvent([GeneralFuncs.FindInactive("BigRoomSetterAlt").gameObject]), 0, false, false, false, null);
        var bigRoomNormalTrigger = ArenaFuncs.MakeTrigger(platforms, "BigRoomNormal", new(-296, -9.5f, 755), new(-284, 5.5f, 765));
        ObjectActivatorFuncs.AddObjectActivator(bigRoomNormalTrigger, ObjectActivatorFuncs.MakeUltrakillEvent([GeneralFuncs.FindInactive("BigRoomSetterNormal").gameObject]), 0, false, false, false, null);

        var building3Exterior = GeneralFuncs.FindInactive("Building 3 Exterior");
        // A box in Building 3 Exterior enables BigRoomSetterNormal together with the 9 - Final
        // Arena object, switching to the original layout.
        var fuckSkyBridge = ArenaFuncs.MakeTrigger(building3Exterior, "BigRoomNormal", new(-280, 41.5f, 921), new(-300, 61.5f, 941));
        ObjectActivatorFuncs.AddObjectActivator(fuckSkyBridge, ObjectActivatorFuncs.MakeUltrakillEvent([GeneralFuncs.FindInactive("BigRoomSetterNormal").gameObject, GeneralFuncs.FindInactive("9 - Final Arena").gameObject]), 0, false, false, false, null);

        // Portal from a point at y 25 to one at y 32, both under Building 3 Exterior, with Euler
        // 90 and 270 rotations and a 5 by 5 size; every entry flag is true while the exit passes
        // false for its first two.
        var activationPortal = PortalFuncs.MakePortal("FuckYou", PortalFuncs.MakePortalSide(building3Exterior, new(-290, 25, 931), Quaternion.Euler(90, 0, 0)), PortalFuncs.MakePortalSide(building3Exterior, new(-290, 32, 874), Quaternion.Euler(270, 180, 0)), new(5, 5));
        PortalFuncs.SetPortalEntry(activationPortal, true, true, true, true, true, true, true);
        PortalFuncs.SetPortalExit(activationPortal, false, false, true, true, true, true, true);
        PortalFuncs.SetPortalVisibility(activationPortal);
    }

    public static void ActivateDualWield()
    {
        var bigR = GeneralFuncs.FindInactive("9 - Final Arena");
        // Searches the final arena's children from last to first and enables the DualWieldPowerup
        // of the first "9 Stuff" match, then stops. A matching child without that object makes
        // Find return null and the call throw.
        foreach (var child in Enumerable.Reverse(Util.GetChildren(bigR)))
        {
            if (child.name.StartsWith("9 Stuff"))
            {
                child.Find("DualWieldPowerup").gameObject.SetActive(true);
                break;
            }
        }
    }

    public static void BigRoom()
    {
        Transform roomTransform = GeneralFuncs.FindInactive("9 - Final Arena/9 Stuff");
        Transform wave1 = GeneralFuncs.MakeEmpty(roomTransform, "Nemesis Wave 1").transform;

        var bigRDoor1 = GeneralFuncs.FindDoor("DoorGreed (7)");
        var bigRDoor2 = GeneralFuncs.FindDoor("DoorGreed (8)");
        Door[] doorList = [bigRDoor1, bigRDoor2];

        var arena = ArenaFuncs.GetArena(roomTransform);
        var wave2 = WaveFuncs.AddActivation(wave1, doorList, bigRDoor2, true, 0, null, false, false);

        // Created inactive under the scene root; the arena's activator enables it 1.9 seconds
        // after firing, and its ActionOnEnable runs MusicBosser on every enable.
        GameObject musicActivator = GeneralFuncs.MakeEmpty(roomTransform.root, "MusicBosser");
        musicActivator.SetActive(false);
        var aoe = musicActivator.AddComponent<ActionOnEnable>();
        aoe.enableEvent.AddListener(MusicBosser);
        aoe.oneTime = false;

        ObjectActivatorFuncs.AddObjectActivator(arena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent([musicActivator]), 1.9f, true, false, false, null);

        // The original arena keeps onlyWave true and gets a 2 second delay, unlike the clone's
        // arena.
        arena.enemies = Array.Empty<GameObject>();
        arena.onlyWave = true;
        ArenaFuncs.SetArenaDelay(arena, 2);

        // Moving the arena object would carry its Cube child with it, so the Cube's world position
        // is saved first and restored after the arena is placed at z 914.
        var arenaCube = arena.transform.Find("Cube");
        var originalCubePos = arenaCube.position;
        arena.transform.position = new(-290, -4.5f, 914);
        arenaCube.position = originalCubePos;

        // Both reapers get a boss bar with health set to 120. Only their names differ.
        var reaper1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MirrorReaper"], new(-255, .5f, 894), GeneralFuncs.Quat_180, [wave2], [arena], bossBar:true);
        EnemyFuncs.SetEnemyHealth(reaper1, newHealth: 120);
        EnemyFuncs.SetEnemyName(reaper1, newName:"MIRROR REAPER \"UNITY\"");
        var reaper2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MirrorReaper"], new(-325, .5f, 894), GeneralFuncs.Quat_180, [wave2], [arena], bossBar:true);
        EnemyFuncs.SetEnemyHealth(reaper2, newHealth: 120);
        EnemyFuncs.SetEnemyName(reaper2, newName:"MIRROR REAPER \"LOVE\"");

        // Starts inactive and is the only entry in wave2.toActivate, so it switches on when wave2
        // fires; forceOff and oneTime are set, and SetActiveChildren skips it by name.
        GameObject musicDeactivator = GeneralFuncs.MakeEmpty(roomTransform, "MusicDeactivator");
        musicDeactivator.SetActive(false);
        var musicDeactivatorScript = musicDeactivator.AddComponent<MusicDeactivator>();
        musicDeactivatorScript.forceOff = true;
        musicDeactivatorScript.oneTime = true;
        wave2.toActivate = [musicDeactivator];

        // Mirror and Reaper portals are 10 by 10, each with a frame whose entryDown piece is
        // hidden; BigRoomSetAlt blocks both whenever it is called with false.
        var portal3 = PortalFuncs.MakePortal("Mirror", PortalFuncs.MakePortalSide(null, new(-251.5f, 5.5f, 874), GeneralFuncs.Quat_90), PortalFuncs.MakePortalSide(null, new(-305, -9.5f, 854), GeneralFuncs.Quat_270), new(10, 10));
        var portal3frame = PortalFuncs.MakePortalFrame(portal3, true, null, true, false, 1f);
        portal3frame.entryDown.SetActive(false);
        PortalFuncs.SetPortalVisibility(portal3, true, true, true, 1, false, false);
        var portal4 = PortalFuncs.MakePortal("Reaper", PortalFuncs.MakePortalSide(null, new(-328.5f, 5.5f, 874), GeneralFuncs.Quat_270), PortalFuncs.MakePortalSide(null, new(-275, -9.5f, 894), GeneralFuncs.Quat_90), new(10, 10));
        var portal4frame = PortalFuncs.MakePortalFrame(portal4, true, null, true, false, 1f);
        portal4frame.entryDown.SetActive(false);
        PortalFuncs.SetPortalVisibility(portal4, true, true, true, 1, false, false);
    }

    public static void MusicBosser()
    {
        // Boss-fight reset: full volume undoes the 0 set on checkpoint restart, the boss theme
        // restarts from time 0, fadeSpeed rises to 10, dontMatch is set and both off flags are
        // cleared.
        MonoSingleton<MusicManager>.Instance.volume = 1f;
        MonoSingleton<MusicManager>.Instance.bossTheme.time = 0f;
        MonoSingleton<MusicManager>.Instance.fadeSpeed = 10f;
        MonoSingleton<MusicManager>.Instance.dontMatch = true;
        MonoSingleton<MusicManager>.Instance.forcedOff = false;
        MonoSingleton<MusicManager>.Instance.off = false;
    }
}
