/*
 * Rebuilds the encounters of one level at load time. Each room method finds scene objects by
 * hierarchy path or door name, empties or disables the stock triggers, and adds new enemies wired
 * to wave activations (ActivateNextWave), arenas (ActivateArena) and checkpoints. Patch calls the
 * room methods in a fixed order, and that order matters wherever one method reads what an earlier
 * one made or set, such as the cloned door "LargeDoor (N1)" and the door lists on shared
 * checkpoints. Rooms are linked through shared objects: the checkpoint named "Checkpoint" is
 * edited by DroneRoom, TightRoom and FountainRoom, and several doors are referenced from more than
 * one room. The three rank arrays are public static data that no code here reads.
 */
using BillionNemesis.Func;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
namespace BillionNemesis.LevelPatches {
    public static class PatchLevel1_1 {
        /// <summary>
        /// Each rank array holds four entries. killRanks and styleRanks rise with the index (14 to
        /// 47, 11000 to 19000), while timeRanks falls (420 to 210).
        /// </summary>
        public static int[] killRanks = new int[] { 14, 20, 38, 47 };
        public static int[] styleRanks = new int[] { 11000, 14500, 17000, 19000 };
        public static int[] timeRanks = new int[] { 420, 330, 260, 210 };
        /// <summary>
        /// LCorridorAddDoor must run before FountainRoom and LCorridor, because they look up the
        /// clone by the name "LargeDoor (N1)" that it assigns. FountainRoom also puts LargeDoor
        /// (12) on "Checkpoint (2)" before LCorridor, which then adds only the clone to that
        /// checkpoint. ClearAndInheritAllRooms runs last, after every room has been changed.
        /// </summary>
        public static void Patch() {
            DroneRoom();
            DroneRoomSecret();
            TightRoom();
            NailgunRoom();
            LongCorridor();
            TwoDrones();
            LCorridorAddDoor();
            FountainRoom();
            LCorridor();
            PreFinalRoom();
            FinalRoom();
            SlabTerminal();
            CheckpointFuncs.ClearAndInheritAllRooms();
        }
        /// <summary>
        /// Builds a two-stage fight. The existing arena trigger spawns wave 1 (four Schisms, a
        /// Swordsmachine and three Drones), and those enemies report to the wave's own
        /// ActivateNextWave. A death marker on wave 2 ties its activation to wave 1's, and wave 2's
        /// enemies carry no trigger of their own. Clearing wave 2 also turns on an object that
        /// shows a HUD message through a chain of activators set up at the end.
        /// </summary>
        public static void DroneRoom() {
            Transform room = GeneralFuncs.FindInactive("6 - Waterfall Arena/6 Stuff/Enemies");
            Transform wave1 = room.Find("Wave 1");
            ActivateArena arena = ArenaFuncs.GetArena(room, "EnemyTrigger");
            ActivateNextWave activate = wave1.GetComponent<ActivateNextWave>();
            Transform wave2 = room.Find("Wave 2");
            ActivateNextWave activate2 = wave2.GetComponent<ActivateNextWave>();
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
            // The scene's existing activate and arena are reused and handed to each added enemy
            // instead of creating new ones, so wave 1 stays linked to the same trigger objects.
            WaveFuncs.ClearWave(wave1, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(46f, 0.6f, 454f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(56f, 2f, 435.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true));
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(61f, 12.5f, 407f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(23.5f, 20.5f, 400.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            NemesisEnemy swordsmachine = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(46f, 0.6f, 400f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(24.5f, 28f, 445.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(68f, 26f, 450f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(45.5f, 26.5f, 400f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activate }, new ActivateArena[1] { arena }, true);
            // Two extra activations are added to wave 1. activateHud is built with the numeric
            // argument 3, and activateHudHP watches the Swordsmachine with a 10f threshold;
            // neither gets doors. Both are handed to the wave 2 enemies below.
            ActivateNextWave activateHud = WaveFuncs.AddActivation(wave1, new Door[] { }, null, false, 3, null, false, true);
            ActivateNextWaveHP activateHudHP = WaveFuncs.AddActivationHP(wave1, 10f, swordsmachine, new Door[] { }, null, false, null, true);
            // ClearWaveNoTrigger receives activate2, plus wave 1's activate as its second array.
            WaveFuncs.ClearWaveNoTrigger(wave2, new ActivateNextWave[] { activate2 }, new ActivateNextWave[] { activate });
            WaveFuncs.AddDeathMarker(wave2, activate, new ActivateNextWave[] { activate2 });
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["MaliciousFace"], new Vector3(36f, -3.5f, 427f), GeneralFuncs.Quat_90, new ActivateNextWave[] { activate2 }, new ActivateNextWave[] { activateHud }, new ActivateNextWaveHP[] { activateHudHP }));
            NemesisEnemy sentry = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(28f, -3.4f, 427f), GeneralFuncs.Quat_90, new ActivateNextWave[] { activate2 }, new ActivateNextWave[] { activateHud }, new ActivateNextWaveHP[] { activateHudHP });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(59f, 2f, 405f), GeneralFuncs.Quat_270, new ActivateNextWave[] { activate2 }, new ActivateNextWave[] { activateHud }, new ActivateNextWaveHP[] { activateHudHP });
            // This sentry gets a stopper with three flags set and a teleport condition anchored at
            // its own spawn point (28, -3.4, 427) with an x axis value of 24. The second sentry at
            // (59, 2, 405) gets neither, and the Malicious Face gets only the plain stopper.
            EnemyFuncs.AddStopper(sentry, true, true, true);
            EnemyFuncs.AddTeleportOnCondition(sentry, true, false, true, true).AddCondition(new Vector3(28f, -3.4f, 427f), true).AddAxis(sentry.transform, 'x', 24f);
            // The HUD message uses three inactive objects under the scene root. The target holds
            // the message, an activator turns the target on with a delay of 0f, and a deactivator
            // is built with a delay argument of 0.1f.
            GameObject hudMessageTarget = GeneralFuncs.MakeEmpty(room.root, "HudMessage");
            hudMessageTarget.SetActive(false);
            string paragraphMessage = "I really hope there are no <color=orange>radiant enemies</color> with increased <color=green>health</color> <b>AND/OR</b> <color=#0ff>speed</color>& That would be a danger!";
            ObjectActivatorFuncs.AddHudMessage(hudMessageTarget, paragraphMessage, timed: false, timerTime: 8f);
            // A single ObjectActivationCheck on the root gates the activator through its obac
            // field. It starts ready, and the deactivator's listener sets readyToActivate to
            // false, so this shared flag is the only link between the two activators.
            ObjectActivationCheck hudMessageObac = room.root.gameObject.AddComponent<ObjectActivationCheck>();
            hudMessageObac.readyToActivate = true;
            GameObject hudMessageActivatorObject = GeneralFuncs.MakeEmpty(room.root, "HudMessageActivator");
            hudMessageActivatorObject.SetActive(false);
            ObjectActivator hudMessageActivate = ObjectActivatorFuncs.AddObjectActivator(hudMessageActivatorObject, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { hudMessageTarget }), 0f);
            hudMessageActivate.obac = hudMessageObac;
            GameObject hudMessageDeactivatorObject = GeneralFuncs.MakeEmpty(room.root, "HudMessageDeactivator");
            hudMessageDeactivatorObject.SetActive(false);
            ObjectActivator hudMessageDeactivate = ObjectActivatorFuncs.AddObjectActivator(hudMessageDeactivatorObject, ObjectActivatorFuncs.MakeUltrakillEvent(), 0.1f);
            hudMessageDeactivate.events.onActivate.AddListener(() => hudMessageObac.readyToActivate = false);
            // Wave 2's activation turns on the activator object. The activator's own event list
            // then turns on the deactivator, which is what clears the flag.
            Util.ArrayAdd(ref activate2.toActivate, new GameObject[] { hudMessageActivatorObject });
            Util.ArrayAdd(ref hudMessageActivate.events.toActivateObjects, hudMessageDeactivatorObject);
            // On checkpoint restart the activator object is switched off again, so a later clear
            // of wave 2 can switch it on once more.
            checkpoint.onRestart.AddListener(() => hudMessageActivatorObject.SetActive(false));
            CheckpointFuncs.UpdateRoomInCheckpoint(room.parent, checkpoint); // Refresh cp to ensure all enemies are seen
        }
        /// <summary>
        /// Replaces the secret arena's stock enemy list with an empty array and fills a new
        /// "Nemesis Enemies" child with four Providences. They report only to that arena with an
        /// empty wave list, so no ActivateNextWave counts their deaths.
        /// </summary>
        public static void DroneRoomSecret() {
            Transform room = GeneralFuncs.FindInactive("6 - Waterfall Arena/6 Nonstuff/Secret Area");
            Transform enemyParent = GeneralFuncs.MakeEmpty(room, "Nemesis Enemies").transform;
            ActivateArena arena = room.GetComponentInChildren<ActivateArena>();
            arena.enemies = new GameObject[] { };
            arena.onlyWave = true;
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Providence"], new Vector3(22.5f, 28.5f, 427.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Providence"], new Vector3(54f, 18.5f, 452f), GeneralFuncs.Quat_225, new ActivateNextWave[] { }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Providence"], new Vector3(61f, 22.5f, 417f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Providence"], new Vector3(41f, 9.5f, 404.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { arena }, true);
        }
        /// <summary>
        /// Adds a single wave (two Mortars and a radiant Ferryman) under the Wave 1 trigger's
        /// arena, which now also holds the room's two exit doors. The Wave 2 trigger's object is
        /// switched off, so only the first trigger remains.
        /// </summary>
        public static void TightRoom() {
            Transform room = GeneralFuncs.FindInactive("7 - Castle Entrance/7 Stuff/Enemies");
            Transform wave1 = room.Find("Wave 1");
            ActivateArena waveArena = ArenaFuncs.GetArena(room, "Wave 1 Trigger");
            ActivateArena roomArena = ArenaFuncs.GetArena(room, "Wave 2 Trigger");
            // LargeDoor (5) is looked up within this room's root because PreFinalRoom looks up the
            // same name under "12 - Hall". LargeDoor (7) is looked up by name alone.
            Door nextDoor1 = GeneralFuncs.FindDoorByRoom("LargeDoor (5)", room.root);
            Door nextDoor2 = GeneralFuncs.FindDoor("LargeDoor (7)");
            Door[] allNextDoors = new Door[] { nextDoor1, nextDoor2 };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
            waveArena.onlyWave = false;
            waveArena.doors = allNextDoors;
            // "Checkpoint" is the same checkpoint that FountainRoom later extends with the
            // secret-area doors, so its doorsToUnlock ends up holding both sets.
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, allNextDoors);
            WaveFuncs.ClearWave(wave1, new ActivateNextWave[] { }, new ActivateArena[] { waveArena });
            ActivateNextWave act = WaveFuncs.AddActivation(wave1, allNextDoors, nextDoor2, true);
            NemesisEnemy mortar1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(46f, 26f, 458f), Quaternion.Euler(0f, 90f, 90f), new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            NemesisEnemy mortar2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(46f, 29f, 532f), Quaternion.Euler(0f, 270f, 90f), new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            NemesisEnemy ferryman = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Ferryman"], new Vector3(46f, 1.6f, 510.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            // The Ferryman gets radiance with only the third flag set, while each Mortar gets a
            // speed buff with multiplier 2f.
            EnemyFuncs.ApplyRadiance(ferryman, false, false, true);
            EnemyFuncs.ApplyRadiance(mortar1, buffSpeed: true, speedMult: 2f);
            EnemyFuncs.ApplyRadiance(mortar2, buffSpeed: true, speedMult: 2f);
            // The Ferryman's teleport condition passes the vector (0, 0, 5) with false, whereas
            // DroneRoom's sentry passes a position with true. This call then sets the z axis value
            // to 457.
            EnemyFuncs.AddTeleportOnCondition(ferryman, true, false, true, true).AddCondition(new Vector3(0f, 0f, 5f), false).AddAxis(ferryman.transform, 'z', 457f);
            roomArena.gameObject.SetActive(false);
        }
        /// <summary>
        /// Switches off both enemy triggers in the hall and adds no enemies, so this method starts
        /// no encounter.
        /// </summary>
        public static void NailgunRoom() {
            Transform room = GeneralFuncs.FindInactive("9 - Castle Hall/9 Stuff/Enemies");
            Transform enemyTrigger = room.Find("EnemyTrigger");
            enemyTrigger.gameObject.SetActive(false);
            Transform enemyTrigger2 = room.Find("EnemyTrigger2");
            enemyTrigger2.gameObject.SetActive(false);
        }
        /// <summary>
        /// Disables wave 1's trigger and makes wave 2 the room's only fight: two Idols, a
        /// Gutterman, a Sentry and two Mannequins. All of them report to a new activation that
        /// opens LargeDoor (9) and LargeDoor (11).
        /// </summary>
        public static void LongCorridor() {
            Transform room = GeneralFuncs.FindInactive("10 - Long Corridor/10 Stuff/Enemies");
            Transform triggerOne = room.Find("Wave 1 Trigger");
            triggerOne.gameObject.SetActive(false);
            Transform wave2 = room.Find("Wave 2");
            ActivateArena waveArena = ArenaFuncs.GetArena(room, "Wave 2 Trigger");
            Door nextDoor1 = GeneralFuncs.FindDoor("LargeDoor (9)");
            Door nextDoor2 = GeneralFuncs.FindDoor("LargeDoor (11)");
            Door[] allNextDoors = new Door[] { nextDoor1, nextDoor2 };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, allNextDoors);
            waveArena.onlyWave = false;
            waveArena.doors = allNextDoors;
            ActivateNextWave act = WaveFuncs.AddActivation(wave2, allNextDoors, nextDoor2, true);
            WaveFuncs.ClearWave(wave2, new ActivateNextWave[] { }, new ActivateArena[] { waveArena });
            NemesisEnemy idol1 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Idol"], new Vector3(-8f, 21f, 578f), GeneralFuncs.Quat_180, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            NemesisEnemy idol2 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Idol"], new Vector3(-8f, 21f, 492.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            NemesisEnemy gutterman = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Gutterman"], new Vector3(-15f, 21.5f, 483.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            NemesisEnemy sentry = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-15f, 21.5f, 583f), GeneralFuncs.Quat_180, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Mannequin"], new Vector3(-23f, 21.5f, 521.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Mannequin"], new Vector3(-6.5f, 21.5f, 556f), GeneralFuncs.Quat_180, new ActivateNextWave[] { act }, new ActivateArena[] { waveArena }, true);
            EnemyFuncs.AddStopper(gutterman);
            EnemyFuncs.AddStopper(sentry);
            // Each Idol sits at the opposite end of the corridor from its target. idol1 is at z
            // 578 with the Gutterman at z 483.5, and idol2 is at z 492.5 with the Sentry at z 583.
            EnemyFuncs.SetIdolTarget(gutterman, idol1);
            EnemyFuncs.SetIdolTarget(sentry, idol2);
        }
        /// <summary>
        /// Disables the corner hallway's enemy trigger and adds nothing in its place.
        /// </summary>
        public static void TwoDrones() {
            Transform room = GeneralFuncs.FindInactive("5 - Corner Hallway/5 Stuff/Enemies");
            Transform enemyTrigger = room.Find("EnemyTrigger");
            enemyTrigger.gameObject.SetActive(false);
        }
        /// <summary>
        /// Clones LargeDoor (12) at (81, -5, 300) and names it "LargeDoor (N1)" so later methods
        /// can find it. It also shrinks the clone to 0.9 on y and z, hides its frame and adds "3 -
        /// Skull Field" to the rooms it activates. This must run before any lookup of that name.
        /// </summary>
        public static void LCorridorAddDoor() {
            Door refDoor = GeneralFuncs.FindDoor("LargeDoor (12)");
            Transform door = GameObject.Instantiate(refDoor.gameObject, new Vector3(81f, -5f, 300f), GeneralFuncs.Quat_0).transform;
            door.name = "LargeDoor (N1)";
            door.localScale = new Vector3(1f, 0.9f, 0.9f);
            door.Find("DoorFrame").gameObject.SetActive(false);
            Util.ArrayAdd(ref door.GetComponent<Door>().activatedRooms, GeneralFuncs.FindInactive("3 - Skull Field").gameObject);
        }
        /// <summary>
        /// The ground enemies and the angels both come with the arena that holds the doors. The
        /// ground enemies count toward angelSpawn and the angels toward `death`; when the angels
        /// are dead, a death marker counts one more death for angelSpawn, which opens the doors.
        /// </summary>
        public static void FountainRoom() {
            Transform room = GeneralFuncs.FindInactive("1 - First Field/1 Stuff/Enemies");
            Transform enemyParent = room;
            ActivateArena arena = ArenaFuncs.GetArena(room, "Trigger");
            Door door1 = GeneralFuncs.FindDoor("LargeDoor");
            Door door2 = GeneralFuncs.FindDoor("LargeDoor (12)");
            Door[] allDoors = new Door[] { door1, door2 };
            // "Checkpoint (2)" unlocks this room's doors plus the two TightRoom exit doors:
            // LargeDoor (5) under "7 - Castle Entrance" and LargeDoor (7). "Checkpoint" unlocks
            // this room's doors plus LargeDoor (10) and the cloned LargeDoor (N1).
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
            Door bossDoor = GeneralFuncs.FindDoorByRoom("LargeDoor (5)", GeneralFuncs.FindInactive("7 - Castle Entrance"));
            Door bossDoorZero = GeneralFuncs.FindDoor("LargeDoor (7)");
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, new Door[] { door1, door2, bossDoor, bossDoorZero });
            CheckPoint checkpointS = CheckpointFuncs.FindCheckpoint("Checkpoint");
            Door secretDoor = GeneralFuncs.FindDoor("LargeDoor (10)");
            Door secretDoorZero = GeneralFuncs.FindDoor("LargeDoor (N1)");
            Util.ArrayAdd(ref checkpointS.doorsToUnlock, new Door[] { door1, door2, secretDoor, secretDoorZero });
            arena.onlyWave = false;
            arena.doors = allDoors;
            ActivateNextWave angelSpawn = WaveFuncs.AddActivation(enemyParent, allDoors, door2, true);
            ActivateNextWave activationHud = WaveFuncs.AddActivation(enemyParent, new Door[] { }, null, false, 3, null, false, true);
            WaveFuncs.ClearWave(enemyParent, new ActivateNextWave[] { }, new ActivateArena[] { arena });
            // The angels get a new sibling object under enemyParent's parent, created after
            // ClearWave has run on enemyParent, so the angels never sit under enemyParent.
            GameObject angelParentTarget = GeneralFuncs.MakeEmpty(enemyParent.parent, "Enemies Angels");
            Transform angelParent = angelParentTarget.transform;
            // This activation counts the angels and, once they are dead, turns on the death marker
            // on enemyParent.
            ActivateNextWave death = WaveFuncs.AddActivation(angelParent, new Door[] { }, null, false, 0, null, false, true);
            WaveFuncs.AddDeathMarker(enemyParent, death, new ActivateNextWave[] { angelSpawn });
            EnemyFuncs.AddEnemy(angelParent, LevelAssets.Enemies["Virtue"], new Vector3(-7.5f, 6.5f, 337.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { death }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(angelParent, LevelAssets.Enemies["Virtue"], new Vector3(7.5f, 6.5f, 323f), GeneralFuncs.Quat_0, new ActivateNextWave[] { death }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(angelParent, LevelAssets.Enemies["Providence"], new Vector3(-21f, 15.2f, 308f), GeneralFuncs.Quat_45, new ActivateNextWave[] { death }, new ActivateArena[] { arena }, true);
            // The ground enemies are a Schism with a stopper, four Soldiers and two Strays. The
            // arena trigger spawns all of them, and they report to angelSpawn.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(-7.5f, 1.5f, 323f), GeneralFuncs.Quat_45, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true));
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Soldier"], new Vector3(7.5f, -9.5f, 308f), GeneralFuncs.Quat_0, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Soldier"], new Vector3(-7.5f, -9.8f, 308f), GeneralFuncs.Quat_0, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Soldier"], new Vector3(-26f, -9.8f, 323f), GeneralFuncs.Quat_90, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Soldier"], new Vector3(-26f, -9.4f, 336f), GeneralFuncs.Quat_90, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Stray"], new Vector3(-0.5f, -9.8f, 353.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Stray"], new Vector3(17.5f, -9.8f, 329.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { angelSpawn }, new ActivateArena[] { arena }, true);
            // The three EyeMalicious have no trigger. They report to angelSpawn and also to
            // activationHud, which was built with 3 as its numeric argument.
            EnemyFuncs.AddEnemyNoTrigger(enemyParent, LevelAssets.Enemies["EyeMalicious"], new Vector3(-28f, 14.5f, 330f), GeneralFuncs.Quat_90, new ActivateNextWave[] { angelSpawn }, new ActivateNextWave[] { activationHud });
            EnemyFuncs.AddEnemyNoTrigger(enemyParent, LevelAssets.Enemies["EyeMalicious"], new Vector3(28f, 14.5f, 330f), GeneralFuncs.Quat_270, new ActivateNextWave[] { angelSpawn }, new ActivateNextWave[] { activationHud });
            EnemyFuncs.AddEnemyNoTrigger(enemyParent, LevelAssets.Enemies["EyeMalicious"], new Vector3(0f, 14.5f, 302f), GeneralFuncs.Quat_0, new ActivateNextWave[] { angelSpawn }, new ActivateNextWave[] { activationHud });
        }
        /// <summary>
        /// A one-wave room whose activation opens LargeDoor (12) and the cloned LargeDoor (N1). Its
        /// enemies are two Idols, a Very Cancerous Rodent and two Guttertanks with stoppers.
        /// </summary>
        public static void LCorridor() {
            Transform room = GeneralFuncs.FindInactive("2 - Indoors/2 Stuff/Enemies");
            Transform enemyParent = room;
            ActivateArena arena = ArenaFuncs.GetArena(room, "EnemyTrigger");
            Door nextDoor1 = GeneralFuncs.FindDoor("LargeDoor (12)");
            Door nextDoor2 = GeneralFuncs.FindDoor("LargeDoor (N1)");
            Door[] allNextDoors = new Door[] { nextDoor1, nextDoor2 };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
            // Only the clone is added here, because FountainRoom, which Patch runs first, has
            // already put LargeDoor (12) on "Checkpoint (2)".
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, nextDoor2);
            arena.onlyWave = false;
            arena.doors = allNextDoors;
            ActivateNextWave act = WaveFuncs.AddActivation(enemyParent, allNextDoors, nextDoor2, true);
            WaveFuncs.ClearWave(enemyParent, new ActivateNextWave[] { }, new ActivateArena[] { arena });
            NemesisEnemy goodIdol = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Idol"], new Vector3(89f, -4.5f, 310f), GeneralFuncs.Quat_270, new ActivateNextWave[] { act }, new ActivateArena[] { arena }, true);
            NemesisEnemy badIdol = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Idol"], new Vector3(41f, -4.5f, 322f), GeneralFuncs.Quat_0, new ActivateNextWave[] { act }, new ActivateArena[] { arena }, true);
            // The rodent is the only AddEnemy call in this file that passes a second trailing
            // true.
            NemesisEnemy rodent = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["VeryCancerousRodent"], new Vector3(81f, -5f, 330f), GeneralFuncs.Quat_225, new ActivateNextWave[] { act }, new ActivateArena[] { arena }, true, true);
            NemesisEnemy guttertank1 = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Guttertank"], new Vector3(81f, -4.8f, 303.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { act }, new ActivateArena[] { arena }, true);
            NemesisEnemy guttertank2 = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Guttertank"], new Vector3(34.5f, -4.8f, 330f), GeneralFuncs.Quat_90, new ActivateNextWave[] { act }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddStopper(guttertank1);
            EnemyFuncs.AddStopper(guttertank2);
            // The rodent is given both Idols as an array, unlike LongCorridor, where each target
            // gets one Idol.
            EnemyFuncs.SetIdolTarget(rodent, new NemesisEnemy[] { goodIdol, badIdol });
        }
        /// <summary>
        /// Five enemies open the two doors through doorActivator. A rodent, a Cerberus and a Schism
        /// come from the arena trigger; a Cerberus and a Schism with no trigger also report to
        /// activateHud, which was built with 1. The radiant Deathcatcher gets an empty wave list,
        /// so doorActivator does not count its death.
        /// </summary>
        public static void PreFinalRoom() {
            Transform room = GeneralFuncs.FindInactive("12 - Hall/12 Stuff/Enemies");
            Transform enemyParent = room;
            ActivateArena arena = ArenaFuncs.GetArena(room, "Cube");
            // This LargeDoor (5) is the one under "12 - Hall", not the TightRoom door of the same
            // name, which is why the lookup is scoped to the root.
            Door door1 = GeneralFuncs.FindDoorByRoom("LargeDoor (5)", room.root);
            Door door2 = GeneralFuncs.FindDoor("LargeDoor (10)");
            Door[] allDoors = new Door[] { door1, door2 };
            arena.onlyWave = false;
            arena.doors = allDoors;
            // Killing the doorActivator enemies opens both doors.
            ActivateNextWave doorActivator = WaveFuncs.AddActivation(enemyParent, allDoors, door2, true);
            ActivateNextWave activateHud = WaveFuncs.AddActivation(enemyParent, new Door[] { }, null, false, 1, null, false, true);
            WaveFuncs.ClearWave(enemyParent, new ActivateNextWave[] { }, new ActivateArena[] { arena });
            NemesisEnemy deathcatcher = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Deathcatcher"], new Vector3(81f, -6f, 184.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { arena }, true);
            EnemyFuncs.ApplyRadiance(deathcatcher, false, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["VeryCancerousRodent"], new Vector3(81f, -6f, 197f), GeneralFuncs.Quat_0, new ActivateNextWave[] { doorActivator }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Cerberus"], new Vector3(64f, -3.4f, 219f), GeneralFuncs.Quat_90, new ActivateNextWave[] { doorActivator }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(64f, -3.4f, 199f), GeneralFuncs.Quat_90, new ActivateNextWave[] { doorActivator }, new ActivateArena[] { arena }, true);
            EnemyFuncs.AddEnemyNoTrigger(enemyParent, LevelAssets.Enemies["Cerberus"], new Vector3(98f, -3.4f, 199f), GeneralFuncs.Quat_270, new ActivateNextWave[] { doorActivator }, new ActivateNextWave[] { activateHud });
            EnemyFuncs.AddEnemyNoTrigger(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(98f, -3.4f, 219f), GeneralFuncs.Quat_270, new ActivateNextWave[] { doorActivator }, new ActivateNextWave[] { activateHud });
        }
        /// <summary>
        /// Wave 1 is two Powers, each watched by its own HP activation at 15f. Wave 2 holds a
        /// Mindflayer without a trigger; it is tied to wave 1 through a death marker and lists both
        /// HP activations. A new checkpoint "Last" is also placed.
        /// </summary>
        public static void FinalRoom() {
            Transform room = GeneralFuncs.FindInactive("13 - End Room/13 Stuff/Enemies");
            Transform wave1 = room.Find("Wave 1");
            ActivateArena arena = ArenaFuncs.GetArena(room, "Trigger");
            ActivateNextWave activate = wave1.GetComponent<ActivateNextWave>();
            Transform wave2 = room.Find("Wave 2");
            ActivateNextWave activate2 = wave2.GetComponent<ActivateNextWave>();
            ObjectActivator objectActivate = arena.GetComponent<ObjectActivator>();
            // Removes "12 - Hall" and "3 - Skull Field" from the arena trigger's
            // toDisActivateObjects list, so this trigger no longer lists them for deactivation.
            Util.ArrayRemove(ref objectActivate.events.toDisActivateObjects, new GameObject[] { GeneralFuncs.FindInactive("12 - Hall").gameObject, GeneralFuncs.FindInactive("3 - Skull Field").gameObject });
            WaveFuncs.ClearWave(wave1, new ActivateNextWave[] { activate }, new ActivateArena[] { arena });
            NemesisEnemy power1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Power"], new Vector3(63f, -1f, 158.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { activate }, new ActivateArena[] { arena }, true);
            NemesisEnemy power2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Power"], new Vector3(99f, -1f, 158.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { activate }, new ActivateArena[] { arena }, true);
            ActivateNextWaveHP subAct = WaveFuncs.AddActivationHP(wave1, 15f, power1, new Door[] { }, null, false, null, true);
            ActivateNextWaveHP subAct2 = WaveFuncs.AddActivationHP(wave1, 15f, power2, new Door[] { }, null, false, null, true);
            // Unlike DroneRoom, only the wave's own activation is passed here, with no second
            // array.
            WaveFuncs.ClearWaveNoTrigger(wave2, new ActivateNextWave[] { activate2 });
            WaveFuncs.AddDeathMarker(wave2, activate, new ActivateNextWave[] { activate2 });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(81f, -.75f, 140.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { activate2 }, new ActivateNextWave[] { }, new ActivateNextWaveHP[] { subAct, subAct2 });
            // Checkpoint "Last" goes at (81, -6, 178) with the level root and LargeDoor (10). That
            // is the same door PreFinalRoom opens and "Checkpoint" unlocks.
            CheckpointFuncs.MakeCheckpoint("Last", new Vector3(81f, -6f, 178f), GeneralFuncs.Quat_180, room.root.gameObject, new Door[] { GeneralFuncs.FindDoor("LargeDoor (10)") });
        }
        /// <summary>
        /// Places a text terminal among the end room's "13 Nonstuff" objects at (81, 10.5, 139),
        /// rotated 180 degrees about z, with centered alignment and TextMeshPro rich-text tags in
        /// its content. It then moves the terminal to the layer named "Outdoors".
        /// </summary>
        public static void SlabTerminal() {
            Transform room = GeneralFuncs.FindInactive("13 - End Room/13 Nonstuff");
            string terminalContent =
               "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 6:</color>\r\n" +
                "<align=\"justified\">Yes the Very Cancerous Rodent is distinct enough from other enemies gameplay-wise to actually appear in encounters. I'm open to using basically any enemy as long as that fact is true";
            Transform terminalObject = ObjectFuncs.PlaceTerminalTestament(room, terminalContent, new Vector3(81f, 10.5f, 139f), Quaternion.Euler(0f, 0f, 180f),
                alignment: TextAlignmentOptions.Center);
            terminalObject.gameObject.layer = LayerMask.NameToLayer("Outdoors");
        }
    }
}
