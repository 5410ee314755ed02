/*
 * Rebuilds level 1-3's encounters when the level loads. It turns off the level's own enemy groups
 * and builds new trigger boxes, waves, enemies, movers, checkpoints, altars and hud messages
 * through the BillionNemesis helper classes. Patch clears the one-shot break flag, runs every room
 * method in a fixed order and then refreshes the checkpoints' room data. Rooms share scene state:
 * doors found by name, the "RedPath GoBack ArenaStatus" object and the "RedPath GoBack 2"
 * checkpoint built in RedPathSkullRoom and looked up later, and wave activators whose toActivate
 * arrays are extended so that clearing one wave turns on movers, messages or later enemies.
 */
using BillionNemesis;
using BillionNemesis.Func;
using HarmonyLib;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace BillionNemesis.LevelPatches
{
    public static partial class PatchLevel1_3
    {
        /// <summary>
        /// Four entries per rank table, one per tier. The kill and style tables rise with the index
        /// while the time table falls, so each step up asks for a higher count or a lower time
        /// value.
        /// </summary>
        public static int[] killRanks = new int[4] { 25, 50, 75, 100 };

        public static int[] styleRanks = new int[4] { 30000, 40000, 50000, 60000 };

        public static int[] timeRanks = new int[4] { 900, 780, 680, 600 };

        /// <summary>
        /// Guard for RedPathLavaRoomBreakStuff, which checks it on entry and sets it at the end.
        /// Because Patch resets it first, each Patch call allows exactly one break pass even when
        /// the level is patched again.
        /// </summary>
        private static bool brokeStuff = false;

        /// <summary>
        /// The calls below depend on their order. RedPathSkullRoom creates the shared ArenaStatus
        /// object and the second go-back checkpoint that RedPathFirstRoomGoBack and
        /// RedPathSurpriseCerberus look up by name. BluePathSetup locks LargeDoor (3) before
        /// BluePathSmallBlueRoom lists that door among its arena doors.
        /// </summary>
        public static void Patch()
        {
            // Without this reset, a second Patch call would skip the lava room break pass
            // entirely.
            brokeStuff = false;

            Plugin.DisableEnemyVertexLighting = true;

            FirstRoom();
            BalconySecretTerminal();
            RedPathFirstRoom();
            RedPathLavaRoom();
            // Must come before RedPathFirstRoomGoBack and RedPathSurpriseCerberus. Their
            // FindInactive and FindCheckpoint lookups would find nothing if the ArenaStatus object
            // and checkpoint did not exist yet.
            RedPathSkullRoom();
            // Runs after RedPathLavaRoom has already turned the R2 floor tiles off. The break pass
            // still reaches those tiles because it finds them by child name.
            RedPathLavaRoomBreakStuff();
            RedPathFirstRoomGoBack();
            RedPathSurpriseCerberus();
            BluePathSetup();
            BluePathSoapRoom();
            BluePathLavaStaircase();
            BluePathLavaWaterfall();
            BluePathSkullRoom();
            BluePathBlueStaircase();
            BluePathSmallBlueRoom();
            AgonyTundraRoom();
            BossRoom();

            // Runs last so the checkpoint room data is refreshed after every room has been edited,
            // every door has been added and every checkpoint above has been created.
            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }

        /// <summary>
        /// Adds a hint to the cube in the water hall and ties the red skull altar, the blue skull
        /// altar and a new empty torch altar to LargeDoor (2). That matches the hint text about
        /// needing both skulls and a torch.
        /// </summary>
        public static void FirstRoom()
        {
            Transform transform = GeneralFuncs.FindInactive("1 - Water Hall/1 Nonstuff");

            GameObject cube = transform.Find("Cube").gameObject;
            Door largeDoor2 = GeneralFuncs.FindDoor("LargeDoor (2)");
            // The message object starts inactive. Its hud message only appears once the cube's
            // activator turns it on.
            GameObject hudmessageAct = GeneralFuncs.MakeEmpty(transform, "New Hud Message");
            hudmessageAct.SetActive(value: false);
            // The message is timed to 4 seconds and is shown when the cube's activator turns this
            // object on after 0.65 seconds.
            ObjectActivatorFuncs.AddHudMessage(hudmessageAct, "actually you need both skulls + a torch", timed: true, 4f, silent: false, colliderless: true);
            ObjectActivatorFuncs.AddObjectActivator(cube, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { hudmessageAct }), 0.65f, true, false, false, null);

            ItemPlaceZone redAltar = GeneralFuncs.FindInactive("1 - Water Hall/1 Nonstuff/Altar (Red)/Cube").GetComponent<ItemPlaceZone>();
            ItemPlaceZone blueAltar = GeneralFuncs.FindInactive("1 - Water Hall/1 Nonstuff/Altar (Blue)/Cube").GetComponent<ItemPlaceZone>();
            // Each skull altar gets its own door helper for the same single door. The torch altar
            // below is handed that door too, so all three altars act on LargeDoor (2).
            ObjectFuncs.AddDoorHelper(new Door[1] { largeDoor2 }, redAltar);
            ObjectFuncs.AddDoorHelper(new Door[1] { largeDoor2 }, blueAltar);

            // Torch altar placed without a torch at y -10.5, rotated 90 degrees, hooked to the same
            // door.
            ObjectFuncs.PlaceAltar(ItemType.Torch, transform, hasItem: false, new Vector3(0f, -10.5f, 355.5f), GeneralFuncs.Quat_90, new Door[1] { largeDoor2 });
        }

        /// <summary>
        /// Places a lore terminal on the courtyard balcony, with no music, centred text and a 180
        /// degree roll around z.
        /// </summary>
        public static void BalconySecretTerminal()
        {
            Transform level1 = GeneralFuncs.FindInactive("R1 - Courtyard/R1 Nonstuff");
            // The text uses TextMeshPro rich-text tags for colour and alignment, and \r\n pairs
            // for its line breaks.
            ObjectFuncs.PlaceTerminalTestament(level1, "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 8:</color>\r\nSome specific enemies don't get puppeted by Deathcatchers on purpose as part of an encounter's design. You can see this in the room at the end of 0-1 with the Flesh Prison Eyes, or in the 0-4 red skull room where one of the Sentries doesn't respawn to balance the fight\r\n\r\nAnd on top of that, some enemy types become able to respawn when they normally can't, like the Malicious Spawn in the red skull arena in 1-3"
                , new Vector3(-0.5f, 14.5f, 369f), Quaternion.Euler(0f, 0f, 180f), hasMusic: false, 0.02f, 1, TextAlignmentOptions.Center);
        }

        /// <summary>
        /// Replaces the courtyard fight with two waves. Wave 1 spawns with the trigger. Wave 2 is
        /// released when wave 1's counter fires, and clearing wave 2 also shows a closing tip about
        /// Watchtower parries.
        /// </summary>
        public static void RedPathFirstRoom()
        {
            // Nonstuffs
            Transform transform = GeneralFuncs.FindInactive("R1 - Courtyard/R1 Stuff");
            // The level's own enemy group is switched off so only the enemies added below fight
            // here.
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door largeDoor1 = GeneralFuncs.FindDoor("LargeDoor (1)");
            Door largeDoor11 = GeneralFuncs.FindDoor("LargeDoor (11)");
            // Both courtyard doors are handed to the arena and later to the wave 2 activation,
            // which releases them with LargeDoor (11) as the way forward.
            Door[] allDoors = new Door[2] { largeDoor1, largeDoor11 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(-44.5f, -15.5f, 340f), new Vector3(-39.5f, 24.5f, 400f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            // The arena waits the 2 seconds set on the next line after the trigger before it
            // starts.
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            ArenaFuncs.SetArenaDelay(arena1, 2f);
            // This counter has no doors and an integer of 0. The wave 2 enemies below pass it as
            // their releasing activation, so they appear when wave 1's counted enemies are dealt
            // with.
            ActivateNextWave wave1_Sec = WaveFuncs.AddActivation(wave1, new Door[0], null, lastWave: false, 0);
            // The first array is empty and the second holds the water hall, so entering the
            // courtyard switches the previous room off. Later rooms repeat this pattern for the
            // rooms behind them.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(null, new GameObject[1] { GeneralFuncs.FindInactive("1 - Water Hall").gameObject }), 0f, false, false, false, null);

            // Only the Watchtower gets a boss bar, and only the first two enemies pass the spawn
            // effect explicitly.
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Watchtower"], new Vector3(-38f, -10.5f, 372f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_Sec }, new ActivateArena[1] { arena1 }, spawnEffect: true, bossBar: true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new Vector3(-36f, -10.5f, 345f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Sec }, new ActivateArena[1] { arena1 }, spawnEffect: true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-66f, -5.5f, 342f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Sec }, new ActivateArena[1] { arena1 });

            // Wave 2
            Transform wave2 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 2").transform;
            // Wave 2's activation owns both doors and names LargeDoor (11) as the forward door, so
            // the courtyard opens only after wave 2.
            ActivateNextWave wave2_Sec = WaveFuncs.AddActivation(wave2, allDoors, largeDoor11);

            // The NoTrigger variant takes a second ActivateNextWave array instead of arena
            // activators. These enemies count toward wave2_Sec but only appear when wave1_Sec
            // fires.
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Watchtower"], new Vector3(-53.5f, -15.5f, 377f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Watchtower"], new Vector3(-53.5f, -15f, 347.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Sec });

            NemesisEnemy orangeIdol = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Idol"], new Vector3(-66f, 4f, 367.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Sec });
            NemesisEnemy sentryPrank = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-9f, 14.5f, 382f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Sec });

            // Links the Sentry to the Idol spawned next to it.
            EnemyFuncs.SetIdolTarget(sentryPrank, orangeIdol);

            // Add Hint
            string text = "<color=#ff0>WATCHTOWER</color>: fires fast predictive projectiles. <color=#ff0>Parry</color> the <color=#ff0>big yellow orb</color> for big <color=#ff0>damage</color>";
            // This hint sits on the trigger itself, with colliderless false, so it shows for 5
            // seconds on entry. The end message below is colliderless instead.
            ObjectActivatorFuncs.AddHudMessage(trigger, text, timed: true, 5f, silent: false, colliderless: false);
            // Starts inactive so its 4 second message waits for wave 2 to end.
            GameObject arenaEndMessage = GeneralFuncs.MakeEmpty(nemesisEnemies, "Arena End Message");
            arenaEndMessage.SetActive(value: false);
            string arenaEndText = "Parrying a Watchtower projectile makes the rest of them <color=#ba10dd>unparriable</color>";
            ObjectActivatorFuncs.AddHudMessage(arenaEndMessage, arenaEndText, timed: true, 4f, silent: false, colliderless: true);
            // Appending to toActivate makes wave 2's completion turn the end message on.
            Util.ArrayAdd(ref wave2_Sec.toActivate, arenaEndMessage);
            // An activator on the message object that lists the object itself in the second array,
            // with no delay. Once shown, the message object switches itself back off.
            ObjectActivatorFuncs.AddObjectActivator(arenaEndMessage, ObjectActivatorFuncs.MakeUltrakillEvent(null, new GameObject[1] { arenaEndMessage }), 0f, true, true, false, null);
        }

        /// <summary>
        /// Replaces the lava arena fight. Wave 1 has two counters: wave1_Sec releases a Watchtower
        /// and four Strays, and wave1_End releases wave 2, which holds the doors.
        /// </summary>
        public static void RedPathLavaRoom()
        {
            // Nonstuffs
            Transform transform = GeneralFuncs.FindInactive("R2 - Second Arena/R2 Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door largeDoor11 = GeneralFuncs.FindDoor("LargeDoor (11)");
            Door largeDoor12 = GeneralFuncs.FindDoor("LargeDoor (12)");
            Door[] allDoors = new Door[2] { largeDoor11, largeDoor12 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(-116.5f, -15.5f, 325f), new Vector3(-96.5f, 44.5f, 415f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            // Every wave 1 enemy counts toward wave1_End, which has an integer of 0 and releases
            // all of wave 2. Its sibling wave1_Sec uses 1 and releases the second group of wave 1.
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, new Door[0], null, lastWave: false, 0);
            ActivateNextWave wave1_Sec = WaveFuncs.AddActivation(wave1, new Door[0], null, lastWave: false, 1);
            // Entering the lava arena switches off both the courtyard and the water hall.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(null, new GameObject[2] { GeneralFuncs.FindInactive("R1 - Courtyard").gameObject, GeneralFuncs.FindInactive("1 - Water Hall").gameObject }), 0f, false, false, false, null);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(-107.5f, 4.5f, 390f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(-107.5f, 4.5f, 350f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(-129.5f, 9.5f, 390f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Watchtower"], new Vector3(-126.5f, -0.5f, 350f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Stray"], new Vector3(-99.5f, 25.5f, 370f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Stray"], new Vector3(-109.5f, 26.5f, 360f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Stray"], new Vector3(-119.5f, 25.5f, 370f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Stray"], new Vector3(-109.5f, 26.5f, 380f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });

            // Wave 2
            Transform wave2 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 2").transform;
            ActivateNextWave wave2_Sec = WaveFuncs.AddActivation(wave2, allDoors, largeDoor12);
            // Kept in a local so the stopper and mover below can pin it in place.
            NemesisEnemy prov = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Providence"], new Vector3(-96f, 12f, 370f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_End });

            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["RocketLauncher"], new Vector3(-89.5f, 9.5f, 342.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_End });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["RocketLauncher"], new Vector3(-129.5f, 9.5f, 397.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_End });

            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["MirrorReaper"], new Vector3(-78f, 20.5f, 370f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_End });

            // All three movement kinds are stopped.
            EnemyFuncs.AddStopper(prov, stopDashing: true, stopWalking: true, stopTeleporting: true);
            // A mover with speed 9999 on all three axes, aimed at the Providence's own spawn point
            // (-96, 12, 370), snaps it back to where it spawned.
            EnemyFuncs.AddMover(prov.gameObject, prov.transform, 9999f).MoveXYZ(moveX: true, moveY: true, moveZ: true).TargetXYZ(-96f, 12f, 370f);

            // The tiles are found through the hierarchy root, then the sibling "R2 Nonstuff". They
            // are turned off here, and RedPathLavaRoomBreakStuff later breaks their colliders.
            foreach (Transform floorTile in Util.GetChildren(transform.root.Find("R2 Nonstuff").Find("Floor")))
            {
                floorTile.gameObject.SetActive(value: false);
            }
        }

        /// <summary>
        /// Builds the red skull fight plus the state needed for the trip back. Clearing wave 2
        /// raises the altar, reopens the lava arena, enables two go-back checkpoints and sets the
        /// shared ArenaStatus to 1. Restarting from Checkpoint (1) undoes that state.
        /// </summary>
        public static void RedPathSkullRoom()
        {
            // Nonstuffs
            Transform transform = GeneralFuncs.FindInactive("R3 - Final Arena/R3 Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door doorBack = GeneralFuncs.FindDoor("LargeDoor (12)");
            Door[] allDoors = new Door[1] { doorBack };
            // Its onRestart listeners at the end of this method reset the go-back state.
            CheckPoint checkpoint1 = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(-168f, -1.5f, 387.5f), new Vector3(-228f, 45f, 400f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            // Every wave 1 enemy counts toward wave1_Door, whose firing releases the Deathcatcher
            // cases and the first wave 2 group.
            ActivateNextWave wave1_Door = WaveFuncs.AddActivation(wave1, new Door[0] { }, null, lastWave: false, 0);
            ActivateNextWave wave1_Door2 = WaveFuncs.AddActivation(wave1, new Door[0] { }, null, lastWave: false, 0); // need a door after the hudmessage for delay purposes

            // Parented to the room root, not the wave, so it is not part of any wave.
            GameObject hudMessage = GeneralFuncs.MakeEmpty(nemesisEnemies.root, "HudMessage");
            hudMessage.SetActive(value: false);
            // Shown for 3 seconds after entering.
            ObjectActivatorFuncs.AddHudMessage(hudMessage, "you know malface instakills right", timed: true, 3f, silent: false, colliderless: true);
            // The first array turns the hint on and the second switches off the lava arena behind
            // the player.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { hudMessage }, new GameObject[] { GeneralFuncs.FindInactive("R2 - Second Arena").gameObject }), 0f, false, false, false, null);

            NemesisEnemy orangeIdol = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(-198f, -1f, 394.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Door }, new ActivateArena[1] { arena1 });
            NemesisEnemy blackHole = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(-198f, 14.5f, 415f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Door }, new ActivateArena[1] { arena1 });
            // Only the damage buff radiance option is on for this launcher.
            EnemyFuncs.ApplyRadiance(blackHole, isNerf: false, buffSpeed: false, buffHealth: false, buffDamage: true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-212f, 5.5f, 385f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-171f, 25f, 345f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });
            // This Malicious Face and the three below, plus both Virtues, also count toward
            // wave1_Door2, which raises the idol.
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-198f, 9.5f, 345f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });

            // Secret encounter
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-218f, 24.5f, 434.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-223f, 9.5f, 395f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-172.5f, 4.5f, 370f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave1_Door, wave1_Door2 }, new ActivateArena[1] { arena1 });

            // Links the black hole launcher to the idol spawned at y -1.
            EnemyFuncs.SetIdolTarget(blackHole, orangeIdol);

            // The idol mover starts inactive. Only the y axis is enabled, so it lifts the idol
            // from its spawn height of -1 to 9 at speed 20 when wave1_Door2 turns it on.
            GameObject orangeIdolMover = GeneralFuncs.MakeEmpty(wave1, "IdolMover");
            orangeIdolMover.SetActive(value: false);
            EnemyFuncs.AddMover(orangeIdolMover.gameObject, orangeIdol.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, 9f, 0f);
            Util.ArrayAdd(ref wave1_Door2.toActivate, orangeIdolMover);

            // Wave 2
            Transform wave2 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 2").transform;
            // wave2_Sec keeps the one door and is the counter whose completion ends the fight.
            ActivateNextWave wave2_Sec = WaveFuncs.AddActivation(wave2, allDoors);
            // Tier 2 after the arena with no activation delay, so it fires before the gravity
            // switcher at the end.
            ActivateNextWave wave2_Back = WaveFuncs.AddActivation(wave2, new Door[0] { }, null, lastWave: false, 2, null, noActivationDelay: true); // 2 tiers after arena, so it comes before the end gravity switcher
            ActivateNextWave wave2_PreDeath = WaveFuncs.AddActivation(wave2, new Door[0] { }, null, lastWave: false, 0, null, noActivationDelay: true); // just before orange idol comes back up

            // Both Deathcatcher cases appear with wave1_Door and count only toward wave2_Sec.
            // Their openers are triggered later by wave2_PreDeath.
            NemesisEnemy dcase1 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["DeathcatcherCase"], new Vector3(-199.5f, 24.5f, 436f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Door });
            NemesisEnemy dcase2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["DeathcatcherCase"], new Vector3(-191.5f, 24.5f, 436f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2_Sec }, new ActivateNextWave[1] { wave1_Door });

            // The Mannequin, Power effect and Ferryman count toward both wave2_Sec and
            // wave2_PreDeath.
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mannequin"], new Vector3(-196f, 14.5f, 414f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { wave2_Sec, wave2_PreDeath }, new ActivateNextWave[1] { wave1_Door });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["PowerEffect"], new Vector3(-197.5f, 20f, 370f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { wave2_Sec, wave2_PreDeath }, new ActivateNextWave[1] { wave1_Door });

            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Ferryman"], new Vector3(-223f, 4.5f, 370f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave2_Sec, wave2_PreDeath }, new ActivateNextWave[1] { wave1_Door });
            // The Hideous Mass and the blue eye are released by wave2_Back, not wave1_Door, so
            // they arrive after the first wave 2 group has been thinned.
            NemesisEnemy mass = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["HideousMass"], new Vector3(-197f, -0.5f, 370f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { wave2_Sec, wave2_PreDeath }, new ActivateNextWave[1] { wave2_Back });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["EyeMalicious"], new Vector3(-223f, 26f, 346f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { wave2_Sec, wave2_PreDeath }, new ActivateNextWave[1] { wave2_Back });

            // MakeEnemyScale returns the enemy to keep using, so the local is reassigned. The
            // scale of 0.9 on every axis shrinks it by a tenth.
            mass = EnemyFuncs.MakeEnemyScale(mass, 0.9f * Vector3.one, "Mass");
            // When wave2_PreDeath fires, both case openers are turned on.
            Util.ArrayAdd(ref wave2_PreDeath.toActivate, new GameObject[2]
            {
                EnemyFuncs.GetCaseOpener(dcase1),
                EnemyFuncs.GetCaseOpener(dcase2)
            });

            // The altar is placed at y 16.25. The mover below lifts it to y 26.25, a 10 unit rise
            // at speed 20, once wave2_Sec fires.
            Transform altarToMove = GeneralFuncs.FindInactive("R3 - Final Arena/R3 Nonstuff/Altar");
            altarToMove.position = new Vector3(-198f, 16.25f, 421.25f);
            GameObject altarMover = GeneralFuncs.MakeEmpty(wave2, "AltarMover");
            altarMover.SetActive(value: false);
            EnemyFuncs.AddMover(altarMover, altarToMove, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, 26.25f, 0f);
            Util.ArrayAdd(ref wave2_Sec.toActivate, altarMover);

            // Checkpoint/encounter
            CheckPoint goback1 = CheckpointFuncs.MakeCheckpoint("RedPath GoBack", new Vector3(-167.5f, 4.5f, 370f), GeneralFuncs.Quat_90, nemesisEnemies.root.gameObject, new Door[2] { doorBack, GeneralFuncs.FindDoor("LargeDoor (11)") });
            // The object that turns this checkpoint on is kept in a local, so wave2_Sec can enable
            // it and the Checkpoint (1) restart can disable it.
            GameObject checkpointTurnOn = ObjectActivatorFuncs.AddCheckpointTurnOn(goback1);

            // Checkpoint in first room, needs to have the statues respawn
            CheckPoint goback2 = CheckpointFuncs.MakeCheckpoint("RedPath GoBack 2", new Vector3(-67.5f, 4.5f, 370f), GeneralFuncs.Quat_90, GeneralFuncs.FindInactive("R1 - Courtyard").gameObject, new Door[3]
            {
                GeneralFuncs.FindDoor("LargeDoor (1)"),
                GeneralFuncs.FindDoor("LargeDoor (11)"),
                GeneralFuncs.FindDoor("LargeDoor"),
            });
            GameObject checkpointTurnOn2 = ObjectActivatorFuncs.AddCheckpointTurnOn(goback2);

            // - This one deals with skipping to the background wave
            GameObject red1Status = GeneralFuncs.MakeEmpty(null, "RedPath GoBack ArenaStatus");
            ArenaStatus redArenaStatus = red1Status.GetOrAddComponent<ArenaStatus>();
            redArenaStatus.currentStatus = 0;
            ObjectActivationCheck redArenaStatusObac = red1Status.GetOrAddComponent<ObjectActivationCheck>();
            redArenaStatusObac.readyToActivate = false;

            // The updater sets the status to 1 and readies the check once it is turned on. Value 1
            // is what the go-back arenas in RedPathFirstRoomGoBack and RedPathSurpriseCerberus are
            // given.
            GameObject arenaUpdateDoor11 = GeneralFuncs.MakeEmpty(nemesisEnemies.root, "ArenaStatusUpdater1");
            arenaUpdateDoor11.SetActive(value: false);
            ObjectActivatorFuncs.AddArenaStatusUpdater(arenaUpdateDoor11, redArenaStatus, 1, false, true);
            ObjectActivatorFuncs.AddObacReadier(arenaUpdateDoor11, redArenaStatusObac, true, false);

            // Clearing wave 2 turns the lava arena back on, since entering this room switched it
            // off, and also enables both go-back checkpoints and the status-1 updater.
            Util.ArrayAdd(ref wave2_Sec.toActivate, new GameObject[4]
            {
                GeneralFuncs.FindInactive("R2 - Second Arena").gameObject,
                checkpointTurnOn,
                checkpointTurnOn2,
                arenaUpdateDoor11
            });

            // The opposite updater: it writes status 0 and un-readies the check. Only the
            // Checkpoint (1) restart below turns it on.
            GameObject arenaUpdateDoor12 = GeneralFuncs.MakeEmpty(nemesisEnemies.root, "ArenaStatusUpdater0");
            arenaUpdateDoor12.SetActive(value: false);
            ObjectActivatorFuncs.AddArenaStatusUpdater(arenaUpdateDoor12, redArenaStatus, 0, false, true);
            ObjectActivatorFuncs.AddObacReadier(arenaUpdateDoor12, redArenaStatusObac, false, false);

            // These four listeners put the state from before wave 2 was cleared back in place.
            // Both go-back checkpoints are switched off, the status returns to 0 and the back door
            // unlocks.
            checkpoint1.onRestart.AddListener(delegate { checkpointTurnOn.SetActive(false); });
            checkpoint1.onRestart.AddListener(delegate { checkpointTurnOn2.SetActive(false); });
            checkpoint1.onRestart.AddListener(delegate { arenaUpdateDoor12.SetActive(true); });
            checkpoint1.onRestart.AddListener(delegate { doorBack.Unlock(); });

            // Make that wall unbreakable
            Breakable breakable = GeneralFuncs.FindInactive("R3 - Final Arena/R3 Stuff/Breakable Wall").GetComponentInChildren<Breakable>();
            UnityEngine.Object.Destroy(breakable);
        }

        /// <summary>
        /// Replaces the lava arena's level geometry with broken pieces: platforms, entrance, exit,
        /// decorations, supports, floor tiles, most of both skybox walls and one side of each door
        /// frame.
        /// </summary>
        public static void RedPathLavaRoomBreakStuff()
        {
            // Load objects/destroy particles because it's easier (since this instantly gets destroyed for the PatchCheckpoints update)
            if (brokeStuff)
                return;

            Transform level = GeneralFuncs.FindInactive("R2 - Second Arena");
            Door door11 = GeneralFuncs.FindDoor("LargeDoor (11)");
            Door door12 = GeneralFuncs.FindDoor("LargeDoor (12)");

            Transform transform = level.Find("R2 Nonstuff");
            // Each named child of "R2 Nonstuff" has all its colliders, including inactive ones,
            // made breakable and broken.
            string[] objectsToBreak = new string[5] { "Platforms", "Entrance", "Exit", "Decorations", "Supports" };
            foreach (string objectToBreak in objectsToBreak)
            {
                BreakAllChildColliders(transform.Find(objectToBreak));
            }
            // Floor tiles are broken one by one through the collider on the tile itself, not
            // through a child search.
            foreach (Transform floorTile in Util.GetChildren(transform.Find("Floor")))
            {
                BreakCollider(floorTile.GetComponent<Collider>());
            }
            Transform skybox = transform.Find("Skybox");

            // Wall choking on light can crash the game
            Transform wall2 = skybox.Find("Wall 2");
            // The light is searched for including inactive children, and switched off before any
            // wall piece is broken.
            wall2.GetComponentInChildren<Light>(true).gameObject.SetActive(false);
            foreach (Transform child in Util.GetChildren(wall2))
            {
                // Both the name and the Environment layer must match for a piece to be kept. A
                // cube with the same name on another layer is still broken.
                if ((child.name == "Cube (3)" || child.name == "Cube(Clone)") && child.gameObject.layer == LayerMask.NameToLayer("Environment"))
                    continue;

                // Wall pieces use the metal break particle instead of the default.
                BreakAllChildColliders(child, LevelAssets.Particles["BreakMetal"]);
            }

            Transform wall1 = skybox.Find("Wall 1");
            wall1.GetComponentInChildren<Light>(true).gameObject.SetActive(false);
            foreach (Transform child in Util.GetChildren(wall1))
            {
                if ((child.name == "Cube (2)" || child.name == "Cube") && child.gameObject.layer == LayerMask.NameToLayer("Environment"))
                    continue;

                BreakAllChildColliders(child, LevelAssets.Particles["BreakMetal"]);
            }

            // Only "Side 1" of each door frame is broken, and it uses the default particle.
            BreakAllChildColliders(door12.transform.Find("DoorFrame/Side 1"));
            BreakAllChildColliders(door11.transform.Find("DoorFrame/Side 1"));

            brokeStuff = true;
        }

        /// <summary>
        /// For every collider under the given transform, including inactive ones, the object
        /// holding it is made breakable and broken at once. Only colliders without a collider in
        /// any ancestor show a particle.
        /// </summary>
        public static void BreakAllChildColliders(Transform transform, GameObject? breakParticle = null)
        {
            foreach (Collider collider in transform.GetComponentsInChildren<Collider>(true))
            {
                // A collider nested under another collider gets a disabled placeholder particle
                // instead of the real one, so only the outermost piece shows a break effect.
                GameObject particle = breakParticle;
                // The search starts at the parent and walks up through every ancestor, including
                // those above the passed transform. A collider whose holder sits under any other
                // collider gets the placeholder.
                if (collider.transform.parent.GetComponentInParent<Collider>(true) != null)
                {
                    // A new inactive placeholder object is made for each nested collider, so the
                    // ?? fallback below never applies to nested pieces.
                    particle = new GameObject("break particle placeholder");
                    particle.SetActive(false);
                    particle.GetOrAddComponent<BreakParticlePlaceholder>();
                }
                // For an outer collider with no particle given, the fallback is BreakBig.
                BreakCollider(collider, particle ?? LevelAssets.Particles["BreakBig"]);
            }
        }

        /// <summary>
        /// Makes the collider's object breakable with the given particle, or BreakBig when none is
        /// given, then forces the break at once.
        /// </summary>
        public static void BreakCollider(Collider collider, GameObject? breakParticle = null)
        {
            Breakable breakable = ObjectManipulationFuncs.MakeObjectBreakable(collider.gameObject, breakParticle ?? LevelAssets.Particles["BreakBig"]);
            breakable.ForceBreak();
        }

        /// <summary>
        /// Builds a second courtyard fight for the return trip. It shares the first fight's trigger
        /// box and is gated by the shared ArenaStatus, so it only starts once the red skull room
        /// has set status 1 and readied the check.
        /// </summary>
        public static void RedPathFirstRoomGoBack()
        {
            Transform transform = GeneralFuncs.FindInactive("R1 - Courtyard/R1 Stuff");

            // Common
            Transform nemesisGoBack = GeneralFuncs.MakeEmpty(transform, "Nemesis GoBack").transform;
            Door largeDoor1 = GeneralFuncs.FindDoor("LargeDoor (1)");
            Door largeDoor11 = GeneralFuncs.FindDoor("LargeDoor (11)");
            // The same two doors as the first courtyard fight. Here wave1_Start locks and releases
            // them as the last wave.
            Door[] allDoors = new Door[] { largeDoor1, largeDoor11 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisGoBack, "Enemies", new Vector3(-44.5f, -15.5f, 340f), new Vector3(-39.5f, 24.5f, 400f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisGoBack, "Wave 1").transform;
            ArenaStatus arenaStatus = GeneralFuncs.FindInactive("RedPath GoBack ArenaStatus").GetComponent<ArenaStatus>();
            // The last two arguments pass the shared ArenaStatus and the value 1, which
            // ArenaStatusUpdater1 writes when the red skull room's wave 2 ends.
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors, onlyWave: false, arenaStatus, 1);

            // wave1_Start is the only wave with lastWave true and owns both doors. It also
            // restores gravity through grav2.
            ActivateNextWave wave1_Start = WaveFuncs.AddActivation(wave1, allDoors, null, lastWave: true);
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, new Door[0] { }, null, lastWave: false, 0, null, noActivationDelay: true);

            NemesisEnemy orangeIdol = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(-46f, -11f, 345f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            NemesisEnemy virtue = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-45.5f, 6f, 362.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });

            // The four Sentries also count toward wave1_End, which has no activation delay and
            // drops the idol to y -1.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-35f, -10.5f, 369f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_Start, wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-58f, 4.25f, 397f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { wave1_Start, wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-68f, 9.5f, 345f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_Start, wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(-66f, -15.2f, 362.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_Start, wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);

            EnemyFuncs.SetIdolTarget(virtue, orangeIdol);

            GameObject orangeIdolMover = GeneralFuncs.MakeEmpty(wave1, "IdolMover");
            orangeIdolMover.SetActive(value: false);
            EnemyFuncs.AddMover(orangeIdolMover.gameObject, orangeIdol.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -1f, 0f);
            Util.ArrayAdd(ref wave1_End.toActivate, orangeIdolMover);

            // Gravity
            GameObject grav1 = GeneralFuncs.MakeEmpty(nemesisGoBack, "GravitySwitcher Sideways");
            grav1.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(grav1, new Vector3(0f, 28.3f, -28.3f), false, true, true);
            // The gravity switch is turned on by the trigger, gated by the shared
            // ObjectActivationCheck. Before the red skull room is cleared, entering the courtyard
            // leaves gravity alone.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { grav1 }, null, null, null), 0f, true, false, false, GeneralFuncs.FindInactive("RedPath GoBack ArenaStatus").GetComponent<ObjectActivationCheck>());

            GameObject grav2 = GeneralFuncs.MakeEmpty(nemesisGoBack, "GravitySwitcher Down");
            grav2.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(grav2, new Vector3(0f, -40f, 0f), false, true, true);
            // When the fight ends, grav2 turns on and gravity points straight down again.
            Util.ArrayAdd(ref wave1_Start.toActivate, grav2);
        }

        /// <summary>
        /// Sets up an ambush in the water hall on the way back. Four decorative statues are swapped
        /// for Cerberus statue enemies on entry, and two Towers and a Gutterman appear 4.5 seconds
        /// later. Restarting from the second go-back checkpoint puts the decorations back.
        /// </summary>
        public static void RedPathSurpriseCerberus()
        {
            Transform transform = GeneralFuncs.FindInactive("1 - Water Hall/1 Stuff");
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door1 = GeneralFuncs.FindDoor("LargeDoor (1)");
            Door door2 = GeneralFuncs.FindDoor("LargeDoor");
            Door door3 = GeneralFuncs.FindDoor("LargeDoor (2)");
            Door door13 = GeneralFuncs.FindDoor("LargeDoor (13)");
            // All four water hall doors are held by this fight.
            Door[] allDoors = new Door[] { door1, door2, door3, door13 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(-10f, -10.5f, 359f), new Vector3(10f, 28f, 300f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ArenaStatus arenaStatus = GeneralFuncs.FindInactive("RedPath GoBack ArenaStatus").GetComponent<ArenaStatus>();
            // Gated the same way as RedPathFirstRoomGoBack, through the shared ArenaStatus with
            // the value 1.
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors, onlyWave: false, arenaStatus, 1);
            ActivateNextWave wave1_Start = WaveFuncs.AddActivation(wave1, allDoors);

            Transform waterHallNonstuffs = GeneralFuncs.FindInactive("1 - Water Hall/1 Nonstuff/Decorations");
            GameObject[] statues = new GameObject[4]
            {
                waterHallNonstuffs.Find("Statue (2)").gameObject,
                waterHallNonstuffs.Find("Statue (3)").gameObject,
                waterHallNonstuffs.Find("Statue (4)").gameObject,
                waterHallNonstuffs.Find("Statue (5)").gameObject,
            };
            // The statues sit in mirrored pairs at x -17 and x 17, at z 312.5 and 327.5, facing
            // inward with the 90 and 270 degree turns.
            NemesisEnemy cerb1 = EnemyFuncs.AddCerberusStatue(wave1, new Vector3(-17f, -12f, 312.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            NemesisEnemy cerb2 = EnemyFuncs.AddCerberusStatue(wave1, new Vector3(-17f, -12f, 327.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            NemesisEnemy cerb3 = EnemyFuncs.AddCerberusStatue(wave1, new Vector3(17f, -12f, 312.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            NemesisEnemy cerb4 = EnemyFuncs.AddCerberusStatue(wave1, new Vector3(17f, -12f, 327.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            GameObject[] statueActivators = new GameObject[4]
            {
                cerb1.gameObject,
                cerb2.gameObject,
                cerb3.gameObject,
                cerb4.gameObject,
            };
            // The statue enemies start off and are turned on by the gated activator below, so they
            // only appear after the red skull room is cleared.
            foreach (GameObject statueActivator in statueActivators)
                statueActivator.SetActive(false);

            // The empty arena arrays keep these three off the arena trigger. They appear only
            // through the 4.5 second activator below.
            NemesisEnemy tower1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Tower"], new Vector3(-12.5f, -10.5f, 357f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[0]);
            NemesisEnemy tower2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Tower"], new Vector3(12.5f, -10.5f, 357f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[0]);
            NemesisEnemy gutterman = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(0f, -2f, 273f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[0]);

            // The first array turns on the statue enemies and the second turns off the decorative
            // statues, so one replaces the other.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(statueActivators, statues), 0f, true, false, false, GeneralFuncs.FindInactive("RedPath GoBack ArenaStatus").GetComponent<ObjectActivationCheck>());
            // Let it spoil the surprise for speedrunners

            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[3] { tower1.gameObject, tower2.gameObject, gutterman.gameObject }), 4.5f, true, false, false, GeneralFuncs.FindInactive("RedPath GoBack ArenaStatus").GetComponent<ObjectActivationCheck>());

            // Checkpoint
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("CheckpointNemesis RedPath GoBack 2");
            // The name includes "RedPath GoBack 2", the checkpoint made in RedPathSkullRoom, so
            // that method must run first. On restart the decorations turned off by the ambush come
            // back.
            checkpoint.onRestart.AddListener(delegate { ReactivateStatues(statues); });
        }

        /// <summary>
        /// Turns every given object on. It does nothing for an empty array.
        /// </summary>
        public static void ReactivateStatues(GameObject[] statues)
        {
            foreach (var statue in statues)
            {
                statue.SetActive(true);
            }
        }

        /// <summary>
        /// Prepares the blue path: locks LargeDoor (3), switches off the tall room's light pillar,
        /// teleporter and player magnetizer, and moves and shrinks one cube to (80, -5.5, 347) at
        /// 0.6 scale.
        /// </summary>
        public static void BluePathSetup()
        {
            Door door3 = GeneralFuncs.FindDoor("LargeDoor (3)");
            // This is done for reasons no Whiplash 1-3 HAHAHA
            door3.Lock();

            // The three objects switched off below are children of this beam. Each Find expects
            // the child to exist.
            Transform tallRoom = GeneralFuncs.FindInactive("B2 - Tall Room/B2 Nonstuff/Beam");
            tallRoom.Find("LightPillar").gameObject.SetActive(false);
            tallRoom.Find("Teleporter (1)").gameObject.SetActive(false);
            tallRoom.Find("PlayerMagnetizer").gameObject.SetActive(false);
            Transform coin = tallRoom.Find("Cube (36)");
            coin.position = new Vector3(80f, -5.5f, 347f);
            coin.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        }

        /// <summary>
        /// Replaces the skylight hallway fight with one wave. It hides the soap, lifts and turns
        /// its altar, and puts a book in front of it.
        /// </summary>
        public static void BluePathSoapRoom()
        {
            Transform transform = GeneralFuncs.FindInactive("B1-B Skylight Hallway/B1-B Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door4 = GeneralFuncs.FindDoor("LargeDoor (4)");
            Door door7 = GeneralFuncs.FindDoor("LargeDoor (7)");
            Door[] allDoors = new Door[2] { door4, door7 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(31f, -10.5f, 314.5f), new Vector3(51f, 4.5f, 304.5f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            // The single wave owns both doors and opens LargeDoor (7) forward when it ends.
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, allDoors, door7);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(41f, 10.5f, 282f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(41f, -11.5f, 289f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(34f, 8.5f, 309.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(48f, 8.5f, 289.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });

            // Unlock door after you get the soap so you can skip if you know it's possible
            CheckPoint checkpoint1 = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
            Util.ArrayAdd(ref checkpoint1.doorsToUnlock, door4);
            Util.ArrayAdd(ref checkpoint1.doorsToUnlock, door7);

            // Add soap
            Transform soap = GeneralFuncs.FindInactive("B1-B Skylight Hallway/B1-B Nonstuff/Altar/Cube/Soap");
            // The soap object is hidden, and its parent, the altar cube, is moved to local y 2.6
            // and given a 90 degree turn.
            soap.gameObject.SetActive(false);
            Transform altar = soap.parent;
            altar.localPosition = new Vector3(0f, 2.6f, 0f);
            altar.localRotation = GeneralFuncs.Quat_90;

            // Section detail that matters
            ObjectFuncs.PlaceBook(altar, "Washed?", new Vector3(41f, 7.58f, 317f), GeneralFuncs.Quat_0, instantScan: false);
        }

        /// <summary>
        /// Replaces the lava staircase fight. Wave 1's counted enemies feed wave1_End, which holds
        /// the doors, and also wave1_Sec, which releases two Mortars and a Guttertank. The
        /// Providence is pinned to its spawn point.
        /// </summary>
        public static void BluePathLavaStaircase()
        {
            Transform transform = GeneralFuncs.FindInactive("B1-C Lava Staircase/B1-C Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door7 = GeneralFuncs.FindDoor("LargeDoor (7)");
            Door door8 = GeneralFuncs.FindDoor("LargeDoor (8)");
            Door[] allDoors = new Door[2] { door7, door8 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(86f, -23f, 278.5f), new Vector3(36f, -33f, 228.5f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, allDoors, door8);
            // Tier 2 counter with no activation delay; it releases the Mortars and Guttertank.
            ActivateNextWave wave1_Sec = WaveFuncs.AddActivation(wave1, new Door[0] { }, null, lastWave: false, 2, null, noActivationDelay: true);

            HurtZone lavaHurt = GeneralFuncs.FindInactive("B1-C Lava Staircase/B1-C Nonstuff/Floor").GetComponentInChildren<HurtZone>();
            // With PlayerOnly, the lava damages only the player, so enemies placed low on the
            // staircase are not hurt by it.
            lavaHurt.affected = AffectedSubjects.PlayerOnly;

            NemesisEnemy prov = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Providence"], new Vector3(81f, 0f, 268.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new Vector3(41f, -15.5f, 253.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Cerberus"], new Vector3(61f, -25.5f, 233.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            // Both Schisms are stopped from dashing, walking and teleporting, so they hold their
            // staircase spots.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(81f, -35.5f, 253.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(51f, -45.5f, 273.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 }), stopDashing: true, stopWalking: true, stopTeleporting: true);

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Mortar"], new Vector3(60.5f, -53f, 246.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Mortar"], new Vector3(60.5f, -53f, 260.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec });
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Guttertank"], new Vector3(78f, -30.5f, 237f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateNextWave[1] { wave1_Sec }), stopDashing: true, stopWalking: true, stopTeleporting: true);

            EnemyFuncs.AddStopper(prov, stopDashing: true, stopWalking: true, stopTeleporting: true);
            // Same pinning as in the lava arena: speed 9999 on every axis toward its own spawn
            // point (81, 0, 268.5).
            EnemyFuncs.AddMover(prov.gameObject, prov.transform, 9999f).MoveXYZ(moveX: true, moveY: true, moveZ: true).TargetXYZ(81f, 0f, 268.5f);
        }

        /// <summary>
        /// Replaces the lava hallway fight with two Ferrymen. The lava hurts only the player, and
        /// the hallway's checkpoint also unlocks both doors.
        /// </summary>
        public static void BluePathLavaWaterfall()
        {
            Transform transform = GeneralFuncs.FindInactive("B1-D Lava Hallway/B1-D Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door8 = GeneralFuncs.FindDoor("LargeDoor (8)");
            Door door5 = GeneralFuncs.FindDoor("LargeDoor (5)");
            Door[] allDoors = new Door[2] { door8, door5 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(51.5f, -50.5f, 285f), new Vector3(67.5f, -30.5f, 314f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            // The single wave owns both doors and opens LargeDoor (5) when it ends.
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, allDoors, door5);

            HurtZone lavaHurt = GeneralFuncs.FindInactive("B1-D Lava Hallway/B1-D Nonstuff/Lava").GetComponent<HurtZone>();
            lavaHurt.affected = AffectedSubjects.PlayerOnly;

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Ferryman"], new Vector3(76.5f, -50.5f, 292f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Ferryman"], new Vector3(76.5f, -50.5f, 307f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });

            // Add doors to the checkpoint behind this
            CheckPoint checkpoint1 = CheckpointFuncs.FindCheckpointByRoom("Checkpoint", nemesisEnemies.root);
            // The checkpoint is found within this room's root. Both doors are appended so that
            // restarting there unlocks them.
            Util.ArrayAdd(ref checkpoint1.doorsToUnlock, door8);
            Util.ArrayAdd(ref checkpoint1.doorsToUnlock, door5);
        }

        /// <summary>
        /// Replaces the tall room fight. Wave 1's counted enemies feed wave1_Start, which opens
        /// LargeDoor (9), and wave1_Sec, which releases two Streetcleaners and a rodent from the
        /// secret room. The altar rises when wave1_Start fires.
        /// </summary>
        public static void BluePathSkullRoom()
        {
            // Nonstuffs
            Transform transform = GeneralFuncs.FindInactive("B2 - Tall Room/B2 Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door5 = GeneralFuncs.FindDoor("LargeDoor (5)");
            Door door9 = GeneralFuncs.FindDoor("LargeDoor (9)");
            Door[] allDoors = new Door[2] { door5, door9 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(27f, -30.5f, 327.5f), new Vector3(97f, -20.5f, 365.5f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            // Only LargeDoor (9) is held and opened by this activation, while the arena itself
            // closes both doors.
            ActivateNextWave wave1_Start = WaveFuncs.AddActivation(wave1, new Door[1] { door9 }, door9);
            ActivateNextWave wave1_Sec = WaveFuncs.AddActivation(wave1, new Door[0] { }, null, lastWave: false, 2, null, noActivationDelay: true);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(77.5f, -50f, 350f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });

            NemesisEnemy sm1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(32f, -30.5f, 331f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });
            NemesisEnemy sm2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(47f, -50.5f, 340.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["RocketLauncher"], new Vector3(95f, -31f, 343f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(87.5f, -30.5f, 330.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_Start }, new ActivateArena[1] { arena1 });

            // Surprise secret room streetcleaners
            NemesisEnemy stCl2 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(47f, -40.5f, 370.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateNextWave[1] { wave1_Sec });
            NemesisEnemy stCl1 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(32f, -40.5f, 370.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateNextWave[1] { wave1_Sec });

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["VeryCancerousRodent"], new Vector3(77f, -25.5f, 357.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave1_Start }, new ActivateNextWave[1] { wave1_Sec });

            // Specific for stCls
            NemesisEnemy[] swordsMachines = new NemesisEnemy[4] { sm1, sm2, stCl2, stCl1 };
            foreach (NemesisEnemy swordsMachine in swordsMachines)
            {
                // Any of these four that ends up at x 89.5 or more is moved to the absolute
                // position x 87, keeping them out of the secret area.
                EnemyFuncs.AddTeleportOnCondition(swordsMachine).AddCondition(new Vector3(87f, -50.5f, 330.5f), isMoveVectorAbsolute: true, ignoreAbsoluteMoveVectorZeroAxes: false).AddAxis(swordsMachine.transform, 'x', 89.5f, greater: true, orEqual: true);
            }

            // Fix move location
            Transform altarWrongLocation = GeneralFuncs.FindInactive("B2 - Tall Room/B2 Nonstuff/Altar");
            // The altar is dropped to y -60.5. The mover below raises it 10 units to y -50.5 at
            // speed 20 when wave1_Start fires.
            altarWrongLocation.position = new Vector3(77f, -60.5f, 334f);

            GameObject altarMover = GeneralFuncs.MakeEmpty(wave1, "AltarMover");
            altarMover.SetActive(value: false);
            EnemyFuncs.AddMover(altarMover, altarWrongLocation, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -50.5f, 0f);
            Util.ArrayAdd(ref wave1_Start.toActivate, altarMover);

            // This fixes an autosave / security bypass bug
            CheckPoint checkpoint1 = CheckpointFuncs.FindCheckpointByRoom("Checkpoint", nemesisEnemies.root);
            // Also adds LargeDoor (6) to the doors this checkpoint unlocks.
            checkpoint1.disableDuringCombat = true;
            Util.ArrayAdd(ref checkpoint1.doorsToUnlock, GeneralFuncs.FindDoor("LargeDoor (6)"));

            // For some reason this room activates halfway thru the challenge rooms in 0-5
            transform.Find("Trigger 1").gameObject.SetActive(false);
            transform.Find("Trigger 2").gameObject.SetActive(false);
        }

        /// <summary>
        /// Reuses the stairs hallway's own arena and wave counter instead of building new ones. It
        /// turns that counter into a mid-fight counter, clears its enemies, adds a new Wave 1 and a
        /// Wave 2, and drops both idols when wave2_Back fires.
        /// </summary>
        public static void BluePathBlueStaircase()
        {
            // Nonstuffs
            Transform enemies = GeneralFuncs.FindInactive("B2-B Stairs Hallway/B2-B Stuff/Enemies");
            ActivateArena arenaActivator = ArenaFuncs.GetArena(enemies, "Trigger");
            // The hallway's own counter on the Enemies object becomes wave1_End, which releases
            // the Wave 2 idol, blue eye, Mindflayer and Guttertank.
            ActivateNextWave wave1_End = enemies.GetComponent<ActivateNextWave>();

            Door door9 = GeneralFuncs.FindDoor("LargeDoor (9)");
            Door door10 = GeneralFuncs.FindDoor("LargeDoor (10)");
            Door[] allDoors = new Door[2] { door9, door10 };

            // Remove statue activator
            ObjectActivator arenaActivatorObject = arenaActivator.GetComponent<ObjectActivator>();
            // Only the first object whose name contains StatueActivator is removed. The break
            // matters because ArrayRemove replaces the array, and continuing the loop would walk
            // indexes that no longer line up.
            for (int i = 0; i < arenaActivatorObject.events.toActivateObjects.Length; i++)
            {
                if (arenaActivatorObject.events.toActivateObjects[i].name.Contains("StatueActivator"))
                {
                    Util.ArrayRemove(ref arenaActivatorObject.events.toActivateObjects, arenaActivatorObject.events.toActivateObjects[i]);
                    break;
                }
            }

            // Activate Arena in wave 1
            arenaActivator.onlyWave = false;
            wave1_End.lastWave = false;
            wave1_End.doors = new Door[0];
            wave1_End.doorForward = null;

            // Add a trigger after arena, so the first encounter is actually 2 waves and not 3 waves
            ActivateNextWave wave2_Sec = WaveFuncs.AddActivation(enemies, new Door[0], null, lastWave: false, 0, null, noActivationDelay: true);
            WaveFuncs.ClearWave(enemies, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arenaActivator });
            // Zeroed after ClearWave so only the enemies added below are counted.
            wave1_End.enemyCount = 0;

            // From here on the local points at the new Wave 1 child. Wave 2 is parented through
            // enemies.parent to reach the original Enemies object.
            enemies = GeneralFuncs.MakeEmpty(enemies, "Wave 1").transform;
            NemesisEnemy orangeIdol = EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Idol"], new Vector3(142f, -21f, 379f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arenaActivator });
            NemesisEnemy blueEye = EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["EyeMalicious"], new Vector3(77f, -3.5f, 381.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arenaActivator });

            // These Malicious Faces and the four Schisms below count toward both wave1_End and
            // wave2_Sec. The idol and the blue eye count only toward wave1_End.
            EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["MaliciousFace"], new Vector3(134.5f, -10.5f, 381.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator });
            EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["MaliciousFace"], new Vector3(77f, -25.5f, 381.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator });

            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Schism"], new Vector3(74f, -25.5f, 394f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Schism"], new Vector3(74f, -25.5f, 369f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Schism"], new Vector3(135f, -9f, 389f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator }), stopDashing: true, stopWalking: true, stopTeleporting: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Schism"], new Vector3(135f, -9f, 374f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave1_End, wave2_Sec }, new ActivateArena[1] { arenaActivator }), stopDashing: true, stopWalking: true, stopTeleporting: true);

            EnemyFuncs.SetIdolTarget(blueEye, orangeIdol);

            // Wave 2
            Transform wave2 = GeneralFuncs.MakeEmpty(enemies.parent, "Wave 2").transform;
            // wave2_Start is the activation that finally opens the hallway, with LargeDoor (10) as
            // the forward door.
            ActivateNextWave wave2_Start = WaveFuncs.AddActivation(wave2, allDoors, door10);
            ActivateNextWave wave2_Back = WaveFuncs.AddActivation(wave2, new Door[0] { }, null, lastWave: false, 0, null, noActivationDelay: true);
            // Adds a death marker to Wave 2 that involves wave1_End and wave2_Start.
            WaveFuncs.AddDeathMarker(wave2, wave1_End, new ActivateNextWave[1] { wave2_Start });

            // The second idol and blue eye are released by wave2_Sec and count only toward
            // wave2_Start.
            NemesisEnemy orangeIdol2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Idol"], new Vector3(142f, -21f, 384f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Start }, new ActivateNextWave[1] { wave2_Sec });
            NemesisEnemy blueEye2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["EyeMalicious"], new Vector3(119.5f, -3.5f, 381.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2_Start }, new ActivateNextWave[1] { wave2_Sec });

            // The Mindflayer and Guttertank also count toward wave2_Back, which drops both idols.
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(104.5f, -15.5f, 381.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { wave2_Start, wave2_Back }, new ActivateNextWave[1] { wave2_Sec });
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Guttertank"], new Vector3(142f, -10.5f, 381.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { wave2_Start, wave2_Back }, new ActivateNextWave[1] { wave2_Sec });

            EnemyFuncs.SetIdolTarget(blueEye2, orangeIdol2);

            GameObject orangeIdolMover = GeneralFuncs.MakeEmpty(enemies, "IdolMover");
            orangeIdolMover.SetActive(value: false);
            // Both idols spawn at y -21. Each mover lifts one to y -11, 10 units, at speed 20.
            EnemyFuncs.AddMover(orangeIdolMover, orangeIdol.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -11f, 0f);

            GameObject orangeIdolMover2 = GeneralFuncs.MakeEmpty(wave2, "IdolMover");
            orangeIdolMover2.SetActive(value: false);
            EnemyFuncs.AddMover(orangeIdolMover2, orangeIdol2.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -11f, 0f);

            // Both idol movers are tied to wave2_Back, so the two idols rise together, including
            // the one from wave 1 if it still stands.
            Util.ArrayAdd(ref wave2_Back.toActivate, new GameObject[2] { orangeIdolMover, orangeIdolMover2 });
        }

        /// <summary>
        /// Replaces the water hallway fight with a buffed, sanded and renamed Mindflayer and
        /// Filths. Two more Filths are released when the Mindflayer reaches 15 HP.
        /// </summary>
        public static void BluePathSmallBlueRoom()
        {
            Transform transform = GeneralFuncs.FindInactive("B2-A Water Hallway/B2-A Stuff");
            transform.Find("Enemies").gameObject.SetActive(value: false);
            Transform nemesisEnemies = GeneralFuncs.MakeEmpty(transform, "Nemesis Enemies").transform;

            // Common
            Door door10 = GeneralFuncs.FindDoor("LargeDoor (10)");
            Door door6 = GeneralFuncs.FindDoor("LargeDoor (6)");
            Door door3 = GeneralFuncs.FindDoor("LargeDoor (3)");
            Door door5 = GeneralFuncs.FindDoor("LargeDoor (5)");
            // All four hallway doors are held by the arena and released by wave1_End, with
            // LargeDoor (6) forward. LargeDoor (3) was locked earlier by BluePathSetup.
            Door[] allDoors = new Door[4] { door10, door6, door3, door5 };

            // Wave 1
            GameObject trigger = ArenaFuncs.MakeTrigger(nemesisEnemies, "Enemies", new Vector3(133f, -11f, 360.5f), new Vector3(103f, 3.5f, 340.5f));
            Transform wave1 = GeneralFuncs.MakeEmpty(nemesisEnemies, "Wave 1").transform;
            ActivateArena arena1 = ArenaFuncs.AddArena(trigger, allDoors);
            ActivateNextWave wave1_End = WaveFuncs.AddActivation(wave1, allDoors, door6);

            // The two trailing arguments match the Watchtower's spawnEffect and bossBar in the
            // first room.
            NemesisEnemy mindflayer = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(112.5f, -4.4f, 350f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 }, true, true);
            // The speed and health buffs are on, the damage buff is off, healthMult is left null
            // and damageMult is 2.5.
            EnemyFuncs.ApplyRadiance(mindflayer, isNerf: false, buffSpeed: true, buffHealth: true, buffDamage: false, healthMult: null, damageMult: 2.5f);
            EnemyFuncs.ApplySand(mindflayer);
            EnemyFuncs.SetEnemyName(mindflayer, "MINDFLAYER \"FENTO\"");
            // Set directly on the enemy identifier after the helpers above have run.
            mindflayer.eid.immuneToFriendlyFire = true;

            // The HP activation fires at 15 HP on the Mindflayer and holds no doors.
            ActivateNextWaveHP mindflaterHPAssault = WaveFuncs.AddActivationHP(wave1, 15f, mindflayer, new Door[0]);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Filth"], new Vector3(100.5f, -10.4f, 352.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Filth"], new Vector3(100.5f, -10.4f, 347.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, new ActivateArena[1] { arena1 });

            // If Mindflayer gets to 15HP or dies, spawn 2 more Filths for annoyance
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Filth"], new Vector3(100.5f, -10.4f, 352.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, null, new ActivateNextWaveHP[1] { mindflaterHPAssault });
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Filth"], new Vector3(100.5f, -10.4f, 347.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave1_End }, null, new ActivateNextWaveHP[1] { mindflaterHPAssault });
        }

        /// <summary>
        /// Builds on the secret fight's own arena and counter. It adds an Idol and a Virtue feeding
        /// wave1_PostBurst, lifts the idol when the room's own counter fires, and raises a torch
        /// altar when wave1_PostBurst fires.
        /// </summary>
        public static void AgonyTundraRoom()
        {
            Transform transform = GeneralFuncs.FindInactive("S - Secret Fight/S Stuff/Enemies");

            // Shorthand: Idol can be xolo from afar and Virtue can be xolo and slam out
            Transform enemies = transform;
            ActivateArena arenaActivator = ArenaFuncs.GetArena(enemies, "Trigger");
            // The room's own counter on the Enemies object. The idol mover below is appended to
            // it.
            ActivateNextWave wave1_End = enemies.GetComponent<ActivateNextWave>();
            // A new counter with an integer of 2 and no activation delay. Only the Idol and the
            // Virtue below count toward it.
            ActivateNextWave wave1_PostBurst = WaveFuncs.AddActivation(enemies, new Door[0], null, lastWave: false, 2, null, noActivationDelay: true);

            NemesisEnemy orangeIdol = EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Idol"], new Vector3(-61f, -7f, 245f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_PostBurst }, new ActivateArena[1] { arenaActivator });
            NemesisEnemy virtue = EnemyFuncs.AddEnemy(enemies, LevelAssets.Enemies["Virtue"], new Vector3(-61f, 9f, 241.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave1_PostBurst }, new ActivateArena[1] { arenaActivator });

            EnemyFuncs.SetIdolTarget(virtue, orangeIdol);

            GameObject orangeIdolMover = GeneralFuncs.MakeEmpty(enemies, "IdolMover");
            orangeIdolMover.SetActive(value: false);
            // The idol spawns at y -7, and the mover lifts it 10 units to y 3 at speed 20.
            EnemyFuncs.AddMover(orangeIdolMover, orangeIdol.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, 3f, 0f);
            Util.ArrayAdd(ref wave1_End.toActivate, orangeIdolMover);

            // Altar Reveal
            Transform altar = ObjectFuncs.PlaceAltar(ItemType.Torch, transform.root.Find("S Nonstuff"), hasItem: true, new Vector3(-61f, -8.5f, 274f), GeneralFuncs.Quat_180);

            GameObject altarMover = GeneralFuncs.MakeEmpty(transform.root.Find("S Nonstuff"), "AltarMover");
            altarMover.SetActive(value: false);
            EnemyFuncs.AddMover(altarMover, altar, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, 2.5f, 0f);
            Util.ArrayAdd(ref wave1_PostBurst.toActivate, altarMover);
        }

        /// <summary>
        /// Adds two idol pairs to the boss arena's own enemy group, each linked to a Ferryman or a
        /// Watchtower, and spawns them 4.5 seconds after the arena activates. It removes the Mass
        /// object's destroy event and routes the boss spawn through a "Boss" variable delay.
        /// </summary>
        public static void BossRoom()
        {
            Transform transform = GeneralFuncs.FindInactive("Boss Arena/BA Stuff/Enemy");
            Transform wave1 = transform;
            ActivateArena arena = ArenaFuncs.GetArena(wave1, "Trigger");
            // The arena's own counter. All four added enemies count toward it.
            ActivateNextWave arena_End = wave1.GetComponent<ActivateNextWave>();
            // Tier 1 counter with no activation delay; when it fires both idols drop to y -11.
            ActivateNextWave arena_Door = WaveFuncs.AddActivation(wave1, new Door[0], null, lastWave: false, 1, null, noActivationDelay: true);

            // The empty arena arrays keep these four off the arena trigger. They are turned on by
            // the activator on the arena object below.
            NemesisEnemy orangeIdol1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(-16f, -21f, 431.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { arena_End }, Array.Empty<ActivateArena>());
            NemesisEnemy ferrymen = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Ferryman"], new Vector3(-20f, -10.5f, 431.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { arena_End }, Array.Empty<ActivateArena>());
            NemesisEnemy orangeIdol2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Idol"], new Vector3(16f, -21f, 431.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { arena_End }, Array.Empty<ActivateArena>());
            NemesisEnemy watchtower = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Watchtower"], new Vector3(23.5f, -10.5f, 431.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { arena_End }, Array.Empty<ActivateArena>());
            EnemyFuncs.SetIdolTarget(ferrymen, orangeIdol1);
            EnemyFuncs.SetIdolTarget(watchtower, orangeIdol2);

            // The returned activator is kept so the delay changer can be appended to its list and
            // AddVariableDelay can be given it.
            ObjectActivator bossActivator = ObjectActivatorFuncs.AddObjectActivator(arena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[4] { orangeIdol1.gameObject, ferrymen.gameObject, orangeIdol2.gameObject, watchtower.gameObject }), 4.5f, true, false, false, null);

            // Both idols spawn at y -21, and each mover lifts one to y -11, 10 units, at speed 20.
            GameObject orangeIdolMover1 = GeneralFuncs.MakeEmpty(wave1, "IdolMover");
            orangeIdolMover1.SetActive(value: false);
            EnemyFuncs.AddMover(orangeIdolMover1, orangeIdol1.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -11f, 0f);
            GameObject orangeIdolMover2 = GeneralFuncs.MakeEmpty(wave1, "IdolMover");
            orangeIdolMover2.SetActive(value: false);
            EnemyFuncs.AddMover(orangeIdolMover2, orangeIdol2.transform, 20f).MoveXYZ(moveX: false, moveY: true, moveZ: false).TargetXYZ(0f, -11f, 0f);
            Util.ArrayAdd(ref arena_Door.toActivate, new GameObject[2] { orangeIdolMover1, orangeIdolMover2 });

            // Remove self destruct
            EventOnDestroy eventsDestroy = transform.Find("Mass").GetComponent<EventOnDestroy>();
            // The field is cleared before the component is destroyed. Destroy takes effect at the
            // end of the frame, so nulling it first leaves the component nothing to fire in the
            // meantime.
            eventsDestroy.stuff = null;
            Object.Destroy(eventsDestroy);

            // The bosses can go very hard when maxed out and surprise crashes the game sometimes :sob:
            GameObject delayChanger = GeneralFuncs.MakeEmpty(transform.root, "DelayChanger");
            delayChanger.SetActive(false);
            ActionOnEnable actionOnEnable = delayChanger.AddComponent<ActionOnEnable>();
            actionOnEnable.enableEvent.AddListener(() => VariableDelay.ActivateAll("Boss"));
            Util.ArrayAdd(ref bossActivator.events.toActivateObjects, delayChanger);

            // Uses the same "Boss" key as the ActivateAll call above, with 2 as its value.
            GeneralFuncs.AddVariableDelay(bossActivator, "Boss", 2f);
        }
    }
}
