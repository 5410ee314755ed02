/*
 * Rebuilds one level's rooms when Patch is called, by finding existing scene objects through
 * hierarchy path strings, clearing or re-pointing their waves and arenas, then adding replacement
 * enemies, hazards, altars, messages and checkpoints through the helper classes. Rooms are tied
 * together by shared Door, ActivateArena and ActivateNextWave references, so a wave's activator
 * and the doors handed to it decide what opens when it completes. SetEnvironment creates two named
 * objects that ResetEnvironment later finds by name when the tesla coils in FourStrayRoom fire.
 * Checkpoint door lists and exceptions are edited room by room, and
 * CheckpointFuncs.ClearAndInheritAllRooms runs last, after every room has been changed.
 */
using System;
using System.IO;
using UnityEngine;
using BepInEx;
using HarmonyLib;
using BillionNemesis.Func;
using SpawnerArmExtras;
using TMPro;

namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel0_3
    {
        /// <summary>
        /// Four kill thresholds rising from 11 to 28; index i lines up with index i of styleRanks
        /// and timeRanks.
        /// </summary>
        public static int[] killRanks = new int[] { 11, 19, 25, 28 };
        public static int[] styleRanks = new int[] { 8500, 11500, 13500, 15000 };
        /// <summary>
        /// Unlike the other two arrays these fall, from 370 to 220, so a later index pairs with a
        /// smaller time.
        /// </summary>
        public static int[] timeRanks = new int[] { 370, 310, 260, 220 };
        /// <summary>
        /// Room methods run first and checkpoint work runs last, because FirstSwordsmachineRoom and
        /// OverpassRoom append doors to CheckPoint.doorsToUnlock before AddAllCheckpointExceptions
        /// and ClearAndInheritAllRooms touch the same checkpoints. SetEnvironment only has to run
        /// before the tesla coil event fires at play time, since ResetEnvironment looks its objects
        /// up when called, not when registered.
        /// </summary>
        public static void Patch()
        {
            TallRoom();
            TallRoomSecret();
            FourStrayRoom();
            SchismRoom();
            Staircase();
            FirstSwordsmachineRoom();
            OverpassRoom();
            TightCorridor();
            MultiHazardRoom();
            TallRoomUpper();
            PreSecondSwordsmachineTerminal();
            SecondSwordsmachineRoom();
            SetEnvironment();
            AddAllCheckpointExceptions();
            CheckpointFuncs.ClearAndInheritAllRooms();
        }
        public static void SetEnvironment()
        {
            // The object names "LightManipulator" and "MusicSlower" are the exact strings
            // ResetEnvironment passes to FindInactive, so a rename must change both places.
            GameObject manipulatorObject = GeneralFuncs.MakeEmpty(null, "LightManipulator");
            LightManipulator lightManipulator = manipulatorObject.AddComponent<LightManipulator>();
            lightManipulator.Configure(0.125f, true, true);
            GameObject slowerObject = GeneralFuncs.MakeEmpty(null, "MusicSlower");
            MusicSlower musicSlower = slowerObject.AddComponent<MusicSlower>();
            musicSlower.multiplier = 0.1f;
        }
        public static void AddAllCheckpointExceptions()
        {
            // FindObjectsInactive.Include also returns checkpoints in rooms that are still
            // disabled; FindObjectsSortMode.None leaves the order arbitrary, which is fine because
            // each checkpoint is handled on its own.
            foreach(CheckPoint checkpoint in UnityEngine.Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                // Exact name match on the object the checkpoint activates; only that one
                // checkpoint is left without the "11 Contents" exception.
                if (checkpoint.toActivate.name == "10B - Second Encounter")
                {
                    continue;
                }
                CheckpointFuncs.AddInheritRoomExceptions(checkpoint, new string[] { "11 Contents"});
            }
        }
        public static void TallRoom()
        {
            /* Get room & its enemies transform, main arena & doors */
            Transform roomTransform = GeneralFuncs.FindInactive("1 - Main Room - Floor 1/1 Content");
            Transform enemiesTransform = roomTransform.Find("Enemies");
            ActivateArena mainArena = ArenaFuncs.GetArena(enemiesTransform, "Cube");
            // The same two door path strings are looked up again in FourStrayRoom; what each path
            // resolves to is decided inside FindDoor.
            Door door0 = GeneralFuncs.FindDoor("Door (Large) With Controllers/Door (Large)");
            Door door1 = GeneralFuncs.FindDoor("Door (Large) With Controllers (1)/Door (Large)");
            // The arena's doors are replaced, not appended to, so only these two doors are handled
            // by this arena.
            mainArena.doors = new Door[] { door0, door1 };
            mainArena.onlyWave = false;
            /* Completely reset all waves, unlink main arena, add mid wave activator & enemies */
            WaveFuncs.ClearWave(enemiesTransform, null, new ActivateArena[] { mainArena });
            // Created after ClearWave, so the new activator is not among whatever ClearWave acts
            // on; both enemies below are linked to it and to mainArena.
            ActivateNextWave wave1Activator = WaveFuncs.AddActivation(enemiesTransform, new Door[] { door0 }, door0);
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Ferryman"], new Vector3(0, -10, 307), GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1Activator }, new ActivateArena[] { mainArena });
            // AddEnemy returns the spawned NemesisEnemy, so the scale is applied to the new
            // Guttertank, e.g. a scale of 1 becomes 0.9 on each axis.
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Guttertank"], new Vector3(0, 10, 302.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1Activator }, new ActivateArena[] { mainArena }).transform.localScale *= 0.9f;
            /* Break floor */
            Transform floor2Transform = GeneralFuncs.FindInactive("10 - Main Room - Floor 2/10 Contents");
            // Called without includeInactive, so the glass set is whatever the default
            // GetComponentsInChildren returns at patch time.
            Glass[] floor2Glasses = floor2Transform.GetComponentsInChildren<Glass>();
            foreach (Glass glass in floor2Glasses)
            {
                glass.broken = true;
            }
        }
        public static void TallRoomSecret()
        {
            /* Get room & its enemies transform, main arena */
            Transform roomTransform = GeneralFuncs.FindInactive("1 - Main Room - Floor 1/1 Content").Find("Secret");
            Transform enemiesTransform = roomTransform.Find("Enemies");
            // Here the arena is looked up on the Secret room itself, not on its Enemies child as
            // in TallRoom.
            ActivateArena mainArena = ArenaFuncs.GetArena(roomTransform, "Trigger");
            /* Add wave incrementer */
            ActivateNextWave wave0Activator = WaveFuncs.AddActivation(enemiesTransform, new Door[] {}, null, true, 2);
            WaveFuncs.ClearWave(enemiesTransform, null, new ActivateArena[] { mainArena });
            /* Clear trigger & add enemies */
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Mindflayer"], new Vector3(-6, -16, 315), GeneralFuncs.Quat_90, null, new ActivateArena[] { mainArena }).transform.localScale *= 0.6f;
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Mindflayer"], new Vector3(6, -16, 315), GeneralFuncs.Quat_270, null, new ActivateArena[] { mainArena }).transform.localScale *= 0.6f;
        }
        public static void FourStrayRoom()
        {
            /* Get room & its enemies transform, doors, main arena */
            Transform roomTransform = GeneralFuncs.FindInactive("2 - Side Hallway - Floor 1/2 Content");
            Transform enemiesTransform = roomTransform.Find("Enemies");
            ActivateArena mainArena = ArenaFuncs.GetArena(enemiesTransform, "Cube (1)");
            Door door0 = GeneralFuncs.FindDoor("Door (Large) With Controllers/Door (Large)");
            Door door1 = GeneralFuncs.FindDoor("Door (Large) With Controllers (1)/Door (Large)");
            Door[] doors = new Door[] { door0, door1 };
            // The arena starts disabled and is switched on only through the coil activator's
            // toActivateObjects list built at the end of this method.
            mainArena.gameObject.SetActive(false);
            Vector3 mainArenaScale = mainArena.transform.localScale;
            // Only the z axis is stretched, e.g. a scale of (1, 1, 1) becomes (1, 1, 30); x and y
            // keep their values.
            mainArena.transform.localScale = new Vector3(mainArenaScale.x, mainArenaScale.y, 30*mainArenaScale.z);
            mainArena.onlyWave = false;
            mainArena.doors = doors;
            /* Completely reset all waves, unlink main arena, add enemies & fluid room behaviour */
            WaveFuncs.ClearWave(enemiesTransform, null, new ActivateArena[] { mainArena });
            // All three enemies below report to this activator, which is given both room doors
            // plus door1 as its separate door argument.
            ActivateNextWave afterActivator = WaveFuncs.AddActivation(enemiesTransform, doors, door1);
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Cerberus"], new Vector3(-11, 15, 346), GeneralFuncs.Quat_90, new ActivateNextWave[] { afterActivator }, new ActivateArena[] { mainArena }).transform.localScale *= 0.9f;
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Cerberus"], new Vector3(11, 15, 346), GeneralFuncs.Quat_270, new ActivateNextWave[] { afterActivator }, new ActivateArena[] { mainArena }).transform.localScale *= 0.9f;
            EnemyFuncs.AddEnemy(enemiesTransform, LevelAssets.Enemies["Mannequin"], new Vector3(0, 10, 356), GeneralFuncs.Quat_180, new ActivateNextWave[] { afterActivator }, new ActivateArena[] { mainArena });
            /* Burn Enemies */
            Transform burn = GameObject.Instantiate(LevelAssets.Objects["TeslaCoils"], new Vector3(0, 10, 346), GeneralFuncs.Quat_0).transform;
            burn.SetParent(roomTransform);
            // Depends on the TeslaCoils prefab having a child named "Activated" with an
            // ObjectActivator; Find returns null otherwise.
            ObjectActivator coilActivator = burn.Find("Activated").GetComponent<ObjectActivator>();
            coilActivator.delay = 1.5f;
            // When the coils fire, after the 1.5 second delay, ResetEnvironment runs and mainArena
            // is enabled in the same activation.
            coilActivator.events.onActivate.AddListener(ResetEnvironment);
            // ArrayAdd takes the array by ref so the activator's own field receives the grown
            // array.
            Util.ArrayAdd(ref coilActivator.events.toActivateObjects, mainArena.gameObject);
        }
        /// <summary>
        /// Looks up the objects SetEnvironment created by name at call time, so SetEnvironment must
        /// have run before this event fires; FindInactive lets it find them even if they are
        /// disabled.
        /// </summary>
        public static void ResetEnvironment()
        {
            LightManipulator lightManipulator = GeneralFuncs.FindInactive("LightManipulator").GetComponent<LightManipulator>();
            lightManipulator.DimLights(true);
            MusicSlower musicSlower = GeneralFuncs.FindInactive("MusicSlower").GetComponent<MusicSlower>();
            musicSlower.Slow(true);
            // Called right after Slow(true) with 1.25 and 0.06; the meaning of these arguments
            // lives in MusicSlower.
            musicSlower.GradualPitchChange(1.25f, 0.06f);
        }
        public static void SchismRoom()
        {
            /* Get roo+s & their enemies transform, main arena, wave incrementers, doors */
            Transform roomTransform = GeneralFuncs.FindInactive("3 - Side Arena - Floor 1/3 Content");
            Transform wave1Transform = roomTransform.Find("Enemies/Wave 1");
            ActivateArena mainArena = ArenaFuncs.GetArena(roomTransform, "Enemies/Trigger");
            ActivateNextWave wave1Activator = wave1Transform.GetComponent<ActivateNextWave>();
            Transform wave2Transform = roomTransform.Find("Enemies/Wave 2");
            ActivateNextWave wave2Activator = wave2Transform.GetComponent<ActivateNextWave>();
            Door door3_2 = GeneralFuncs.FindDoor("Door (Large) With Controllers (1)/Door (Large)");
            Door door4_3 = GeneralFuncs.FindDoor("Door (Large) With Controllers (2)/Door (Large)");
            /* Give Hint */
            GameObject stopperMessage = GeneralFuncs.MakeEmpty(roomTransform, "Stopper Message");
            // Kept inactive so the HUD message stays hidden until stopperActivator enables it.
            stopperMessage.SetActive(false);
            string stopperMessageText = "Enemies can have small changes such as <color=#00ffff>not moving</color>";
            ObjectActivatorFuncs.AddHudMessage(stopperMessage, stopperMessageText, true, 4);
            // The activator sits on the arena's own GameObject and its event lists only
            // stopperMessage, so the hint is tied to that arena object.
            ObjectActivator stopperActivator = ObjectActivatorFuncs.AddObjectActivator(mainArena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { stopperMessage }));
            ArenaFuncs.SetArenaDelay(mainArena, 1.5f);
            /* Completely reset Wave 1, unlink main arenas, tell wave 1 it takes 1 more enemy to clear */
            WaveFuncs.ClearWave(wave1Transform, new ActivateNextWave[] { wave1Activator }, new ActivateArena[] { mainArena });
            /* Add Idol & target the first guttertank, stopping all attempts to move him */
            NemesisEnemy idol = EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Idol"], new Vector3(18, 29.5f, 389.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { mainArena });
            NemesisEnemy guttertank1 = EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Guttertank"], new Vector3(-12.5f, 10, 369.5f), GeneralFuncs.Quat_45, new ActivateNextWave[] { }, new ActivateArena[] { mainArena });
            EnemyFuncs.AddStopper(guttertank1, true, true, true);
            // Called after AddStopper, so the first Guttertank has both the stopper and the Idol's
            // protection.
            EnemyFuncs.SetIdolTarget(guttertank1, idol, true);
            /* Add more guttertank, & stopper second one */
            NemesisEnemy guttertank2 = EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Guttertank"], new Vector3(12.5f, 10, 394.5f), GeneralFuncs.Quat_225, new ActivateNextWave[] { }, new ActivateArena[] { mainArena });
            StopEnemyMovement guttertank2Stopper = EnemyFuncs.AddStopper(guttertank2, true, true, true);
            /* Tell wave 1 doesn't need to be killed out to clear */
            wave1Activator.enemyCount = 1;
            /* Add activator for soldier room */
            ActivateNextWave soldierActivator = WaveFuncs.AddActivation(wave1Transform, new Door[] {}, null, false, 3, null, false, true);
            /* Completely reset wave 2, unlink other waves, add soldier remover */
            WaveFuncs.ClearWaveNoTrigger(wave2Transform, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave1Activator }, null);
            WaveFuncs.AddDeathMarker(wave2Transform, soldierActivator, new ActivateNextWave[] { wave2Activator });
            /* Add soldiers */
            EnemyFuncs.AddEnemyNoTrigger(wave2Transform, LevelAssets.Enemies["Soldier"], new Vector3(10, 10, 382), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave1Activator });
            EnemyFuncs.AddEnemyNoTrigger(wave2Transform, LevelAssets.Enemies["Soldier"], new Vector3(-10, 10, 382), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave1Activator });
            EnemyFuncs.AddEnemyNoTrigger(wave2Transform, LevelAssets.Enemies["Soldier"], new Vector3(0, 10, 397), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave1Activator });
            /* Checkpoint */
            CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("SchismRoom", new Vector3(0, 10, 363.5f), GeneralFuncs.Quat_0, roomTransform.parent.gameObject, new Door[] { door3_2, door4_3 });
            /* Energy Beam */
            Transform energyBeam = ObjectFuncs.PlaceEnergyBeam(roomTransform.parent.Find("3 Nonstuff"), new Vector3(0, 18, 382), Quaternion.Euler(270, 0, 0), 40, AffectedSubjects.PlayerOnly, 200);
            energyBeam.localScale = new Vector3(1.2f, 1.2f, 1);
            // Receiver and Firer share x -6 and z 387.7 and differ only in height, 39.5 against
            // 8.5, a vertical span of 31 units.
            energyBeam.Find("Receiver").position = new(-6, 39.5f, 387.7f);
            energyBeam.Find("Firer").position = new(-6, 8.5f, 387.7f);
            Transform beam = energyBeam.Find("Beam");
            beam.localScale = new(1, 1.8f, 1);
            beam.position = new(0, 24.5f, 382);
            // localPosition is assigned after position, so it is the value that decides where the
            // beam ends up.
            beam.localPosition = new(0, 0, 6.5f);
            beam.localRotation = Quaternion.Euler(90, 0, 0);
            // MainModule is a struct, but Unity's module setters write through to the particle
            // system, so changing this copy takes effect.
            ParticleSystem.MainModule particleMain = beam.Find("Particle System").GetComponent<ParticleSystem>().main;
            // A longer particle lifetime suits the beam stretched to 1.8 on y above.
            particleMain.startLifetimeMultiplier = 6;
        }
        public static void Staircase()
        {
            /* Get room transform & doors */
            Transform roomTransform = GeneralFuncs.FindInactive("4 - Side Stairway - Floor 1-2/4 Stuff");
            Door door3_4 = GeneralFuncs.FindDoor("Door (Large) With Controllers (3)/Door (Large)");
            Door extraDoor4_7 = GeneralFuncs.FindDoor("Door (Large) With Controllers (2)/Door (Large)");
            /* No Weapon > Demon */
            ObjectFuncs.PlaceAltar(ItemType.SkullBlue, roomTransform.parent.Find("4 Nonstuff"), false, new Vector3(7.5f, 50, 416), GeneralFuncs.Quat_90, new Door[] { door3_4 });
            /* Extra Door */
            GameObject room7ContentObject = GeneralFuncs.FindInactive("7 - Path 2 - Menacing Room").gameObject;
            // Appends room 7 to the rooms this extra door activates, leaving the rooms it already
            // had in place.
            Util.ArrayAdd(ref extraDoor4_7.activatedRooms, room7ContentObject);
            /* Extra door to room 6 */
            Door extraDoor4_6 = GeneralFuncs.FindDoor("Door (Large) With Controllers (6)/Door (Large)");
            // Appends the staircase room's parent to the door leading toward room 6, so that door
            // also activates this room.
            Util.ArrayAdd(ref extraDoor4_6.activatedRooms, roomTransform.parent.gameObject);
        }
        public static void FirstSwordsmachineRoom()
        {
            /* Get room transform, non content & door */
            Transform roomContentTransform = GeneralFuncs.FindInactive("6 - Path 1 - Boss Arena/Boss Arena Contents");
            Transform nonstuffTransform = roomContentTransform.parent.Find("6 Nonstuff");
            Door door5_6 = GeneralFuncs.FindDoor("Door (Large) With Controllers (5)/Door (Large)");
            Door[] doors = new Door[] { door5_6 };
            /* Get activator & boss spawner */
            ObjectActivator bossStartActivator = roomContentTransform.Find("Cube (1)").GetComponent<ObjectActivator>();
            Transform bossSpawnerRoot = GeneralFuncs.MakeEmpty(roomContentTransform, "Nemesis Wave 1").transform;
            /* Add Arena */
            ActivateArena bossArena = ArenaFuncs.AddArena(bossStartActivator.gameObject, doors, false, null, 0);
            /* Boss setup */
            ActivateNextWave swordsmachineAWNActivator = WaveFuncs.AddActivation(roomContentTransform, doors, door5_6, true, 1);
            swordsmachineAWNActivator.gameObject.AddComponent<SwordsmachineAddANW>();
            // The spawner is created and disabled at once, so nothing under it runs until the
            // activator added to bossStartActivator switches it on.
            NemesisEnemy bossSpawner = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["BombSpawnerBreaker"], new Vector3(-122, -15, 420.5f), GeneralFuncs.Quat_90, bossSpawnerRoot);
            bossSpawner.gameObject.SetActive(false);
            // Parented under the spawner's "Enemy" child; the world position passed here is
            // overwritten by the next line.
            NemesisEnemy swordsmachine = EnemyFuncs.AddEnemy(bossSpawner.transform.Find("Enemy"), LevelAssets.Enemies["Swordsmachine"], new Vector3(-122, -15, 420.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { swordsmachineAWNActivator }, null, true, false);
            swordsmachine.transform.localPosition = new(0, 0, 0);
            // Activating the Swordsmachine itself is not enough to start it, since Unity keeps it
            // inactive in the hierarchy while the spawner above it is disabled.
            swordsmachine.gameObject.SetActive(true);
            // Adds an activator on the same object as bossStartActivator whose event enables the
            // spawner, with 2 passed as its extra argument.
            ObjectActivatorFuncs.AddObjectActivator(bossStartActivator.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { bossSpawner.gameObject }), 2);
            /* Put Demon in the boss hole */
            Transform demonAltar = ObjectFuncs.PlaceAltar(ItemType.SkullBlue, nonstuffTransform, true, new Vector3(-93, -25, 413), GeneralFuncs.Quat_180);
            GameObject demonAltarMover = GeneralFuncs.MakeEmpty(nonstuffTransform, "AltarMover");
            demonAltarMover.SetActive(false);
            // Only the y axis is enabled, so only the -15 target matters; the altar itself is
            // placed at y -25.
            EnemyFuncs.AddMover(demonAltarMover, demonAltar, 20).MoveXYZ(false, true, false).TargetXYZ(0, -15, 0);
            Util.ArrayAdd(ref swordsmachineAWNActivator.toActivate, demonAltarMover);
            /* Platform beam */
            Transform beamRotator = GeneralFuncs.MakeEmpty(nonstuffTransform, "BeamRotator").transform;
            beamRotator.position = new Vector3(-112, -7, 413);
            beamRotator.gameObject.AddComponent<RotateOverTime>().speed = 20;
            float speed;
            // Example: difficulty 3 gives a back-and-forth speed of 15, difficulty 0 gives 5, and
            // any value outside 0 to 4 falls to the default of 25.
            switch (MonoSingleton<PrefsManager>.Instance.GetInt("difficulty"))
            {
                case 4: speed = 20; break;
                case 3: speed = 15; break;
                case 2: speed = 12.5f; break;
                case 1: speed = 7.5f; break;
                case 0: speed = 5; break;
                default: speed = 25; break;
            }
            // Nested under the rotator, so the beam both turns at speed 20 and slides by the
            // difficulty speed.
            Transform beamBackAndForth = GeneralFuncs.MakeEmpty(beamRotator, "BeamBackAndForth").transform;
            // Configure gets the chosen speed together with 0 and -40.
            beamBackAndForth.gameObject.AddComponent<BackAndForth>().Configure(speed, 0, -40);
            Transform energyBeam = ObjectFuncs.PlaceEnergyBeam(beamBackAndForth, new Vector3(-112, -7, 433), Quaternion.Euler(270, 0, 0), 40, AffectedSubjects.PlayerOnly, 200);
            // The local offset (0, 0, 20) replaces the world position given to PlaceEnergyBeam and
            // places the beam relative to the moving parent.
            energyBeam.localPosition = new(0, 0, 20);
            energyBeam.Find("Receiver").position = new(-117, 40, 437.75f);
            Transform beam = energyBeam.Find("Beam");
            beam.localScale = new(1, 3.5f, 1);
            beam.position = new(-112, 40, 433);
            // As in SchismRoom, the later localPosition is the value that stays.
            beam.localPosition = new(0, 0, 19);
            ParticleSystem.MainModule particleMain = beam.Find("Particle System").GetComponent<ParticleSystem>().main;
            particleMain.startLifetimeMultiplier = 8;
            /* Add Door To checkpoint */
            foreach(CheckPoint checkpoint in UnityEngine.Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                // Every checkpoint whose target is named "5 - Path 1 - First Encounter" gets
                // door5_6 appended to its unlock list; checkpoints with other targets are left
                // unchanged.
                if(checkpoint.toActivate.name == "5 - Path 1 - First Encounter")
                {
                    Util.ArrayAdd(ref checkpoint.doorsToUnlock, door5_6);
                }
            }
        }
        public static void OverpassRoom()
        {
            /* Get room transform, doors & waves */
            Transform roomTransform = GeneralFuncs.FindInactive("7 - Path 2 - Menacing Room/Most of the Stuff/Enemies");
            Transform wave1Transform = roomTransform.Find("First Wave");
            ActivateArena wave1Arena = ArenaFuncs.GetArena(roomTransform, "Trigger");
            Transform wave2Transform = roomTransform.Find("Second Wave");
            ActivateArena wave2Arena = ArenaFuncs.GetArena(roomTransform, "Trigger (1)");
            Transform wave3Transform = roomTransform.Find("Third Wave");
            ActivateArena wave3Arena = ArenaFuncs.GetArena(roomTransform, "Trigger (2)");
            Door door4_7 = GeneralFuncs.FindDoor("Door (Large) With Controllers (3)/Door (Large)");
            Door door7_8 = GeneralFuncs.FindDoor("Door (Large) With Controllers (6)/Door (Large)");
            Door[] doors = new Door[] { door4_7, door7_8 };
            /* Rework first two waves to make second always first */
            WaveFuncs.ClearWave(wave1Transform, null, new ActivateArena[] { wave1Arena });
            WaveFuncs.ClearWave(wave2Transform, null, new ActivateArena[] { wave2Arena });
            WaveFuncs.ClearWave(wave3Transform, null, new ActivateArena[] { wave3Arena });
            // Only the wave 2 arena gets the room's doors; the wave 1 and wave 3 arenas keep
            // whatever they had.
            wave2Arena.doors = doors;
            wave2Arena.onlyWave = false;
            // door7_8 is passed as the activator's separate door argument, alongside both doors in
            // the list.
            ActivateNextWave idolWave2Activator = WaveFuncs.AddActivation(wave2Transform, doors, door7_8);
            /* Add idol room enemies, make idol retreat */
            EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["MaliciousFace"], new Vector3(89, 40, 424), GeneralFuncs.Quat_90, new ActivateNextWave[] { idolWave2Activator }, new ActivateArena[] { wave2Arena });
            EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["MaliciousFace"], new Vector3(89, 40, 403), GeneralFuncs.Quat_90, new ActivateNextWave[] { idolWave2Activator }, new ActivateArena[] { wave2Arena });
            EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["Schism"], new Vector3(116, 50, 443), GeneralFuncs.Quat_180, new ActivateNextWave[] { idolWave2Activator }, new ActivateArena[] { wave2Arena });
            // AddStopper wraps the AddEnemy call, so the stopper is applied to the newly spawned
            // Schism, with two flags instead of three.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["Schism"], new Vector3(65, 40.2f, 413), GeneralFuncs.Quat_90, new ActivateNextWave[] { idolWave2Activator }, new ActivateArena[] { wave2Arena }), true, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["Virtue"], new Vector3(74, 67.5f, 413), GeneralFuncs.Quat_90, new ActivateNextWave[] { idolWave2Activator }, new ActivateArena[] { wave2Arena }), true, true);
            // The Idol and the Sentry get empty activator arrays, so neither is linked to
            // idolWave2Activator.
            NemesisEnemy idol = EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["Idol"], new Vector3(116, 34.5f, 412.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { wave2Arena });
            NemesisEnemy sentry = EnemyFuncs.AddEnemy(wave2Transform, LevelAssets.Enemies["Sentry"], new Vector3(128.5f, 45, 413), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { wave2Arena });
            // Makes the Idol protect the Sentry, the same pattern used in SchismRoom.
            EnemyFuncs.SetIdolTarget(sentry, idol, true);
            GameObject idolMover = GeneralFuncs.MakeEmpty(wave2Transform, "IdolMover");
            idolMover.SetActive(false);
            // Moves only the Idol's y axis toward 44.5; it is spawned at y 34.5.
            EnemyFuncs.AddMover(idolMover, idol.transform, 20).MoveXYZ(false, true, false).TargetXYZ(0, 44.5f, 0);
            // The mover is enabled by idolWave2Activator, so the Idol moves only once that wave's
            // linked enemies are handled.
            Util.ArrayAdd(ref idolWave2Activator.toActivate, idolMover);
            /* Disable third arena */
            GameObject wave3Delayer = roomTransform.Find("Trigger (3)").gameObject;
            wave3Delayer.SetActive(false);
            /* Add door to path 3 */
            Door door8_9 = GeneralFuncs.FindDoor("Door (Large) With Controllers (8)/Door (Large)");
            foreach(CheckPoint checkpoint in UnityEngine.Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None))
            {
                // Same pattern as FirstSwordsmachineRoom: only checkpoints targeting "7 - Path 2 -
                // Menacing Room" gain door8_9.
                if (checkpoint.toActivate.name == "7 - Path 2 - Menacing Room") Util.ArrayAdd(ref checkpoint.doorsToUnlock, door8_9);
            }
        }
        public static void TightCorridor()
        {
            // Disables the corridor's "Cube" object under its Enemies transform, which is the
            // whole of this room's change.
            Transform roomTransform = GeneralFuncs.FindInactive("8 - Path 2 - Menacing Hallway/8 Contents/Enemies");
            GameObject mainArena = roomTransform.Find("Cube").gameObject;
            mainArena.SetActive(false);
        }
        public static void MultiHazardRoom()
        {
            /* Get room transform, various waves, arenas & doors */
            Transform roomTransform = GeneralFuncs.FindInactive("9 - Windtunnel/9 Contents/Enemies");
            Transform wave1Transform = roomTransform.Find("Wave 1");
            Transform wave2Transform = roomTransform.Find("Wave 2");
            ActivateArena wave2Arena = ArenaFuncs.GetArena(roomTransform, "Trigger (1)");
            Transform wave3Transform = roomTransform.Find("Wave 3");
            ActivateArena wave3Arena = ArenaFuncs.GetArena(roomTransform, "Trigger (2)");
            Transform wave4Transform = roomTransform.Find("Wave 4");
            ActivateArena wave4Arena = ArenaFuncs.GetArena(roomTransform, "Trigger (3)");
            Door door8_9 = GeneralFuncs.FindDoor("Door (Large) With Controllers (8)/Door (Large)");
            Door door9_B = GeneralFuncs.FindDoor("Door (Large) With Controllers (9)/Door (Large)");
            Door[] doors = new Door[] { door8_9, door9_B };
            ActivateArena mainArena = ArenaFuncs.GetArena(roomTransform, "Trigger");
            ActivateArena offArena = ArenaFuncs.GetArena(roomTransform, "TriggerB");
            ActivateArena[] arenas = new ActivateArena[] { mainArena, offArena };
            // Links the main and "TriggerB" arenas with false passed as the flag; the same pair is
            // handed to ClearWave and every wave 1 enemy below.
            ArenaFuncs.AddArenaLink(roomTransform, arenas, false);
            /* Reset Waves */
            WaveFuncs.ClearWave(wave1Transform, null, arenas);
            WaveFuncs.ClearWave(wave2Transform, null, new ActivateArena[] { wave2Arena });
            WaveFuncs.ClearWave(wave3Transform, null, new ActivateArena[] { wave3Arena });
            WaveFuncs.ClearWave(wave4Transform, null, new ActivateArena[] { wave4Arena });
            /* Fix Arena Doors */
            mainArena.doors = doors;
            offArena.doors = doors;
            mainArena.onlyWave = false;
            offArena.onlyWave = false;
            /* Add wave 5 incrementer */
            ActivateNextWave wave5Activator = WaveFuncs.AddActivation(wave1Transform, new Door[] { }, null, false, 2, null, false, true);
            /* Add wave activator */
            ActivateNextWave wave1Activator = WaveFuncs.AddActivation(wave1Transform, doors, door9_B);
            /* Add enemies */
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Gutterman"], new Vector3(-2, 47.2f, 367), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave1Activator }, arenas), true, true, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Providence"], new Vector3(35, 57, 367), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave1Activator }, arenas), true, true, true);
            EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Mannequin"], new Vector3(28.5f, 50.1f, 390), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave1Activator }, arenas);
            EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["Mannequin"], new Vector3(28.5f, 50.1f, 383), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave1Activator }, arenas);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1Transform, LevelAssets.Enemies["EyeMalicious"], new Vector3(38, 55, 384), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1Activator }, arenas), true, true, true);
            // Added through the NoTrigger variant with no arena; its second list holds
            // wave5Activator instead of arenas.
            EnemyFuncs.AddEnemyNoTrigger(wave1Transform, LevelAssets.Enemies["Cerberus"], new Vector3(68, 47.2f, 367), GeneralFuncs.Quat_270, new ActivateNextWave[] { wave1Activator }, new ActivateNextWave[] { wave5Activator });
            /* Traps */
            float difficultyTimerMultiplier;
            // Lower difficulty values give larger multipliers, e.g. 0 gives 2.4, 4 gives 1.2, and
            // unknown values give 1.
            switch (MonoSingleton<PrefsManager>.Instance.GetInt("difficulty"))
            {
                case 4: difficultyTimerMultiplier = 1.2f; break;
                case 3: difficultyTimerMultiplier = 1.6f; break;
                case 2: difficultyTimerMultiplier = 1.8f; break;
                case 1: difficultyTimerMultiplier = 2.2f; break;
                case 0: difficultyTimerMultiplier = 2.4f; break;
                default: difficultyTimerMultiplier = 1; break;
            }
            // Starts empty and is grown one beam per pass by ArrayAdd.
            Transform[] beams = new Transform[] { };
            for (int i = 0; i < 6; i++)
            {
                // Beams step 18 units along x: 80, 62, 44, 26, 8 and -10. At difficulty 3, where
                // the multiplier is 1.6, beam i = 2 gets (2 + 2) * 1.6 = 6.4, then 1.6 and 3.2 for
                // the next two timing arguments.
                Transform beam = ObjectFuncs.PlaceEnergyBeam(roomTransform.root.Find("9 Nonstuff"), new Vector3(80 - (i * 18), 56, 367), Quaternion.Euler(270f, 0f, 0f), 25f, AffectedSubjects.PlayerOnly, 100, (2 + i)*difficultyTimerMultiplier, 1f*difficultyTimerMultiplier, 2f*difficultyTimerMultiplier);
                beam.localScale = new Vector3(2, 2, 1.12f);
                // The path "State/ChargingUp" must exist inside the placed beam; Find returns null
                // if it does not.
                ObjectActivator activator = beam.Find("State/ChargingUp").GetComponent<ObjectActivator>();
                BeamDelayHelper helper = activator.gameObject.AddComponent<BeamDelayHelper>();
                // Beam i subtracts i times the multiplier, e.g. 2 * 1.6 = 3.2 for i = 2 at
                // difficulty 3.
                helper.chargeUpTimeToSubtract = i * difficultyTimerMultiplier;
                helper.objectActivator = activator;
                // Subtract is run whenever the charging activator fires.
                activator.events.onActivate.AddListener(helper.Subtract);
                Util.ArrayAdd(ref beams, beam);
            }
            // Hazards are found under "9 - Windtunnel/9 Nonstuff/Hazards", while the beams above
            // are parented through roomTransform.root.Find("9 Nonstuff").
            DeathZone[] deathZones = GeneralFuncs.FindInactive("9 - Windtunnel/9 Nonstuff/Hazards").GetComponentsInChildren<DeathZone>();
            foreach(DeathZone zone in deathZones)
            {
                // Contains is case-sensitive, so only death zones whose names contain "Fan"
                // exactly are changed; the rest are skipped.
                if (!zone.name.Contains("Fan")) continue;
                zone.affected = AffectedSubjects.PlayerOnly;
                zone.enemiesCanDodge = true;
                zone.enemyAffected = false;
            }
        }
        public static void TallRoomUpper()
        {
            /* Get room transform & delete arenas */
            Transform roomTransform = GeneralFuncs.FindInactive("10 - Main Room - Floor 2/10 Contents/Enemies");
            GameObject trigger0 = roomTransform.Find("Trigger").gameObject;
            GameObject trigger1 = roomTransform.Find("Trigger (1)").gameObject;
            GameObject trigger2 = roomTransform.Find("Trigger (2)").gameObject;
            // The three arenas of the upper tall room are disabled but kept in the scene.
            trigger0.SetActive(false);
            trigger1.SetActive(false);
            trigger2.SetActive(false);
        }
        public static void PreSecondSwordsmachineTerminal()
        {
            /* Get room transform & add statues */
            Transform room = GeneralFuncs.FindInactive("10B - Second Encounter/5 Nonstuff");
            // TextMeshPro rich text: align and color tags set the layout, and each \r\n\r\n leaves
            // a blank line between paragraphs.
            string message = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 3:</color>\r\n" +
                             "<align=\"justified\">The reason you see Idols so often in these levels is because they're good at dealing with what I think is a pretty important flaw that Ultrakill has: the fact that knowing a few simple strategies lets you easily nullify a lot of arenas without engaging with them\r\n\r\n" +
                             "Idols directly combat that by not letting you kill specific enemies, and this opens up many possibilites for arenas that wouldn't work otherwise";
            // Placed in "5 Nonstuff" under the second encounter room, rotated (0, 270, 180), with
            // false and 0.02 as the remaining arguments.
            ObjectFuncs.PlaceTerminalTestament(room, message, new Vector3(-18, 73, 307.5f), Quaternion.Euler(0, 270, 180), false, 0.02f);
        }
        public static void SecondSwordsmachineRoom()
        {
            /* Get room transform */
            Transform roomTransform = GeneralFuncs.FindInactive("11 - Boss Arena - Floor 2/11 Contents");
            /* Get boss setup, activator & spawner */
            Transform bossSetup = roomTransform.Find("Boss");
            ActivateArena arena = ArenaFuncs.GetArena(roomTransform, "Trigger");
            // The existing activator on "Boss" is reused, so the two turrets join the boss's wave
            // instead of starting a new one.
            ActivateNextWave swordsmachineAWNActivator = bossSetup.GetComponent<ActivateNextWave>();
            /* Add Turrets */
            EnemyFuncs.AddEnemy(bossSetup, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-107.5f, 110, 300.25f), GeneralFuncs.Quat_270, new ActivateNextWave[] { swordsmachineAWNActivator }, new ActivateArena[] { arena });
            EnemyFuncs.AddEnemy(bossSetup, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-107.5f, 110, 329.75f), GeneralFuncs.Quat_90, new ActivateNextWave[] { swordsmachineAWNActivator }, new ActivateArena[] { arena });
            /* Add Fan */
            Transform fan = GameObject.Instantiate(LevelAssets.Objects["Fan"], new Vector3(-107, 102f, 314.75f), Quaternion.Euler(0, 180, 180)).transform;
            fan.SetParent(roomTransform.parent.Find("11 Nonstuff"));
            fan.localScale = new Vector3(52, 1, 52);
            // The cylinder's own scale offsets the parent's 52, giving an effective x and z of 52
            // * 0.015 = 0.78.
            fan.Find("Cylinder").localScale = new(0.015f, 1, 0.015f);
            // Destroy takes effect at the end of the frame; removing the renderer and filter hides
            // the fan's mesh while its DeathZone stays.
            GameObject.Destroy(fan.GetComponent<MeshRenderer>());
            GameObject.Destroy(fan.GetComponent<MeshFilter>());
            DeathZone deathZone = fan.GetComponent<DeathZone>();
            deathZone.damage = 50;
            // Like the fans in MultiHazardRoom, this zone hits only the player, and enemies are
            // neither affected nor forced to dodge.
            deathZone.affected = AffectedSubjects.PlayerOnly;
            deathZone.enemyAffected = false;
            deathZone.enemiesCanDodge = true;
            // The zone's respawn point is set to (-84.5, 91.5, 315).
            deathZone.respawnTarget = new Vector3(-84.5f, 91.5f, 315);
        }
    }
}
