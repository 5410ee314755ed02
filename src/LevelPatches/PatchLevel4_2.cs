/*
 * Rebuilds the encounters of a level when it loads. Patch calls a fixed sequence of setup methods,
 * and each one finds a section of the scene by path, switches off or empties the stock waves, and
 * attaches new wave activations, enemies, portals, checkpoints and props. Each enemy is tied to an
 * activation it counts toward and to an arena or earlier activation that releases it, so finishing
 * one wave chains into the next wave, a case opener, the door openers or a portal toggle.
 * EiffelTowerPrepare must run first because it creates the tower root that EiffelTower finds by
 * path. The checkpoint room update runs last so that it sees every checkpoint created along the
 * way.
 */
using BillionNemesis.Func;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ULTRAKILL;
using ULTRAKILL.Portal;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.Events;
using TMPro;
using HarmonyLib;
using BepInEx;
using BepInEx.Logging;
using BillionNemesis;
using SpawnerArmExtras;
using Configgy;
using Traverse = HarmonyLib.Traverse;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace BillionNemesis.LevelPatches
{
    public static partial class PatchLevel4_2
    {
        /// <summary>
        /// All three arrays are public and static, so they can be read without an instance. Each
        /// holds four entries; the kill and style values rise from index to index, while the time
        /// values fall.
        /// </summary>
        public static int[] killRanks = new int[] { 41, 65, 96, 101 };
        public static int[] styleRanks = new int[] { 37500, 47500, 55000, 60000 };
        public static int[] timeRanks = new int[] { 1080, 930, 810, 720 };

        /// <summary>
        /// Call order matters. EiffelTowerPrepare creates "ET - Eiffel Tower/ET Stuff", which
        /// EiffelTower looks up by path. It also adds that room only to the checkpoints that exist
        /// at that moment, before PlatformsMore and EiffelTower create their own.
        /// </summary>
        public static void Patch()
        {
            EiffelTowerPrepare();

            SetSandImmunities();
            PlatformsStart();
            PlatformsStartSecret();
            PlatformsCerberus();
            PlatformsMore();
            PlatformsStructure();

            CenterEntrance();
            CenterEntranceSecret();
            CenterBlueArena();
            CenterRedArena();

            EiffelTower();
            EiffelTowerTerminal();

            Boss();
            TheodoreRoosevelt();

            // Kept last so that it acts on every checkpoint and room made during this pass,
            // including the checkpoints created in PlatformsMore and EiffelTower.
            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }

        public static void TheodoreRoosevelt()
        {
            // Passing a null parent puts the image at the scene root at a fixed world position,
            // outside any level section that gets switched on or off.
            GameObject trEmpty = GeneralFuncs.MakeEmpty(null, "TheodoreRoosevelt");
            trEmpty.transform.position = new Vector3(8f, 74.15f, 954.25f);
            SpriteRenderer trImage = trEmpty.AddComponent<SpriteRenderer>();
            // The 650 by 828 rect starts at the texture origin and has to fit inside the loaded
            // texture, because Sprite.Create rejects a rect larger than its texture. The pivot of
            // (0.5, 0.5) centres the image on the object's position.
            Sprite trSprite = Sprite.Create(LevelAssets.Textures["TheodoreRoosevelt"], new Rect(0, 0, 650, 828), new Vector2(0.5f, 0.5f));
            trImage.sprite = trSprite;
            // The billboard fields are set right after AddComponent, which runs Awake immediately
            // but not Start, so both values are in place before the component's first Start and
            // Update.
            AlwaysLookAtCamera trLook = trEmpty.AddComponent<AlwaysLookAtCamera>();
            trLook.useYAxis = false;
            trLook.rotationOffset = new Vector3(0, 180, 0);
        }

        public static void PlatformsStart()
        {
            Transform root1 = GeneralFuncs.FindInactive("1 - Opening/1 Stuff");
            // The stock opening trigger is switched off, which leaves "Trigger 2" as the arena
            // that drives this section.
            root1.Find("Trigger 1").gameObject.SetActive(false);
            Transform wave2 = root1.Find("Wave 2");

            ActivateArena arena2 = ArenaFuncs.GetArena(root1, "Trigger 2");
            // onlyWave is switched off on this arena before any new activation or enemy is
            // attached to it, as is also done for the arenas in PlatformsCerberus, PlatformsMore,
            // PlatformsStructure and CenterEntranceSecret.
            arena2.onlyWave = false;
            ActivateNextWave next2 = WaveFuncs.AddActivation(wave2, new Door[] { }, null, true);
            // The wave is cleared before any new enemy is added, so only its stock contents are
            // affected. arena2 is passed as the arena source to clear along with it.
            WaveFuncs.ClearWave(wave2, anwsToSubtract: new ActivateNextWave[] { }, arenaSourcesToClear: new ActivateArena[] { arena2 });

            // Each enemy here lists next2 as the activation it counts toward and arena2 as the
            // arena that releases it, so both must already exist at this point.
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Watchtower"], new Vector3(0.75f, -8, 438f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateArena[] { arena2 });
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Power"], new Vector3(27f, 6f, 392.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateArena[] { arena2 });
            // AddEnemy returns the NemesisEnemy, and its eid is used directly to pin both Sentries
            // in place. The two Sentries mirror each other at x = +20 and x = -20.
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Sentry"], new Vector3(20f, -10f, 344f), GeneralFuncs.Quat_0, new ActivateNextWave[] { next2 }, new ActivateArena[] { arena2 }).eid.stationary = true;
            EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-20f, -10f, 344f), GeneralFuncs.Quat_0, new ActivateNextWave[] { next2 }, new ActivateArena[] { arena2 }).eid.stationary = true;

            // next2a belongs to the same wave, with no doors and an enemy count of 1. In this
            // method it serves only as the release activation for the Gutterman below.
            ActivateNextWave next2a = WaveFuncs.AddActivation(wave2, new Door[] { }, enemyCount: 1);
            // AddEnemyNoTrigger takes activations in the slot where AddEnemy takes arenas. This
            // Gutterman therefore still counts toward next2 but is released by next2a rather than
            // by arena2. The stopper turns off its dashing, walking and teleporting.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Gutterman"], new Vector3(21f, -9.2f, 425.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next2a }), stopDashing: true, stopWalking: true, stopTeleporting: true);
        }

        public static void PlatformsStartSecret()
        {
            Transform stuff1 = GeneralFuncs.FindInactive("1 - Opening/1 Stuff");

            // The existing CerberusTrigger activator is reused. Its object list is replaced
            // outright at the end of the method, so anything it used to switch on is no longer in
            // that list.
            ObjectActivator cerberusActivator = stuff1.Find("CerberusTrigger").GetComponent<ObjectActivator>();

            // All five enemies in this method get empty activation and arena arrays, so no wave
            // counts them and no arena releases them. Their only link to play is the
            // CerberusTrigger list assigned below.
            NemesisEnemy slugCerb = EnemyFuncs.AddEnemy(stuff1, LevelAssets.Enemies["Insurrectionist"], new Vector3(-6f, -13f, 417f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { });

            NemesisEnemy sand1 = EnemyFuncs.AddEnemy(stuff1, LevelAssets.Enemies["Sander"], new Vector3(0f, -10.5f, 309.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { });
            NemesisEnemy sand2 = EnemyFuncs.AddEnemy(stuff1, LevelAssets.Enemies["Sander"], new Vector3(-17.5f, -10.5f, 350.75f), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateArena[] { });
            NemesisEnemy sand3 = EnemyFuncs.AddEnemy(stuff1, LevelAssets.Enemies["Sander"], new Vector3(-25f, 13f, 422f), GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { });
            NemesisEnemy sand4 = EnemyFuncs.AddEnemy(stuff1, LevelAssets.Enemies["Sander"], new Vector3(27f, -0.75f, 393f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { });

            // The list holds exactly the five enemy GameObjects, so this one trigger is the single
            // event tied to all of them.
            cerberusActivator.events.toActivateObjects = new GameObject[] { slugCerb.gameObject, sand1.gameObject, sand2.gameObject, sand3.gameObject, sand4.gameObject };
        }

        public static void PlatformsCerberus()
        {
            Transform root2 = GeneralFuncs.FindInactive("2 - Cerberus Arena/2 Stuff");

            // The section root itself serves as the wave container, so the new activations and
            // enemies sit directly under "2 Stuff" and not under a separate wave object.
            Transform wave1 = root2;

            ActivateArena nextArena = ArenaFuncs.GetArena(root2, "Cube");
            nextArena.onlyWave = false;
            // next2 is given an enemy count of 1. The Ferryman lists both next2 and next3, while
            // the two cases and their partners list only next2.
            ActivateNextWave next2 = WaveFuncs.AddActivation(wave1, new Door[] { }, null, true, 1);

            Transform arenaWalls = GeneralFuncs.MakeEmpty(root2, "ArenaWalls").transform;
            // The wall group starts inactive, so the five cubes stay hidden until arenaOnOff.on is
            // switched on through the arena's object activator.
            arenaWalls.gameObject.SetActive(false);
            // All five cubes share a 25 degree yaw so they form one rotated box: two 40×15×3
            // walls, two 3×15×40 walls, and a 40×3×40 slab raised to y = 1.5 as the roof.
            Quaternion arenaRot = Quaternion.Euler(0, 25, 0);
            ObjectFuncs.PlaceCube(arenaWalls, new Vector3(40f, 15f, 3f), BlockType.Metal, new Vector3(23.606f, -13.5f, 471.7335f), arenaRot, 0.5f, null, 1f);
            ObjectFuncs.PlaceCube(arenaWalls, new Vector3(40f, 15f, 3f), BlockType.Metal, new Vector3(41.7786f, -13.5f, 510.7047f), arenaRot, 0.5f, null, 1f);
            ObjectFuncs.PlaceCube(arenaWalls, new Vector3(3f, 15f, 40f), BlockType.Metal, new Vector3(22.155f, -13.5f, 475.7202f), arenaRot, 0.5f, null, 1f);
            ObjectFuncs.PlaceCube(arenaWalls, new Vector3(3f, 15f, 40f), BlockType.Metal, new Vector3(61.1262f, -13.5f, 457.5476f), arenaRot, 0.5f, null, 1f);
            ObjectFuncs.PlaceCube(arenaWalls, new Vector3(40f, 3f, 40f), BlockType.Metal, new Vector3(24.8739f, 1.5f, 474.4524f), arenaRot, 0.5f, null, 1f);

            // ObjectOnOff gives separate on and off objects for the wall group. The on object is
            // fired by the arena's activator on the next line, and the off object goes into
            // next3's list at the end.
            ObjectOnOff arenaOnOff = new ObjectOnOff(root2, "ArenaWalls", new GameObject[] { arenaWalls.gameObject });
            ObjectActivatorFuncs.AddObjectActivator(nextArena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { arenaOnOff.on }), 0, true);

            // Only the Ferryman lists next3, which matches its enemy count of 1. next3 is also the
            // activation that gets the case openers and the wall-off object.
            ActivateNextWave next3 = WaveFuncs.AddActivation(wave1, new Door[] { }, lastWave: true, enemyCount: 1);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Ferryman"], new Vector3(44.5f, -13.5f, 504.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2, next3 }, new ActivateArena[] { nextArena }, false);

            // Each idol chain pairs a case with a partner enemy. SetIdolTarget later points chain
            // 2 at case 1 and chain 4 at case 3. Only the two cases are switched to outdoor
            // handling.
            NemesisEnemy idolChain1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(66f, -19f, 529.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateArena[] { nextArena });
            ObjectManipulationFuncs.SwitchToOutdoors(idolChain1.transform);

            NemesisEnemy idolChain2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new Vector3(66f, -14f, 519), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateArena[] { nextArena });
            EnemyFuncs.SetIdolTarget(idolChain2, idolChain1);

            NemesisEnemy idolChain3 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(71f, -19f, 529.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateArena[] { nextArena });
            ObjectManipulationFuncs.SwitchToOutdoors(idolChain3.transform);

            NemesisEnemy idolChain4 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["FuchsiaDown"], new Vector3(76f, -11.5f, 586f), Quaternion.Euler(0, 195, 0), new ActivateNextWave[] { next2 }, new ActivateArena[] { nextArena });
            // A layer mask of 0 selects no layers under Unity's mask convention, so no environment
            // layer is set in this Fuchsia's laser mask. The Fuchsia is configured before it is
            // linked to case 3.
            EnemyFuncs.SetFuchsiaValues(idolChain4, lasersRotation: 90, laserEnvironmentMask: 0);
            EnemyFuncs.SetIdolTarget(idolChain4, idolChain3);

            // Assigned only after both cases exist, because GetCaseOpener needs the finished case
            // objects. This assignment replaces any list next3 already had.
            next3.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idolChain1), EnemyFuncs.GetCaseOpener(idolChain3), arenaOnOff.off };
        }

        public static void PlatformsMore()
        {
            Transform root3 = GeneralFuncs.FindInactive("3 - More Platforming/3 Stuff");

            Transform wave1 = root3.Find("Wave 1");

            ActivateArena nextArena = ArenaFuncs.GetArena(root3, "Trigger 1");
            nextArena.onlyWave = false;
            // The arena is given a delay of 3 before the activation, the hint and the enemy are
            // attached to it.
            ArenaFuncs.SetArenaDelay(nextArena, 3);
            ActivateNextWave next1 = WaveFuncs.AddActivation(wave1, new Door[] { }, null, true);
            // The hint is attached to the arena trigger's own object, so it is tied to the same
            // trigger that starts the Quaternion fight.
            ObjectActivatorFuncs.AddHudMessage(nextArena.gameObject, "<color=#ffbbaa>QUATERNION</color>: flying enemy with pressuring attacks. When you see a <color=#ff44ff>pillar of lasers</color>, get inside", true, 5);
            // The stock Wave 1 contents are cleared against nextArena before the single Quaternion
            // is added, so that enemy is the only new member of this wave.
            WaveFuncs.ClearWave(wave1, anwsToSubtract: new ActivateNextWave[] { }, arenaSourcesToClear: new ActivateArena[] { nextArena });

            NemesisEnemy quaternion = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Quaternion"], new Vector3(33.5f, -11, 650f), GeneralFuncs.Quat_90, new ActivateNextWave[] { next1 }, new ActivateArena[] { nextArena }, true, true);
            // Each Quaternion set up without an area in this file gets a laserPillarDistance of 0.
            // The two in the Eiffel Tower use laserPillarUseArea with an explicit centre and
            // radius instead.
            EnemyFuncs.SetQuaternionValues(quaternion, laserPillarDistance: 0);
            EnemyFuncs.SetEnemyHealth(quaternion, 80);

            // The checkpoint sits at the end of this platforming stretch but names the "4 - Arena"
            // object as its room. It is reusable and inherits all rooms, and its rotation includes
            // a 30 degree roll about z.
            CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("PlatformsStructure", new Vector3(51.1081f, -10.5204f, 704.9119f), Quaternion.Euler(0f, 3.94f, 30f), GeneralFuncs.FindInactive("4 - Arena").gameObject, new Door[] { }, reusable: true, inheritAllRooms: true);
            ObjectManipulationFuncs.SwitchToOutdoors(checkpoint.transform);

            // AddCheckpointTurnOn returns an object, and that object becomes next1's only entry.
            // The checkpoint is therefore tied to the activation the Quaternion counts toward.
            GameObject checkpointOn = ObjectActivatorFuncs.AddCheckpointTurnOn(checkpoint);
            next1.toActivate = new GameObject[] { checkpointOn };
        }

        public static void PlatformsStructure()
        {
            Transform root4 = GeneralFuncs.FindInactive("4 - Arena/4 Stuff");
            // The stock Wave 1 is switched off, and a new "Nemesis Wave 1" object takes over as
            // the first wave of this arena.
            root4.Find("Wave 1").gameObject.SetActive(false);

            Transform nextWave1 = GeneralFuncs.MakeEmpty(root4, "Nemesis Wave 1").transform;

            ActivateArena nextArena = ArenaFuncs.GetArena(root4, "Trigger");
            nextArena.onlyWave = false;
            // n1Next1 is created without extra flags. Every wave 1 enemy below counts toward it,
            // and every wave 2 enemy is released by it.
            ActivateNextWave n1Next1 = WaveFuncs.AddActivation(nextWave1, new Door[] { });

            NemesisEnemy quater1 = EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Quaternion"], new Vector3(17.5f, 7, 762f), GeneralFuncs.Quat_180, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });
            EnemyFuncs.SetQuaternionValues(quater1, laserPillarDistance: 0);
            EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(58f, 14.2f, 762f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });
            EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Schism"], new Vector3(22.5f, 0.6f, 743), GeneralFuncs.Quat_0, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });
            EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Schism"], new Vector3(1.5f, 1.6f, 767.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });

            EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(3f, -11.7f, 728.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });
            EnemyFuncs.AddEnemy(nextWave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(44.5f, -6f, 745.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { nextArena });

            Transform nextWave2 = GeneralFuncs.MakeEmpty(root4, "Nemesis Wave 2").transform;

            // nextWave2Start is the activation that every wave 2 enemy counts toward, and it is
            // the one that fires the stock door openers at the end of the method.
            ActivateNextWave nextWave2Start = WaveFuncs.AddActivation(nextWave2, new Door[] { }, null, true);
            ActivateNextWave n2Activate1 = WaveFuncs.AddActivation(nextWave2, new Door[] { }, lastWave: true);

            // Wave 2 enemies use n1Next1 as their release activation, so this second wave is tied
            // to the first wave's activation and not to the arena trigger.
            NemesisEnemy idolChain1 = EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["IdolCase"], new Vector3(56.5f, 13.5f, 755.5f), Quaternion.Euler(3, 270, 5), new ActivateNextWave[] { nextWave2Start }, new ActivateNextWave[] { n1Next1 }, null);
            ObjectManipulationFuncs.SwitchToOutdoors(idolChain1.transform);
            NemesisEnemy idolChain2 = EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["ScorchCase"], new Vector3(56.5f, 14, 762f), Quaternion.Euler(3, 270, 5), new ActivateNextWave[] { nextWave2Start }, new ActivateNextWave[] { n1Next1 }, null);
            ObjectManipulationFuncs.SwitchToOutdoors(idolChain2.transform);

            NemesisEnemy phantom = EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["MaliciousFace"], new Vector3(18, 2.7f, 770), GeneralFuncs.Quat_180, new ActivateNextWave[] { nextWave2Start }, new ActivateNextWave[] { n1Next1 }, null);
            // The array overload binds the MaliciousFace to both cases at once.
            EnemyFuncs.SetIdolTarget(phantom, new NemesisEnemy[] { idolChain1, idolChain2 });

            // From here on, enemies also count toward n2Activate1, while the two cases and the
            // MaliciousFace count only toward nextWave2Start. The case openers on n2Activate1
            // therefore depend on these five enemies and not on the idol group.
            EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["Gutterman"], new Vector3(2.75f, -2, 748), GeneralFuncs.Quat_0, new ActivateNextWave[] { nextWave2Start, n2Activate1 }, new ActivateNextWave[] { n1Next1 }, null);
            NemesisEnemy cerb = EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["Cerberus"], new Vector3(43.5f, 12.2f, 762.2f), GeneralFuncs.Quat_270, new ActivateNextWave[] { nextWave2Start, n2Activate1 }, new ActivateNextWave[] { n1Next1 }, null);
            EnemyFuncs.ApplyRadiance(cerb, false, false, true, false, null, 2f, null, 1f);
            EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["Drone"], new Vector3(22f, 12f, 750f), GeneralFuncs.Quat_0, new ActivateNextWave[] { nextWave2Start, n2Activate1 }, new ActivateNextWave[] { n1Next1 }, null);
            EnemyFuncs.AddEnemyNoTrigger(nextWave2, LevelAssets.Enemies["Drone"], new Vector3(1f, 12f, 762.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { nextWave2Start, n2Activate1 }, new ActivateNextWave[] { n1Next1 }, null);

            // Assigned after both cases exist, so GetCaseOpener can return their openers. The
            // assignment replaces n2Activate1's list.
            n2Activate1.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idolChain1), EnemyFuncs.GetCaseOpener(idolChain2) };

            // The stock DoorOpeners object is placed on the activation that all of wave 2 counts
            // toward, cases included.
            nextWave2Start.toActivate = new GameObject[] { root4.Find("DoorOpeners").gameObject };
        }

        public static void CenterEntrance()
        {
            Transform root5 = GeneralFuncs.FindInactive("5 - Temple Entrance/5 Stuff");

            Transform wave1 = root5.Find("Wave 1");
            ActivateArena arena1 = ArenaFuncs.GetArena(root5, "ArenaActivator");
            // The first ActivateNextWave is taken by index. start1 is added to the same object
            // only further down, so index 0 is still the stock component at this point.
            ActivateNextWave next1 = wave1.GetComponents<ActivateNextWave>()[0];

            Transform wave2 = root5.Find("Wave 2");
            ActivateNextWave next2 = wave2.GetComponent<ActivateNextWave>();

            // After a removal, i steps back so the element that shifts into slot i is checked too.
            for (int i = 0; i < arena1.enemies.Length; i++)
            {
                GameObject enemy = arena1.enemies[i];
                // Only the exact name "Spider" matches. An instance named, for example, "Spider
                // (1)" stays in the list.
                if (enemy.name != "Spider") continue;
                // ArrayRemove takes the array by ref, and the loop condition reads Length again on
                // each pass, so the loop bound shrinks with every removal.
                Util.ArrayRemove(ref arena1.enemies, enemy);
                // Object.Destroy takes effect at the end of the frame, but the enemy has already
                // been dropped from the arena list on the line above.
                UnityEngine.Object.Destroy(enemy);
                i--;
            }

            // start1 is counted only by the Swordsmachine. It is also the activation handed to
            // AddDeathMarker for wave 2 further down.
            ActivateNextWave start1 = WaveFuncs.AddActivation(wave1, new Door[] { }, lastWave: true, enemyCount: 1);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(-5, 15, 892.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { next1, start1 }, new ActivateArena[] { arena1 });
            // Overwritten after the Swordsmachine has been registered, so next1 ends at exactly 1
            // whatever value it held before.
            next1.enemyCount = 1;
            WaveFuncs.ClearWaveNoTrigger(wave2, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next1 });
            // The first two children by index are switched off, which depends on the stock child
            // order of Wave 2. This runs before the new enemies are parented to it.
            wave2.GetChild(0).gameObject.SetActive(false);
            wave2.GetChild(1).gameObject.SetActive(false);
            // Reset to 0 before the death marker and the four new enemies are attached, so any
            // count they add starts from zero.
            next2.enemyCount = 0;
            WaveFuncs.AddDeathMarker(wave2, start1, new ActivateNextWave[] { next2 });
            // All four wave 2 enemies count toward next2 and are released by next1, the stock Wave
            // 1 activation.
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Insurrectionist"], new Vector3(17f, 6f, 872.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next1 });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Insurrectionist"], new Vector3(-1f, 6f, 872.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next1 });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["HideousMass"], new Vector3(8f, 5f, 830.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next1 });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(8, 15, 880.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { next2 }, new ActivateNextWave[] { next1 });
        }

        public static void CenterEntranceSecret()
        {
            Transform root5 = GeneralFuncs.FindInactive("5 - Temple Entrance/5 Stuff");

            Transform wave1 = root5.Find("Secret Enemies");
            ActivateArena arena1 = ArenaFuncs.GetArena(root5, "Secret Activator");
            arena1.onlyWave = false;
            // The scale is multiplied rather than assigned, so the trigger grows to 1.5 times its
            // stock size on every axis; for example, (10, 4, 10) becomes (15, 6, 15).
            arena1.transform.localScale *= 1.5f;

            // The stock secret enemies are cleared against arena1 before the mortars are added in
            // their place.
            WaveFuncs.ClearWave(wave1, anwsToSubtract: new ActivateNextWave[] { }, arenaSourcesToClear: new ActivateArena[] { arena1 });

            // The mortars list no activation, so killing them advances no wave. arena1 is the only
            // thing they are tied to.
            NemesisEnemy mort1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(-24f, 35f, 869.75f), GeneralFuncs.Quat_315, new ActivateNextWave[] { }, new ActivateArena[] { arena1 });
            NemesisEnemy mort2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(40.25f, 35f, 869.75f), GeneralFuncs.Quat_225, new ActivateNextWave[] { }, new ActivateArena[] { arena1 });
            NemesisEnemy mort3 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(33f, 42.5f, 896.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { arena1 });
            NemesisEnemy mort4 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(-17f, 42.5f, 896.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { arena1 });
            NemesisEnemy mort5 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mortar"], new Vector3(8, 70, 903.75f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { arena1 });

            // ApplySand returns a value that ApplyRadiance accepts as its enemy, which lets the
            // two calls chain, so each of the five mortars gets both effects.
            foreach (NemesisEnemy mort in new NemesisEnemy[] { mort1, mort2, mort3, mort4, mort5 })
                EnemyFuncs.ApplyRadiance(EnemyFuncs.ApplySand(mort), false, true, false, false, 2.5f);
        }

        public static void CenterBlueArena()
        {
            Transform root6A = GeneralFuncs.FindInactive("6A - Indoor Garden/6A Stuff");
            ActivateArena greed1Arena = ArenaFuncs.GetArena(root6A, "Trigger");

            Transform nemWave1 = GeneralFuncs.MakeEmpty(root6A, "Nemesis Wave 1").transform;
            ActivateNextWave n1Next1 = WaveFuncs.AddActivation(nemWave1, new Door[] { });
            Door greed1Door = GeneralFuncs.FindDoor("DoorGreed (2)");

            // The stock enemy list is emptied and the doors are replaced with the single greed
            // door. n2Next1 later reads greed1Arena.doors, so these two lines must stay above that
            // call.
            greed1Arena.enemies = new GameObject[] { };
            greed1Arena.doors = new Door[] { greed1Door };

            // activators stays empty if no listed wave is "Wave Final". Every listed name must
            // exist, though, because Find returns null for a missing child and the SetActive call
            // would then throw.
            GameObject[] activators = new GameObject[] { };
            foreach (string waveName in new string[] { "Wave 1A", "Wave 1B", "Wave 2A", "Wave 2B", "Wave Final" })
            {
                Transform wave = root6A.Find(waveName);
                wave.gameObject.SetActive(false);

                // The stock final wave's activation list is kept so that the new second wave can
                // fire the same objects.
                if (waveName == "Wave Final")
                    activators = wave.GetComponent<ActivateNextWave>().toActivate;
            }

            // Every first-wave enemy counts toward n1Next1. The six released by the arena come
            // first, and the four released by n1Next2 follow.
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Ferryman"], new Vector3(-89, 35, 971), GeneralFuncs.Quat_180, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Ferryman"], new Vector3(-69, 35, 937), GeneralFuncs.Quat_0, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena });
            // The three positional trues match the named stopDashing, stopWalking and
            // stopTeleporting flags used for the opening Gutterman.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Gutterman"], new Vector3(-28.5f, 35, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena }), true, true, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Gutterman"], new Vector3(-141.5f, 42.5f, 954), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena }), true, true, true);
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-99, 56, 969), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["RocketLauncherNoStand"], new Vector3(-59, 56, 939), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed1Arena });

            // n1Next2 is created with an enemy count of 2 and releases the two MaliciousFaces, the
            // Providence and the Mindflayer below.
            ActivateNextWave n1Next2 = WaveFuncs.AddActivation(nemWave1, new Door[] { }, lastWave: true, enemyCount: 2);
            EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-79, 32.5f, 962.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next2 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-79, 32.5f, 945), GeneralFuncs.Quat_0, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next2 });

            // The Providence's Drone component is reached through its identifier to set
            // semiStationary. The Virtue and the second Providence in wave 2 follow the same
            // pattern.
            EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["Providence"], new Vector3(-78, 55, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next2 }).eid.GetComponent<Drone>().semiStationary = true;
            EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["Mindflayer"], new Vector3(-131.5f, 40, 954f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next2 });

            Transform nemWave2 = GeneralFuncs.MakeEmpty(root6A, "Nemesis Wave 2").transform;
            // n2Next1 is given the greed door array and the stock final-wave activators, with an
            // enemy count of 0 passed explicitly. All of wave 2 counts toward it.
            ActivateNextWave n2Next1 = WaveFuncs.AddActivation(nemWave2, greed1Arena.doors, null, true, 0, activators);
            ActivateNextWave n2Next2 = WaveFuncs.AddActivation(nemWave2, new Door[] { }, lastWave: true);
            // The Deathcatcher case is kept in a variable because its opener is placed on n2Next3
            // at the end of the method.
            NemesisEnemy idol = EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["DeathcatcherCase"], new Vector3(-76, 32.5f, 951.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Virtue"], new Vector3(-35, 40, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 }).eid.GetComponent<Drone>().semiStationary = true;
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Providence"], new Vector3(-130.5f, 50, 954.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 }).eid.GetComponent<Drone>().semiStationary = true;
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Mannequin"], new Vector3(-89f, 32.5f, 959f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Mannequin"], new Vector3(-89f, 32.5f, 954f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Mannequin"], new Vector3(-89f, 32.5f, 949f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Soldier"], new Vector3(-50.5f, 32.5f, 946.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Soldier"], new Vector3(-50.5f, 32.5f, 951.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Soldier"], new Vector3(-50.5f, 32.5f, 956.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Soldier"], new Vector3(-50.5f, 32.5f, 961.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n1Next1 });

            // Created with an enemy count of 3, but that value is overwritten at the end of the
            // method. n2Next3 releases the two Mindflayers and two Lumens that follow.
            ActivateNextWave n2Next3 = WaveFuncs.AddActivation(nemWave2, new Door[] { }, lastWave: true, enemyCount: 3);
            NemesisEnemy mindflayer1 = EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Mindflayer"], new Vector3(-79, 40, 971), GeneralFuncs.Quat_180, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n2Next3 });
            EnemyFuncs.ApplyRadiance(mindflayer1, false, false, false, false, 1.25f);
            NemesisEnemy mindflayer2 = EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Mindflayer"], new Vector3(-79, 40, 937), GeneralFuncs.Quat_0, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n2Next3 });
            EnemyFuncs.ApplyRadiance(mindflayer2, false, false, false, false, 1.25f);
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Lumen"], new Vector3(-142, 39.5f, 936.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n2Next3 });
            EnemyFuncs.AddEnemyNoTrigger(nemWave2, LevelAssets.Enemies["Lumen"], new Vector3(-31, 34.5f, 966.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { n2Next1 }, new ActivateNextWave[] { n2Next3 });

            // Runs after every wave 2 enemy exists. Passing true includes inactive objects, and
            // the root's own components are searched as well. The enemies of nemWave1 are not
            // touched.
            foreach (EnemyIdentifier eid in nemWave2.GetComponentsInChildren<EnemyIdentifier>(true))
            {
                eid.damageBuffModifier = 1f;
            }

            // Derived from n2Next1's final count, so it must stay after every registration.
            // Fourteen enemies list n2Next1 here; if each adds one to the 0 it started with,
            // n2Next3 gets 13, one short of n2Next1.
            n2Next3.enemyCount = n2Next1.enemyCount - 1;
            // Replaces n2Next3's list with the Deathcatcher case opener alone.
            n2Next3.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idol) };
        }

        public static void CenterRedArena()
        {
            Transform tuberVoidRoot = GeneralFuncs.FindInactive("6B - Outdoor Arena/6B Stuff/Enemies");

            ActivateArena greed2Arena = ArenaFuncs.GetArena(tuberVoidRoot, "Trigger");

            Transform nemWave1 = GeneralFuncs.MakeEmpty(tuberVoidRoot, "Nemesis Wave 1").transform;
            Door greed2Door = GeneralFuncs.FindDoor("DoorGreed (3)");
            // n1Next1 gets the greed door directly, and the arena's doors are set to that same
            // single door just below.
            ActivateNextWave n1Next1 = WaveFuncs.AddActivation(nemWave1, new Door[] { greed2Door }, null, true);

            greed2Arena.enemies = new GameObject[] { };
            greed2Arena.doors = new Door[] { greed2Door };

            GameObject[] activators = new GameObject[] { };
            // The same pattern as the blue arena: every listed stock wave is switched off, and
            // only the last wave's activation list is kept. Each name must exist, or the call on
            // the null result throws.
            foreach (string waveName in new string[] { "Wave 1A", "Wave 1B", "Wave 1C", "Wave 2" })
            {
                Transform wave = tuberVoidRoot.Find(waveName);
                wave.gameObject.SetActive(false);

                if (waveName == "Wave 2")
                    activators = wave.GetComponent<ActivateNextWave>().toActivate;
            }
            // The stock Wave 2 list becomes n1Next1's list, and then the checkpoint Reactivator is
            // appended, so both sets hang on the activation the whole new wave counts toward.
            n1Next1.toActivate = activators;
            Util.ArrayAdd(ref n1Next1.toActivate, GeneralFuncs.FindInactive("CheckpointReusable/Reactivator").gameObject);

            ActivateNextWave n1Next2 = WaveFuncs.AddActivation(nemWave1, new Door[] { }, lastWave: true);
            // The IdolCase and PuppeteerCase are kept in variables because their openers go to
            // n1Next2 once every enemy has been registered.
            NemesisEnemy idol = EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["IdolCase"], new Vector3(175.5f, 15f, 939), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            ObjectManipulationFuncs.SwitchToOutdoors(idol.transform);

            NemesisEnemy puppet = EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["PuppeteerCase"], new Vector3(175.5f, 15f, 964), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            EnemyFuncs.SetPuppeteerValues(puppet, cooldownMultiplier: 2);
            ObjectManipulationFuncs.SwitchToOutdoors(puppet.transform);

            NemesisEnemy ferry4 = EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Ferryman"], new Vector3(168, 15f, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            // The Ferryman is bound to both cases through the array overload.
            EnemyFuncs.SetIdolTarget(ferry4, new NemesisEnemy[] { idol, puppet });
            // AddTeleportOnCondition returns a builder whose AddCondition and AddAxis calls chain.
            // The condition point is passed as absolute, and the axis rule reads the Ferryman's
            // own transform on 'x' with the value 40.
            EnemyFuncs.AddTeleportOnCondition(ferry4, true, false, false, true).AddCondition(new Vector3(42.5f, 35, 954), isMoveVectorAbsolute: true).AddAxis(ferry4.transform, 'x', 40, false, true, false);

            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Guttertank"], new Vector3(75, 25, 974), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Guttertank"], new Vector3(140.5f, 5, 924), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Sentry"], new Vector3(138, 41.8f, 1011), GeneralFuncs.Quat_180, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(110, 15f, 934), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });
            EnemyFuncs.AddEnemy(nemWave1, LevelAssets.Enemies["Cerberus"], new Vector3(110, 15f, 974), GeneralFuncs.Quat_90, new ActivateNextWave[] { n1Next1 }, new ActivateArena[] { greed2Arena });

            // n1Next3, with a count of 3, releases the Quaternion, and n1Next4, with a count of 5,
            // releases the bomb-spawning Guttertank. Both of those enemies still count toward
            // n1Next1.
            ActivateNextWave n1Next3 = WaveFuncs.AddActivation(nemWave1, new Door[] { }, lastWave: true, enemyCount: 3);
            NemesisEnemy quat2 = EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["Quaternion"], new Vector3(174.5f, 29, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next3 });
            EnemyFuncs.SetQuaternionValues(quat2, laserPillarDistance: 0);
            ActivateNextWave n1Next4 = WaveFuncs.AddActivation(nemWave1, new Door[] { }, lastWave: true, enemyCount: 5);
            NemesisEnemy gutterMine = EnemyFuncs.AddEnemyNoTrigger(nemWave1, LevelAssets.Enemies["BombSpawnerGuttertank"], new Vector3(126, 27f, 954), GeneralFuncs.Quat_270, new ActivateNextWave[] { n1Next1 }, new ActivateNextWave[] { n1Next4 });
            ObjectManipulationFuncs.SwitchToOutdoors(gutterMine.transform);
            EnemyFuncs.ApplyRadiance(gutterMine, false, true, true, false, 1.2f, 1.5f);

            // Read after every registration. Ten enemies list n1Next1 here; if n1Next1 ends at 10,
            // one per enemy, n1Next2 gets 7 and opens both cases three counts before n1Next1.
            n1Next2.enemyCount = n1Next1.enemyCount - 3;
            n1Next2.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idol), EnemyFuncs.GetCaseOpener(puppet) };

            // Void walls
            Glass[] voidGlass = tuberVoidRoot.parent.GetComponentsInChildren<Glass>(true);
            // The search starts at the parent of "Enemies", so glass anywhere under "6B Stuff" is
            // included, inactive panes too. Only the broken field is set on each pane.
            foreach (Glass glass in voidGlass)
                glass.broken = true;
        }

        public static void EiffelTowerPrepare()
        {
            Transform root = GeneralFuncs.FindInactive("Exteriors/EiffelTower");

            // Both the tower root and its "Eiffel Tower" child are tagged Floor. Any objects
            // further down keep their own tags.
            root.tag = "Floor";
            root.Find("Eiffel Tower").tag = "Floor";

            // The new tower root is created at the scene root. "ET Stuff" under it is the path
            // that EiffelTower later uses to find this area.
            Transform eiffelRoot = GeneralFuncs.MakeEmpty(null, "ET - Eiffel Tower").transform;
            Transform eiffelRootIn = GeneralFuncs.MakeEmpty(eiffelRoot, "ET Stuff").transform;
            // GetOrAddComponent keeps a second GoreZone from being added if one is already
            // present.
            eiffelRootIn.GetOrAddComponent<GoreZone>();

            // Inactive checkpoints are included. Only checkpoints that exist at this point receive
            // the room here; Patch's final room update covers any created later.
            CheckPoint[] checkpoints = UnityEngine.Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (CheckPoint checkpoint in checkpoints)
            {
                CheckpointFuncs.AddInheritedRoomToCheckpoint(eiffelRootIn, checkpoint);
            }

            // The first side sits in the main level near z = 1166, and the second lies far off
            // near the tower base at y = 145. Both portals in this method are 10 by 10.
            Portal portal1 = PortalFuncs.MakePortal("EiffelTower", PortalFuncs.MakePortalSide(null, new Vector3(7.5f, -10, 1166.5f), Quaternion.Euler(45, 0, 0)), PortalFuncs.MakePortalSide(null, new Vector3(-647.5f, 145, -22f), Quaternion.Euler(8, 25, 0)), new Vector2(10, 10));
            PortalFuncs.MakePortalFrame(portal1, block: true, blockOffset: 2, blockThickness: 1);
            PortalFuncs.SetPortalVisibility(portal1, false, false, true);

            // The top portal runs from the tower top at about y = 946 back to the main level near
            // z = 1136. Its frame leaves out the top piece, and it is passed to BlockPortal at
            // creation.
            Portal portal2 = PortalFuncs.MakePortal("EiffelTowerTop", PortalFuncs.MakePortalSide(null, new Vector3(-630.5f, 946f, 14.5f), Quaternion.Euler(8, 25, 0)), PortalFuncs.MakePortalSide(null, new Vector3(7, -9, 1136.5f), Quaternion.Euler(8, 180, 0)), new Vector2(10, 10));
            PortalFuncs.MakePortalFrame(portal2, block: true, blockOffset: 2, blockThickness: 1, topActive: false);
            PortalFuncs.BlockPortal(portal2, false, true, true);
            PortalFuncs.SetPortalVisibility(portal2, false, false, false, 1);

            // The pads are parented to "ET Stuff", where EiffelTower later searches by name to
            // switch them off until its second wave starts.
            GameObject jump1 = UnityEngine.Object.Instantiate(LevelAssets.Objects["JumpPad"], new Vector3(-728.5f, 166, -198f), Quaternion.Euler(352f, 205f, 0f), eiffelRootIn);
            JumpPad jumpPad1 = jump1.GetComponentInChildren<JumpPad>();
            // Both pads ignore slams and force their launch direction. This lower pad uses a force
            // of 135, and the higher pad at y = 373.5 uses 200.
            jumpPad1.force = 135;
            jumpPad1.ignoreSlam = true;
            jumpPad1.forceDirection = true;

            GameObject jump2 = UnityEngine.Object.Instantiate(LevelAssets.Objects["JumpPad"], new Vector3(-703, 373.5f, -144f), Quaternion.Euler(8, 25, 0), eiffelRootIn);
            JumpPad jumpPad2 = jump2.GetComponentInChildren<JumpPad>();
            jumpPad2.force = 200;
            jumpPad2.ignoreSlam = true;
            jumpPad2.forceDirection = true;

            // Four blue hookpoints sit at y = 880, below the tower-top checkpoint at about y =
            // 948, and each has a slingshot force of 90.
            UnityEngine.Object.Instantiate(LevelAssets.Objects["HookpointBlue"], new Vector3(-661f, 880f, -51f), Quaternion.identity, eiffelRootIn).GetComponent<HookPoint>().slingShotForce = 90f;
            UnityEngine.Object.Instantiate(LevelAssets.Objects["HookpointBlue"], new Vector3(-612f, 880f, -33f), Quaternion.identity, eiffelRootIn).GetComponent<HookPoint>().slingShotForce = 90f;
            UnityEngine.Object.Instantiate(LevelAssets.Objects["HookpointBlue"], new Vector3(-682f, 880f, -2f), Quaternion.identity, eiffelRootIn).GetComponent<HookPoint>().slingShotForce = 90f;
            UnityEngine.Object.Instantiate(LevelAssets.Objects["HookpointBlue"], new Vector3(-627f, 880f, 23f), Quaternion.identity, eiffelRootIn).GetComponent<HookPoint>().slingShotForce = 90f;
        }

        public static void EiffelTower()
        {
            Transform root = GeneralFuncs.FindInactive("ET - Eiffel Tower/ET Stuff");

            // MakeTrigger is given two corner points, and the box is then yawed 25 degrees, the
            // same yaw used for the tower-side portal, the pads and the enemies around them.
            GameObject et1Trigger = ArenaFuncs.MakeTrigger(root, "Enemies", new Vector3(-717.5f, 144, -32f), new Vector3(-612.5f, 184, -102f));
            et1Trigger.transform.rotation = Quaternion.Euler(0, 25, 0);
            Transform et1Wave = GeneralFuncs.MakeEmpty(root, "Wave 1").transform;
            ActivateArena et1Arena = ArenaFuncs.AddArena(et1Trigger, new Door[] { });
            ActivateNextWave et1Next = WaveFuncs.AddActivation(et1Wave, new Door[] { });
            // The blocker starts inactive and is switched on by the trigger's activator, which
            // applies the (false, false, true) setting to the EiffelTower entry portal. The
            // unblocker below uses (true, true, true).
            GameObject portalBlocker = GeneralFuncs.MakeEmpty(root, "PortalBlocker");
            portalBlocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(portalBlocker, "Portal In - EiffelTower", false, false, true);
            ObjectActivatorFuncs.AddObjectActivator(et1Trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { portalBlocker }), 0, true);

            List<GameObject> jumpPads = new List<GameObject>();
            // Children whose name contains "JumpPad" are switched off and collected. This covers
            // the pads placed in EiffelTowerPrepare only if their object names contain that text.
            foreach (Transform child in Util.GetChildren(root))
            {
                if (child.name.Contains("JumpPad"))
                {
                    child.gameObject.SetActive(false);
                    jumpPads.Add(child.gameObject);
                }
            }

            // The first wave has three HideousMasses and two Mindflayers, all counting toward
            // et1Next and released by the new arena.
            EnemyFuncs.AddEnemy(et1Wave, LevelAssets.Enemies["HideousMass"], new Vector3(-700, 156.5f, -135f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { et1Next }, new ActivateArena[] { et1Arena });
            EnemyFuncs.AddEnemy(et1Wave, LevelAssets.Enemies["HideousMass"], new Vector3(-651.5f, 152.5f, -128f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { et1Next }, new ActivateArena[] { et1Arena });
            EnemyFuncs.AddEnemy(et1Wave, LevelAssets.Enemies["HideousMass"], new Vector3(-721.5f, 152.5f, -95.5f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { et1Next }, new ActivateArena[] { et1Arena });
            EnemyFuncs.AddEnemy(et1Wave, LevelAssets.Enemies["Mindflayer"], new Vector3(-676.5f, 157f, -110f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { et1Next }, new ActivateArena[] { et1Arena });
            EnemyFuncs.AddEnemy(et1Wave, LevelAssets.Enemies["Mindflayer"], new Vector3(-695, 157f, -101f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { et1Next }, new ActivateArena[] { et1Arena });

            Transform et2Wave = GeneralFuncs.MakeEmpty(root, "Wave 2").transform;
            ActivateNextWave et2Start = WaveFuncs.AddActivation(et2Wave, new Door[] { });
            ActivateNextWave et2Next1 = WaveFuncs.AddActivation(et2Wave, new Door[] { }, lastWave: true);
            // Wave 2 is released by et1Next. Both cases count only toward et2Start, while the
            // three enemies that follow count toward both et2Start and et2Next1.
            NemesisEnemy idol1 = EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["ScorchCase"], new Vector3(-694.5f, 152.9f, -110.9f), Quaternion.Euler(8f, 25f, 0f), new ActivateNextWave[] { et2Start }, new ActivateNextWave[] { et1Next });
            EnemyFuncs.SetScorchValues(idol1, 35, new Vector3(0, 15, 0), 3000);
            NemesisEnemy watchcrab = EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["IdolCase"], new Vector3(-690, 152.9f, -113f), Quaternion.Euler(8, 25, 0), new ActivateNextWave[] { et2Start }, new ActivateNextWave[] { et1Next });
            // The two cases target each other, forming a closed pair rather than a chain.
            EnemyFuncs.SetIdolTarget(watchcrab, idol1);
            EnemyFuncs.SetIdolTarget(idol1, watchcrab);

            EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["Power"], new Vector3(-701.5f, 160, -103f), Quaternion.Euler(0, 25, 0), new ActivateNextWave[] { et2Start, et2Next1 }, new ActivateNextWave[] { et1Next });
            EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["Sentry"], new Vector3(-725, 165, -190.5f), Quaternion.Euler(0, 25, 0), new ActivateNextWave[] { et2Start, et2Next1 }, new ActivateNextWave[] { et1Next });
            EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["Mindflayer"], new Vector3(-674, 160, -117f), Quaternion.Euler(0, 25, 0), new ActivateNextWave[] { et2Start, et2Next1 }, new ActivateNextWave[] { et1Next });

            ActivateNextWave et2Next2 = WaveFuncs.AddActivation(et2Wave, new Door[] { }, lastWave: true, enemyCount: 1);
            // The Quaternion is released by et2Next2, whose count is 1. Its laser pillars are
            // confined to a 20-unit radius around the wave centre.
            NemesisEnemy quat3 = EnemyFuncs.AddEnemyNoTrigger(et2Wave, LevelAssets.Enemies["Quaternion"], new Vector3(-701.5f, 160, -103f), Quaternion.Euler(0, 25, 0), new ActivateNextWave[] { et2Start, et2Next1 }, new ActivateNextWave[] { et2Next2 });
            EnemyFuncs.SetQuaternionValues(quat3, laserPillarUseArea: true, laserPillarAreaCenter: new Vector3(-688.5f, 165, -109.5f), laserPillarAreaRadius: 20);

            // Assigned once both cases exist, so et2Next1, which the Power, Sentry and Mindflayer
            // count toward, opens both cases.
            et2Next1.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idol1), EnemyFuncs.GetCaseOpener(watchcrab) };
            // A plain assignment, so it must come before the ArrayAdd calls below; otherwise it
            // would discard the unblocker and the message.
            et2Start.toActivate = jumpPads.ToArray();

            GameObject portalUnblocker = GeneralFuncs.MakeEmpty(root, "PortalUnblocker");
            portalUnblocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(portalUnblocker, "Portal In - EiffelTower", true, true, true);
            Util.ArrayAdd(ref et2Start.toActivate, portalUnblocker);

            Transform et2ComeWave = GeneralFuncs.MakeEmpty(root, "Wave ComeHere").transform;
            // This Idol counts toward nothing and is released by et2Start. It appears next to the
            // Sentry's spot near the first jump pad.
            EnemyFuncs.AddEnemyNoTrigger(et2ComeWave, LevelAssets.Enemies["Idol"], new Vector3(-725, 164.5f, -191f), Quaternion.Euler(0f, 25f, 0f), new ActivateNextWave[] { }, new ActivateNextWave[] { et2Start });

            GameObject atop1Message = GeneralFuncs.MakeEmpty(root, "HudMessage ComeHere");
            atop1Message.SetActive(false);
            // The message object starts inactive and is appended to et2Start, so it is shown
            // together with the jump pads and the portal unblocker.
            ObjectActivatorFuncs.AddHudMessage(atop1Message, "<color=red>WE NEED TO GO HIGHER</color>", true, 4, false, true);
            Util.ArrayAdd(ref et2Start.toActivate, atop1Message);

            // The checkpoint names the stock tower object as its room and is reusable. Unlike the
            // PlatformsStructure checkpoint, it does not pass inheritAllRooms.
            CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("EiffelTowerTop", new Vector3(-650.5460f, 947.8278f, -28.9457f), Quaternion.Euler(8, 25, 0), GeneralFuncs.FindInactive("Exteriors/EiffelTower").gameObject, new Door[] { }, reusable: true);
            ObjectManipulationFuncs.SwitchToOutdoors(checkpoint.transform);
            // An empty case whose opener is appended to et4Start at the end, so it opens when the
            // top fight's second wave is done.
            NemesisEnemy et3Case = EnemyFuncs.InstantiateEmptyCase(new Vector3(-640.25f, 943.5f, -1f), Quaternion.Euler(8, 25, 0), root);
            ObjectManipulationFuncs.SwitchToOutdoors(et3Case.transform);
            Transform altar1 = ObjectFuncs.PlaceAltarCustom(root.parent, AltarColor.White, true, new Vector3(-636.9f, 943.65f, 0.25f), Quaternion.Euler(0f, 295f, -8f), null, null, null, null, null, null);
            ObjectManipulationFuncs.SetVertexLighting(altar1.transform, false);

            Transform crabWave = GeneralFuncs.MakeEmpty(root, "Wave 3").transform;

            // The top trigger uses the same corner-then-yaw method as the lower one, covering the
            // tower top from y = 943 to 993.
            GameObject et3Trigger = ArenaFuncs.MakeTrigger(root, "TopEnemies", new Vector3(-671, 943, 5), new Vector3(-604, 993, 14));
            et3Trigger.transform.rotation = Quaternion.Euler(0, 25, 0);
            ActivateArena et3Arena = ArenaFuncs.AddArena(et3Trigger, new Door[] { });
            ActivateNextWave crab1 = WaveFuncs.AddActivation(crabWave, new Door[] { });

            NemesisEnemy mass1 = EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["HideousMass"], new Vector3(-659f, 944.5f, -1.5f), Quaternion.Euler(0, 295, 0), new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.ApplyRadiance(mass1, false, true, false, false, 1.25f);
            NemesisEnemy mass2 = EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["HideousMass"], new Vector3(-624.5f, 944.5f, -18), Quaternion.Euler(0, 115, 0), new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.ApplyRadiance(mass2, false, true, false, false, 1.25f);
            // Each watchtower's scaled child is tilted 8 degrees, which matches the pitch of the
            // top checkpoint and case. The second watchtower uses a negated pitch with yaw 205.
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Watchtower"], new Vector3(-648, 945.5f, -24f), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena }).enemyScale.rotation = Quaternion.Euler(8, 25, 0);
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Watchtower"], new Vector3(-635, 941.5f, 5), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena }).enemyScale.rotation = Quaternion.Euler(-8, 205, 0);
            // Eight drones stand in four columns, each pair stacked 20 units apart in height.
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-665, 963, -16.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-665, 983, -16.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-616, 958.5f, 2), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-616, 978.5f, 2), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-649.5f, 959, 17), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-649.5f, 979, 17), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-631.5f, 962, -32), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });
            EnemyFuncs.AddEnemy(crabWave, LevelAssets.Enemies["Drone"], new Vector3(-631.5f, 982, -32), GeneralFuncs.Quat_0, new ActivateNextWave[] { crab1 }, new ActivateArena[] { et3Arena });

            Transform et4Wave = GeneralFuncs.MakeEmpty(root, "Wave 4").transform;
            // et4Start is released by crab1. Its list collects the case openers, the top portal
            // unblocker and the empty case opener.
            ActivateNextWave et4Start = WaveFuncs.AddActivation(et4Wave, new Door[] { }, null, true);
            ActivateNextWave et4Next1 = WaveFuncs.AddActivation(et4Wave, new Door[] { }, lastWave: true);
            NemesisEnemy idol2 = EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["IdolCase"], new Vector3(-638.9f, 995.4f, 1.75f), Quaternion.Euler(8f, 25f, 0f), new ActivateNextWave[] { et4Start }, new ActivateNextWave[] { crab1 }, null);
            ObjectManipulationFuncs.SwitchToOutdoors(idol2.transform);

            NemesisEnemy tickler = EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(-651, 945.5f, -5), Quaternion.Euler(8, 25, 0), new ActivateNextWave[] { et4Start }, new ActivateNextWave[] { crab1 }, null);
            // The Shuffler's settings are passed positionally. It then gets radiance, partial
            // outdoor switching and the idol link to idol2.
            EnemyFuncs.SetShockwaveShufflerValues(tickler, 1, null, 10, 50);
            EnemyFuncs.ApplyRadiance(tickler, true, false, true, false, null, 0.06666667f, null, 1.5f);
            ObjectManipulationFuncs.SwitchToOutdoors(tickler.transform, true, false, false, true);
            EnemyFuncs.SetIdolTarget(tickler, idol2);

            EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["Gutterman"], new Vector3(-638.5f, 973.8f, -10.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { et4Start, et4Next1 }, new ActivateNextWave[] { crab1 });
            EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["Gutterman"], new Vector3(-641.5f, 973.1f, -2.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { et4Start, et4Next1 }, new ActivateNextWave[] { crab1 });
            EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["Virtue"], new Vector3(-653.5f, 996.5f, -9), GeneralFuncs.Quat_0, new ActivateNextWave[] { et4Start, et4Next1 }, new ActivateNextWave[] { crab1 });
            EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["Virtue"], new Vector3(-624.5f, 994.5f, 0.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { et4Start, et4Next1 }, new ActivateNextWave[] { crab1 });

            // et4Next2, with a count of 2, releases the last Quaternion, whose pillars are
            // confined to a 10-unit radius on the top.
            ActivateNextWave et4Next2 = WaveFuncs.AddActivation(et4Wave, new Door[] { }, lastWave: true, enemyCount: 2);
            NemesisEnemy quat5 = EnemyFuncs.AddEnemyNoTrigger(et4Wave, LevelAssets.Enemies["Quaternion"], new Vector3(-650.5f, 990f, -28.5f), Quaternion.Euler(0, 25, 0), new ActivateNextWave[] { et4Start, et4Next1 }, new ActivateNextWave[] { et4Next2 });
            EnemyFuncs.SetQuaternionValues(quat5, laserPillarUseArea: true, laserPillarAreaCenter: new Vector3(-639, 977, -6), laserPillarAreaRadius: 10);

            // Replaces et4Next1's list with idol2's case opener, so the two Guttermen and two
            // Virtues are what it depends on.
            et4Next1.toActivate = new GameObject[] { EnemyFuncs.GetCaseOpener(idol2) };

            // The top portal unblocker applies (true, true, false) to the top entry portal. Both
            // it and the empty case opener join et4Start's list.
            GameObject portalTopUnblocker = GeneralFuncs.MakeEmpty(root, "PortalTopUnblocker");
            portalTopUnblocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(portalTopUnblocker, "Portal In - EiffelTowerTop", true, true, false);
            Util.ArrayAdd(ref et4Start.toActivate, portalTopUnblocker);
            Util.ArrayAdd(ref et4Start.toActivate, EnemyFuncs.GetCaseOpener(et3Case));

            // Checkpoints are collected again here so that those created since EiffelTowerPrepare,
            // EiffelTowerTop among them, get the restart listener.
            CheckPoint[] checkpoints = UnityEngine.Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            // The portal is looked up once, and every listener below shares this single reference.
            Portal portal1 = GeneralFuncs.FindInactive("Portal In - EiffelTower").GetComponent<Portal>();
            foreach (CheckPoint point in checkpoints)
            {
                // Each checkpoint restart calls BlockPortal with the same three true flags that
                // the unblocker objects pass, resetting the entry portal to that state.
                point.onRestart.AddListener(delegate { PortalFuncs.BlockPortal(portal1, true, true, true); });
            }
        }

        public static void EiffelTowerTerminal()
        {
            Transform root = GeneralFuncs.FindInactive("Exteriors/EiffelTower");

            // The text uses TextMeshPro rich-text tags for alignment and colour, with \r\n line
            // breaks between paragraphs.
            string message =
            "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 17:</color>\r\n" +
            "<align=\"justified\">When custom enemies reuse specific mechanics, I try to make them different enough compared to other enemies, so they still offer some new interactions or gimmicks. This also serves as a way to isolate those mechanics and make it possible to use specific things where they're needed\r\n\r\n" +
            "Throughout the later levels there will also be other terminals talking about some enemies in a bit more detail";
            // The terminal is parented to the stock tower object, with the tower's 8 degree pitch
            // and 25 degree yaw plus a 180 degree roll about z.
            Transform testmessagePoster = ObjectFuncs.PlaceTerminalTestament(root, message, new Vector3(-649, 355, -24f), Quaternion.Euler(8, 25, 180), false, alignment: TextAlignmentOptions.Center);
            ObjectManipulationFuncs.SwitchToOutdoors(testmessagePoster);
        }

        public static void Boss()
        {
            Transform root7 = GeneralFuncs.FindInactive("7 - Boss Arena/7 Stuff");
            Transform nemesisWave1 = GeneralFuncs.MakeEmpty(root7, "Nemesis Wave 1").transform;
            // The stock boss wave's activation is reused. Both the idol case opener and the portal
            // unblocker are appended to its list.
            ActivateNextWave exitWave = root7.Find("Boss").GetComponent<ActivateNextWave>();

            // The wall's parent hangs from the topmost ancestor of "7 Stuff" rather than from the
            // section itself.
            Transform cheeseParent = GeneralFuncs.MakeEmpty(root7.root, "CheeseWallParent").transform;
            Follow cheeseFollow = cheeseParent.GetOrAddComponent<Follow>();
            // Following on z is switched off, and the parent is pinned at z = 1258.
            cheeseFollow.followZ = false;
            cheeseParent.position = new Vector3(0, 0, 1258f);

            // The position passed to PlaceCube is replaced right away by a local offset and a
            // 200×200×1 scale, so the wall keeps its place relative to the moving parent.
            Transform cheeseWall = ObjectFuncs.PlaceCube(cheeseParent, new Vector3(1, 1, 1), BlockType.ArenaWall, new Vector3(-100, -50, 1258), GeneralFuncs.Quat_0, textureScale: 10);
            cheeseWall.localPosition = new Vector3(-100, -50, 0);
            cheeseWall.localScale = new Vector3(200, 200, 1);
            ObjectOnOff cheeseOnOff = new ObjectOnOff(root7, "CheeseWall", new GameObject[] { cheeseWall.gameObject });

            // The boss-wave enemies list no activations or arenas. They are started only by the
            // EnemyActivator built below from this wave's children.
            EnemyFuncs.AddEnemy(nemesisWave1, LevelAssets.Enemies["Watchtower"], new Vector3(-32.5f, -15, 1207.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateArena[] { });
            EnemyFuncs.AddEnemy(nemesisWave1, LevelAssets.Enemies["Watchtower"], new Vector3(47.5f, -15, 1207.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateArena[] { });

            NemesisEnemy idolChain1 = EnemyFuncs.AddEnemy(nemesisWave1, LevelAssets.Enemies["IdolCase"], new Vector3(5.5f, -21.5f, 1205f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { });
            ObjectManipulationFuncs.SwitchToOutdoors(idolChain1.transform);
            NemesisEnemy idolChain2 = EnemyFuncs.AddEnemy(nemesisWave1, LevelAssets.Enemies["Gutterman"], new Vector3(8, -15, 1175f), GeneralFuncs.Quat_0, new ActivateNextWave[] { }, new ActivateArena[] { });
            EnemyFuncs.SetIdolTarget(idolChain2, idolChain1);
            // The idol case opener and the wall-off object are appended to the stock boss wave's
            // list, with -1 passed as the final argument.
            Util.ArrayAdd(ref exitWave.toActivate, new GameObject[] { EnemyFuncs.GetCaseOpener(idolChain1), cheeseOnOff.off }, -1);

            // The wall starts inactive, spins at a speed of 90 and follows the Gutterman.
            // destroyIfNoTarget is set, so it is tied to that enemy.
            GameObject spinnyWall = GeneralFuncs.MakeEmpty(nemesisWave1, "SpinnyWall");
            spinnyWall.SetActive(false);
            spinnyWall.AddComponent<RotateOverTime>().speed = 90;
            Follow spinnyFollow = spinnyWall.AddComponent<Follow>();
            spinnyFollow.target = idolChain2.transform;
            spinnyFollow.destroyIfNoTarget = true;
            // As with the cheese wall, the world position is overwritten right after by a local
            // offset of (-5, 0, 6) under the rotating parent.
            Transform spinnyCube = ObjectFuncs.PlaceCube(spinnyWall.transform, new Vector3(10, 10, 1), BlockType.Metal, idolChain2.transform.position + new Vector3(-5, 0, 6), GeneralFuncs.Quat_0, textureScale: 0.5f);
            spinnyCube.localPosition = new Vector3(-5, 0, 6);

            List<GameObject> activators = new List<GameObject>();
            // Every direct child is collected, SpinnyWall included. Children whose name contains
            // "Scale" contribute their first child instead, so that inner object is what gets
            // switched on.
            foreach (Transform child in Util.GetChildren(nemesisWave1))
            {
                if (!child.name.Contains("Scale"))
                    activators.Add(child.gameObject);
                else
                    activators.Add(child.GetChild(0).gameObject);
            }

            GameObject portalBlocker = GeneralFuncs.MakeEmpty(root7, "PortalBlocker");
            portalBlocker.SetActive(false);
            // The blocker applies (false, true, false) to the EiffelTower entry portal and is
            // added to the speaker activator further down.
            ObjectActivatorFuncs.AddPortalBlocker(portalBlocker, "Portal In - EiffelTower", false, true, false);

            Transform trigger = root7.Find("Boss/Sisyphus");
            // The activator object is placed under "Boss/Sisyphus" and carries the full list of
            // collected wave objects.
            GameObject enemyActivator = GeneralFuncs.MakeEmpty(trigger, "EnemyActivator");
            ObjectActivatorFuncs.AddObjectActivator(enemyActivator, ObjectActivatorFuncs.MakeUltrakillEvent(activators.ToArray()), 0, true, true);

            GameObject portalUnblocker = GeneralFuncs.MakeEmpty(root7, "PortalUnblocker");
            portalUnblocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(portalUnblocker, "Portal In - EiffelTower", true, true, true);
            // The unblocker, with (true, true, true), is appended to the boss wave's list, so it
            // is tied to the same activation as the case opener.
            Util.ArrayAdd(ref exitWave.toActivate, portalUnblocker, -1);

            Transform speakerRoot = GeneralFuncs.FindInactive("7 - Boss Arena/7 Nonstuff/Speakers");
            Transform activator1 = speakerRoot.Find("Activator 1");
            // Activator 3 starts inactive, and Activator 1 is moved under it, so Activator 1 stays
            // inactive in the hierarchy until Activator 3 is switched on.
            Transform activator3 = GeneralFuncs.MakeEmpty(speakerRoot, "Activator 3").transform;
            activator3.gameObject.SetActive(false);
            activator1.SetParent(activator3);
            ObjectActivator speakerActivator = activator1.GetComponentInChildren<ObjectActivator>(true);
            // The portal blocker joins the speaker activator's list, passing -1 as the final
            // argument.
            Util.ArrayAdd(ref speakerActivator.events.toActivateObjects, portalBlocker, -1);

            Transform extRoot = GeneralFuncs.FindInactive("Exteriors/7 Exterior");
            // The altar is given Activator 3 in its object list, which makes it the link between
            // the altar and the reparented speaker activator.
            Transform altar1 = ObjectFuncs.PlaceAltarCustom(extRoot, AltarColor.White, false, new Vector3(7f, -15f, 1240f), GeneralFuncs.Quat_90, null, null, new GameObject[] { activator3.gameObject });
            ObjectManipulationFuncs.SetVertexLighting(altar1, false);
        }
    }
}
