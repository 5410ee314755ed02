/*
 * Rebuilds one level's encounters and routing when called once. Patch runs a fixed sequence of
 * static steps that look up scene objects by hierarchy path and then disable, break or re-parent
 * them. Each step then adds new arenas, waves, enemies, portals, gravity switchers, checkpoints
 * and terminals through the mod's helper classes. Later steps refer by name to objects made
 * earlier: RodentRoom and FinalRoom block the "ToRodent" and "RodentLoop" portals built in
 * ChangePath, and SkullRoom blocks the portals built in WeirdRoom. Checkpoint room lists are
 * edited by several steps and refreshed together at the very end.
 */
using System.Linq;
using BillionNemesis.Func;
using ULTRAKILL.Portal;
using UnityEngine;

namespace BillionNemesis.LevelPatches
{
    /// <summary>
    /// Has only static members and keeps no record of having run. Calling Patch a second time would
    /// instantiate a second pair of plank blockers and add every helper object again.
    /// </summary>
    public static class PatchLevel1_2
    {
        /// <summary>
        /// Each of the three rank arrays holds four thresholds; killRanks and styleRanks rise and
        /// timeRanks falls. Nothing inside this class reads them.
        /// </summary>
        public static int[] killRanks = new int[] {14, 20, 31, 42};
        public static int[] styleRanks = new int[] {15000, 18500, 21000, 22500};
        public static int[] timeRanks = new int[] {450, 380, 320, 270};
    
        /// <summary>
        /// The order matters. ChangePath must come first because it creates the portals that
        /// RodentRoom and FinalRoom later find by name. It also disables the CV11 activators before
        /// RodentRoom adds its own under the same parent. WeirdRoom must precede SkullRoom, whose
        /// blocker targets the WeirdRoom portals by path.
        /// </summary>
        public static void Patch()
        {
            // Besides rerouting, this also edits several rooms, so it is more than a path change.
            ChangePath();

            FirstRoom();
            WeirdRoom();
            SkullRoom();
            RodentRoom();
            DoorTerminal();
            BloodOrbCerberus();
            FinalRoom();
            FlippedTerminal();

            // Runs last so it sees every room added to or removed from checkpoints by the steps
            // above, including the new SkullRoom checkpoint.
            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }

        public static void ChangePath()
        {
            // Both altars are hidden, the one in the Double Hallway and the red one in the first
            // room.
            var og_altar = GeneralFuncs.FindInactive("5 - Double Hallway/5 Nonstuff/Altar");
            og_altar.gameObject.SetActive(false);
            var first_altar = GeneralFuncs.FindInactive("1 - First Room/1 Nonstuff/Altar (Red)");
            first_altar.gameObject.SetActive(false);

            // Unlock first door
            var first_door = GeneralFuncs.FindDoor("LargeDoor");
            // The door is passed both as the host GameObject and as the door to act on.
            ObjectActivatorFuncs.AddDoorConstantLocker(first_door.gameObject, first_door);

            // This Transform becomes the parent of the plank blockers. Its root is later added to
            // the skull door's activated rooms.
            var first_nonstuff_obj = GeneralFuncs.FindInactive("1 - First Room/1 Nonstuff");

            // The damn thing
            GameObject first_blocker1 = Object.Instantiate(LevelAssets.Objects["PlankBlocker"], new Vector3(0f, -12f, 379.5f), Quaternion.Euler(0f, 0f, 345f));
            GameObject first_blocker2 = Object.Instantiate(LevelAssets.Objects["PlankBlocker"], new Vector3(0f, -7f, 379.5f), Quaternion.Euler(0f, 0f, 15f));

            // Parenting them under the room ties their visibility to that room. Removing Breakable
            // and Flammable leaves them as plain geometry that cannot be broken or burned.
            foreach (var blocker in new[] {first_blocker1, first_blocker2})
            {
                blocker.transform.SetParent(first_nonstuff_obj);
                blocker.layer = LayerMask.NameToLayer("Outdoors");
                
                // Object.Destroy removes a component at the end of the current frame, not
                // immediately.
                Object.Destroy(blocker.GetComponent<Breakable>());
                Object.Destroy(blocker.GetComponent<Flammable>());
            }

            // Enemies

            // Making the challenge easier
            var hallway_stuff = GeneralFuncs.FindInactive("5 - Double Hallway/5 Stuff/Enemies");
            // Trigger 2 is switched on here, and its ObjectActivators are edited below.
            var hallway_trigger = hallway_stuff.Find("Trigger 2");
            hallway_trigger.gameObject.SetActive(true);

            var hallway_wave = hallway_stuff.Find("Wave 2");
            // Wave 2's own contents are cleared here; Trigger 2 stays active.
            WaveFuncs.ClearWave(hallway_wave);

            // Remove the stupid streetcleaner spawning
            foreach (var objact in hallway_trigger.GetComponents<ObjectActivator>())
            {
                var list = objact.events.toActivateObjects.ToList();
                
                // Only the first entry whose name contains "Streetcleaner" is removed from each
                // activator. Breaking right after RemoveAt also stops the loop before the shifted
                // index would skip the next element.
                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].name.Contains("Streetcleaner")) continue;
                    
                    list.RemoveAt(i);
                    objact.events.toActivateObjects = list.ToArray();
                    break;
                }
            }

            // Portal to rodent
            var toRodentPortal = PortalFuncs.MakePortal(
                "ToRodent",
                PortalFuncs.MakePortalSide(null, new Vector3(-102f, -5.5f, 310f), GeneralFuncs.Quat_270),
                PortalFuncs.MakePortalSide(null, new Vector3(-61f, -16.5f, 383.5f), GeneralFuncs.Quat_180),
                new Vector2(10f, 10f)
            );
            // All boolean options are false and the numeric option is 0, the same settings used
            // for RodentLoop.
            PortalFuncs.SetPortalVisibility(toRodentPortal, false, false, false, 0, false, false);

            // Portal to rodent loop
            var rodentLoopPortal = PortalFuncs.MakePortal(
                "RodentLoop", 
                PortalFuncs.MakePortalSide(null, new Vector3(-26f, -16.5f, 431.5f), GeneralFuncs.Quat_0),
                PortalFuncs.MakePortalSide(null, new Vector3(-61f, -16.5f, 385.5f), GeneralFuncs.Quat_180),
                new Vector2(10f, 10f)
                );
            PortalFuncs.SetPortalVisibility(rodentLoopPortal, false, false, false, 0, false, false);
            
            // Rodent is replaced by Nemesis in RodentRoom()
            var cv11_breakable = GeneralFuncs.FindInactive("CV11 - Hallway/CV11 Stuff/Breakable Wall").GetComponent<Breakable>();
            cv11_breakable.Break();
            
            var cv11_rodent = GeneralFuncs.FindInactive("CV11 - Hallway/CV11 Stuff/Cancerous Rodent");
            cv11_rodent.gameObject.SetActive(false);
            // GetComponentsInChildren without includeInactive skips components on inactive
            // objects. Only activators and music changers under currently active children of CV11
            // Stuff are switched off. Objects RodentRoom adds later are not affected, because it
            // runs after this.
            foreach (var activator in cv11_rodent.transform.parent.GetComponentsInChildren<ObjectActivator>())
                activator.gameObject.SetActive(false);
            foreach (var changer in cv11_rodent.transform.parent.GetComponentsInChildren<MusicChanger>())
                changer.gameObject.SetActive(false);


            // Remove castle entrance boma that gets in the way
            var castle_breakable = GeneralFuncs.FindInactive("7 - Castle Entrance/7 Stuff/Breakable").GetComponent<Breakable>();
            castle_breakable.Break();
            
            var castle_boma = GeneralFuncs.FindInactive("7 - Castle Entrance/7 Stuff/Cube-clone");
            castle_boma.gameObject.SetActive(false);
            

            // Better display order to show the hallway early if we've just entered the secret room through the skull
            var cv11_hallway = GeneralFuncs.FindInactive("CV11 - Hallway").gameObject;
            var castle_entrance = GeneralFuncs.FindInactive("7 - Castle Entrance").gameObject;
            var lava_room = GeneralFuncs.FindInactive("7B - Lava Room").gameObject;

            var cv11_door = GeneralFuncs.FindDoor("LargeDoor (6)");
            Util.ArrayAdd(ref cv11_door.activatedRooms, new[] {cv11_hallway, castle_entrance, lava_room});

            var skull_door = GeneralFuncs.FindDoor("LargeDoor (10)");
            // Transform.root climbs to the top of the hierarchy. This passes the topmost objects
            // above the Double Hallway enemies and the first room's Nonstuff, together with the
            // Stairs Room.
            Util.ArrayAdd(ref skull_door.activatedRooms, new[]
            {
                hallway_stuff.root.gameObject, first_nonstuff_obj.root.gameObject, GeneralFuncs.FindInactive("3 - Stairs Room").gameObject
            });

            var base_checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
            // The room is looked up again on every restart, so the lambda holds no stale
            // reference.
            base_checkpoint.onRestart.AddListener(() => GeneralFuncs.FindInactive("4 - Fire Hallway").gameObject.SetActive(true));
            
            // Remove the old enemies
            var old4 = GeneralFuncs.FindInactive("4 - Fire Hallway/4 Nonstuff/Enemies (1)");
            old4.gameObject.SetActive(false);
            var old1 = GeneralFuncs.FindInactive("1 - First Room/1 Stuff/Burning Version/New Enemies");
            old1.gameObject.SetActive(false);

            // Make 7B a bit less unfair
            var lava = GeneralFuncs.FindInactive("7B - Lava Room/Floor/Lava").GetComponent<HurtZone>();
            // Sets the lava HurtZone's damage to 10.
            lava.setDamage = 10;

            // BONUS: Gravity resetter
            var arrow_room = GeneralFuncs.FindInactive("4-2 Connector/2 Activator").transform;
            var bonus_resetter = GeneralFuncs.MakeEmpty(arrow_room, "GravityResetter");
            ObjectActivatorFuncs.AddGravitySwitcher(bonus_resetter, new Vector3(0f, -40f, 0f), false, true, false);
            // It starts inactive and is switched on only through the arrow room's ObjectActivator,
            // which gets it added to toActivateObjects below.
            bonus_resetter.SetActive(false);

            var arrow_activator = arrow_room.GetComponent<ObjectActivator>();
            Util.ArrayAdd(ref arrow_activator.events.toActivateObjects, bonus_resetter);
        }

        /// <summary>
        /// Hides the room's original Enemies and builds a two-activator encounter under a new
        /// "Nemesis Wave 1" object.
        /// </summary>
        public static void FirstRoom()
        {
            var og = GeneralFuncs.FindInactive("1 - First Room/1 Stuff");
            
            og.Find("Enemies").gameObject.SetActive(false);

            var trigger = ArenaFuncs.MakeTrigger(og, "Wave 1", new Vector3(40f, -14f, 320f), new Vector3(-40f, 35f, 330f));

            // "LargeDoor (1)" is also unlocked by WeirdRoom's checkpoint, so the same door belongs
            // to both rooms.
            var door = GeneralFuncs.FindDoor("LargeDoor (1)");

            var nwave = GeneralFuncs.MakeEmpty(og, "Nemesis Wave 1").transform;
            
            // The arena and wave1 both receive this door. wave2 gets no doors, and only its last
            // flag is true.
            var arena = ArenaFuncs.AddArena(trigger, new[] {door});
            var wave1 = WaveFuncs.AddActivation(nwave, new[] {door}, null, true, 0, null, false, false);
            var wave2 = WaveFuncs.AddActivation(nwave, new Door[] {}, null, false, 0, null, false, true);

            // Enemies
            var idol = EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Idol"], new Vector3(0f, -24f, 339.5f), GeneralFuncs.Quat_180, new[] {wave1}, new[] {arena},
                spawnEffect: true
            );
            var blackHoleLauncher = EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(0f, 21f, 340f), GeneralFuncs.Quat_90, new[] {wave1}, new[] {arena},
                spawnEffect: true, bossBar: true
            );

            // AddStopper wraps the Guttertank here, the only enemy in this room that gets one.
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Guttertank"], new Vector3(-26f, 15f, 352.25f), GeneralFuncs.Quat_90, new[] {wave1, wave2}, new[] {arena},
                    spawnEffect: true
                )
            );
            EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Mindflayer"], new Vector3(30.5f, 8.5f, 342.5f), GeneralFuncs.Quat_270, new[] {wave1, wave2}, new[] {arena},
                spawnEffect: true
            );
            // The four Soldiers stand in a row at y -15 and z 371.5, spaced 20 units apart from x
            // 30 down to x -30.
            EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Soldier"], new Vector3(30f, -15f, 371.5f), GeneralFuncs.Quat_180, new[] {wave1, wave2}, new[] {arena}, spawnEffect: true);
            EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Soldier"], new Vector3(10f, -15f, 371.5f), GeneralFuncs.Quat_180, new[] {wave1, wave2}, new[] {arena}, spawnEffect: true);
            EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Soldier"], new Vector3(-10f, -15f, 371.5f), GeneralFuncs.Quat_180, new[] {wave1, wave2}, new[] {arena}, spawnEffect: true);
            EnemyFuncs.AddEnemy(nwave, LevelAssets.Enemies["Soldier"], new Vector3(-30f, -15f, 371.5f), GeneralFuncs.Quat_180, new[] {wave1, wave2}, new[] {arena}, spawnEffect: true);
            
            // Give BHL a target
            EnemyFuncs.SetIdolTarget(blackHoleLauncher, idol);
            
            // Make idol lead away from the BHL and after it dies
            var mover = GeneralFuncs.MakeEmpty(nwave, "IdolMover");
            mover.SetActive(false);
            // Only the Y flag is set in MoveXYZ, so of the target only -14 is meant to matter.
            // From the Idol's spawn height of -24 that is a rise of 10 units at speed 20.
            EnemyFuncs.AddMover(mover, idol.transform, 20f)
                .MoveXYZ(false, true, false)
                .TargetXYZ(0f, -14f, 0f);
            Util.ArrayAdd(ref wave2.toActivate, mover);

            // Comments
            var comment =
                "<color=#c600ec>BLACK HOLE LAUNCHER</color>: fires a black hole, has 27 health. Move!";
            // The message is attached to the arena trigger, with true and 5.0 as its last two
            // arguments.
            ObjectActivatorFuncs.AddHudMessage(trigger, comment, true, 5.0f);
        }

        /// <summary>
        /// Reuses the room's existing Wave 1 and Wave 2 objects and their ActivateNextWave
        /// components instead of making new ones.
        /// </summary>
        public static void WeirdRoom()
        {
            var enemies = GeneralFuncs.FindInactive("2 - Upper Way/2 Stuff/Enemies");
            var nonstuff = GeneralFuncs.FindInactive("2 - Upper Way/2 Nonstuff");
            var wave1 = enemies.Find("Wave 1");
            var arena = ArenaFuncs.GetArena(enemies, "Trigger");
            var wave1_activator = wave1.GetComponent<ActivateNextWave>();
            var wave2 = enemies.Find("Wave 2");
            var wave2_activator = wave2.GetComponent<ActivateNextWave>();

            var door1 = GeneralFuncs.FindDoor("LargeDoor (1)");
            var door2 = GeneralFuncs.FindDoor("LargeDoor (3)");
            var door3 = GeneralFuncs.FindDoor("LargeDoor (4)");

            // The checkpoint is chosen by name together with the room's root, since more than one
            // object in the level is called "Checkpoint (1)".
            var checkpoint = CheckpointFuncs.FindCheckpointByRoom("Checkpoint (1)", enemies.root);
            // It unlocks the three doors around this room and the Stairs Room.
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, new[] {door1, door2, door3});
            // "3 Stuff" is taken off this checkpoint; SkullRoom later builds its own checkpoint
            // that lists 3 Stuff.
            CheckpointFuncs.RemoveRoomFromCheckpoint("3 Stuff", checkpoint);

            // This switcher applies +40 on y. It stays inactive until the room's arena
            // ObjectActivator switches it on.
            var up_switcher = GeneralFuncs.MakeEmpty(enemies, "GravitySwitcher Up");
            up_switcher.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(up_switcher, new Vector3(0f, 40f, 0f), false, true, true);
            var trigger_activator = arena.GetComponent<ObjectActivator>();
            Util.ArrayAdd(ref trigger_activator.events.toActivateObjects, up_switcher);

            // The two portal pairs mirror each other across x 0, at x ±18.5 and z 401, with sides
            // facing 90 and 270 degrees. Main is 20 by 13 at y 26; Extra is 10 by 18 at y 41.
            var main = PortalFuncs.MakePortal("WeirdRoom Main", 
                PortalFuncs.MakePortalSide(nonstuff, new Vector3(18.5f, 26f, 401f), GeneralFuncs.Quat_90),
                PortalFuncs.MakePortalSide(nonstuff, new Vector3(-18.5f, 26f, 401f), GeneralFuncs.Quat_270), 
                new Vector2(20f, 13f)
                );
            var extra = PortalFuncs.MakePortal("WeirdRoom Extra",
                PortalFuncs.MakePortalSide(nonstuff, new Vector3(18.5f, 41f, 401f), GeneralFuncs.Quat_90),
                PortalFuncs.MakePortalSide(nonstuff, new Vector3(-18.5f, 41f, 401f), GeneralFuncs.Quat_270),
                new Vector2(10f, 18f)
            );
            PortalFuncs.SetPortalVisibility(main, true, true, true, 2, false, false);
            PortalFuncs.SetPortalVisibility(extra, true, true, true, 2, false, false);

            // Wave 1: Gutterman + Virtue
            WaveFuncs.ClearWave(wave1, new[] {wave1_activator}, new [] {arena});
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(0f, 20f, 401f), GeneralFuncs.Quat_180, new[] {wave1_activator}, new [] {arena}, spawnEffect: true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(0f, 40f, 401f), GeneralFuncs.Quat_180, new[] {wave1_activator}, new [] {arena}, spawnEffect: true);

            // A second activator on the Wave 1 object, with 1 as its numeric argument and its last
            // flag true. The Power Effect in Wave 2 is tied to it.
            var wave1_wave1_activator = WaveFuncs.AddActivation(wave1, new Door[] {}, null, false, 1, null, false, true);
            
            // Wave 2: PE
            WaveFuncs.ClearWaveNoTrigger(wave2, new[] {wave2_activator}, new[] {wave1_activator});
            WaveFuncs.AddDeathMarker(wave2, wave1_activator, new[] {wave2_activator}); // Waits for each PE before going through
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["PowerEffect"], new Vector3(10f, 40f, 401f), GeneralFuncs.Quat_180, new[] {wave2_activator}, new[] {wave1_wave1_activator});
            
            // "Nothing" instad of secret
            var board_parent = GeneralFuncs.FindInactive("2 - Upper Way/2 Nonstuff/Secret/Boards").transform;
            var floor = board_parent.Find("Cube (21)");
            floor.gameObject.SetActive(false);
            // Boards that carry a Breakable keep their colliders; every other collider under
            // Boards is disabled.
            foreach (var col in board_parent.GetComponentsInChildren<Collider>())
            {
                if (col.GetComponent<Breakable>() != null) continue;
                col.enabled = false;
            }
            
            // Don't use any portals until you try to
            checkpoint.onRestart.AddListener(() => PortalFuncs.BlockPortal(main, true, true, true));
            checkpoint.onRestart.AddListener(() => PortalFuncs.BlockPortal(extra, true, true, true));
        }

        /// <summary>
        /// Reuses the Stairs Room's two existing triggers and links them so they behave as one
        /// encounter sharing both doors.
        /// </summary>
        public static void SkullRoom()
        {
            var old_enemies = GeneralFuncs.FindInactive("3 - Stairs Room/3 Stuff/Enemies");
            // stuff and old_enemies are the same Transform under two names.
            var stuff = old_enemies;

            var door1 = GeneralFuncs.FindDoor("LargeDoor (3)");
            var door2 = GeneralFuncs.FindDoor("LargeDoor (4)");
            var doors = new[] {door1, door2};

            var trigger1 = ArenaFuncs.GetArena(old_enemies, "Zombies Trigger");
            var trigger2 = ArenaFuncs.GetArena(old_enemies, "Zombies Trigger (1)");
            ActivateArena[] arenas = {trigger1, trigger2};
            ArenaFuncs.AddArenaLink(old_enemies, arenas);
            // Both triggers get onlyWave false and the same two-door array.
            trigger1.onlyWave = false;
            trigger2.onlyWave = false;
            trigger1.doors = doors;
            trigger2.doors = doors;

            // Unlock secret door
            var wave1 = WaveFuncs.AddActivation(stuff, new[] {door2}, door2, true, 0, null, false, false);

            // The locker is parented to door1, not to stuff. The ClearWave call below therefore
            // runs after it is made without touching it.
            var locker1 = GeneralFuncs.MakeEmpty(door1.transform, "DoorConstantLocker");
            locker1.SetActive(false);
            // The final true asks the locker to re-lock door1, as the trailing comment notes.
            ObjectActivatorFuncs.AddDoorConstantLocker(locker1, door1, true);   // Secret doors is re-locked

            // The locker goes into both arenas' enemies arrays, so whichever trigger fires first
            // handles it along with the enemies.
            Util.ArrayAdd(ref trigger1.enemies, locker1);
            Util.ArrayAdd(ref trigger2.enemies, locker1);
            
            // Runs after the locker and wave1 exist. It passes no ActivateNextWave components and
            // both linked arenas.
            WaveFuncs.ClearWave(stuff, new ActivateNextWave[] {}, arenas);

            // Enemies
            EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Providence"], new Vector3(0f, 30f, 455.5f), GeneralFuncs.Quat_225, new[] {wave1}, arenas, spawnEffect: true);
            EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Providence"], new Vector3(-15f, 34f, 430f), GeneralFuncs.Quat_0, new[] {wave1}, arenas, spawnEffect: true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Sentry"], new Vector3(-7f, 19f, 437f), GeneralFuncs.Quat_0, new[] {wave1}, arenas, spawnEffect: true));
            EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Mannequin"], new Vector3(0f, 20f, 429f), GeneralFuncs.Quat_0, new[] {wave1}, arenas, spawnEffect: true);
            
            EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Mannequin"], new Vector3(-21f, 17.5f, 432f), GeneralFuncs.Quat_90, new[] {wave1}, arenas, spawnEffect: true);
            EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["VeryCancerousRodent"], new Vector3(-18f, 30f, 454.5f), GeneralFuncs.Quat_135, new[] {wave1}, arenas, spawnEffect: true);
            
            // Waves
            var close_doors_object = GeneralFuncs.MakeEmpty(old_enemies, "DoorUnlocker");
            close_doors_object.SetActive(false);
            var close_doors_event = ObjectActivatorFuncs.MakeUltrakillEvent(null, new[] {locker1});
            ObjectActivatorFuncs.AddObjectActivator(close_doors_object, close_doors_event, 0f, true, true, false, null);

            // Applies (0, -40, 0), undoing the +40 flip from WeirdRoom once this wave begins.
            var gravityToggler = GeneralFuncs.MakeEmpty(old_enemies, "GravitySwitcher Down");
            gravityToggler.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(gravityToggler, new Vector3(0f, -40f, 0f), false, true, true);
            
            // The blocker finds the WeirdRoom portals by full hierarchy path. This requires
            // WeirdRoom to have run first.
            var blocker = GeneralFuncs.MakeEmpty(old_enemies, "WeirdRoom Portal Disabler");
            blocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(blocker, "2 - Upper Way/2 Nonstuff/Portal In - WeirdRoom Main", false);
            ObjectActivatorFuncs.AddPortalBlocker(blocker, "2 - Upper Way/2 Nonstuff/Portal In - WeirdRoom Extra", false);
            
            // All three helper objects are switched on together when wave1 activates.
            Util.ArrayAdd(ref wave1.toActivate, new[] {gravityToggler, close_doors_object, blocker});
            
            // Remove what was previously in here
            GeneralFuncs.FindInactive("7 - Castle Entrance/7 Nonstuff/Tesla Coils").gameObject.SetActive(false);
            GeneralFuncs.FindInactive("7 - Castle Entrance/7 Nonstuff/Decorations/Cube").gameObject.SetActive(false);
            
            // Checkpoint
            CheckpointFuncs.MakeCheckpoint("SkullRoom", new Vector3(0f, 26f, 424f), Quaternion.Euler(0f, 0f, 180f), stuff.root.gameObject,
                new Door[] {}, new[] {stuff.parent.gameObject}
            );
        }

        /// <summary>
        /// Builds a three-stage fight in the CV11 hallway where the player arrives through the
        /// ChangePath portals.
        /// </summary>
        public static void RodentRoom()
        {
            var stuff = GeneralFuncs.FindInactive("CV11 - Hallway/CV11 Stuff").transform;

            var nwave1 = GeneralFuncs.MakeEmpty(stuff, "Nemesis Wave 1").transform;
            // Taken as corners, the two points centre the box on x -61 and y -16.5, the same x and
            // y as both portal landing spots. It spans z 389 to 393, just past their z of 383.5
            // and 385.5, so arriving players walk straight into it.
            var trigger = ArenaFuncs.MakeTrigger(stuff, "Enemies", new Vector3(-56f, -21.5f, 389f), new Vector3(-66f, -11.5f, 393f));
            // An arena with no doors, false, null and 0, followed by a 1 second delay.
            var arena = ArenaFuncs.AddArena(trigger, new Door[] {}, false, null, 0);
            var wave1 = WaveFuncs.AddActivation(nwave1, new Door[] {}, null, false, 0, null, false, false);
            ArenaFuncs.SetArenaDelay(arena, 1f);
            
            // Teleport-closers
            var start_blocker_object = GeneralFuncs.MakeEmpty(stuff, "Arena Starter");
            start_blocker_object.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(start_blocker_object, "Portal In - ToRodent", false, false);
            ObjectActivatorFuncs.AddPortalBlocker(start_blocker_object, "Portal In - RodentLoop");
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new[] {start_blocker_object}), 0f, true, false, false, null);
            
            // Enemies
            EnemyFuncs.SetIdolTarget(
                EnemyFuncs.AddEnemy(nwave1, LevelAssets.Enemies["Virtue"], new Vector3(-26f, -16.5f, 406.5f), GeneralFuncs.Quat_0, new[] {wave1}, new[] {arena}, spawnEffect: true),
                EnemyFuncs.AddEnemy(nwave1, LevelAssets.Enemies["Idol"], new Vector3(-61f, -22f, 429.5f), GeneralFuncs.Quat_180, new[] {wave1}, new[] {arena}, spawnEffect: true)
            );
            
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(nwave1, LevelAssets.Enemies["Sentry"], new Vector3(-61f, -21.5f, 426.5f), GeneralFuncs.Quat_180, new[] {wave1}, new[] {arena}, spawnEffect: true)
            );
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(nwave1, LevelAssets.Enemies["Sentry"], new Vector3(-16.5f, -21.5f, 416.5f), GeneralFuncs.Quat_270, new[] {wave1}, new[] {arena}, spawnEffect: true)
            );
            
            EnemyFuncs.AddEnemy(nwave1, LevelAssets.Enemies["Ferryman"], new Vector3(-43f, -21.5f, 417f), GeneralFuncs.Quat_90, new[] {wave1}, new[] {arena}, spawnEffect: true);
            

            // Wave 2 holds only the Mirror Reaper. It is made radiant with buffed health and tied
            // to wave1 through the NoTrigger call.
            var nwave2 = GeneralFuncs.MakeEmpty(stuff, "Nemesis Wave 2").transform;
            var wave2 = WaveFuncs.AddActivation(nwave2, new Door[] {}, null, false, 0, null, false, false);
            
            var mirror = EnemyFuncs.AddEnemyNoTrigger(nwave2, LevelAssets.Enemies["MirrorReaper"], new Vector3(-70.5f, -21.5f, 396.5f), GeneralFuncs.Quat_90, new[] {wave2}, new[] {wave1});
            EnemyFuncs.ApplyRadiance(mirror, buffHealth: true);
            
            // Close arena quickly
            var gravity_switcher = GeneralFuncs.MakeEmpty(stuff, "GravitySwitcher Sideways");
            gravity_switcher.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(gravity_switcher, new Vector3(40f, 0f, 0f), false, true, true);
            Util.ArrayAdd(ref wave2.toActivate, gravity_switcher);
            
            // Close the remaining road after some time
            var nwave3 = GeneralFuncs.MakeEmpty(stuff, "Nemesis Wave 3").transform;
            var wave3 = WaveFuncs.AddActivation(nwave3, new Door[] {}, null, true, 0, null, false, false);
            // Filth
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Filth"], new Vector3(-16f, -21.5f, 413.5f), GeneralFuncs.Quat_270, new[] {wave3}, new[] {wave2});
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Filth"], new Vector3(-16f, -21.5f, 420f), GeneralFuncs.Quat_270, new[] {wave3}, new[] {wave2});
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Filth"], new Vector3(-26f, -21.5f, 429f), GeneralFuncs.Quat_0, new[] {wave3}, new[] {wave2});
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Filth"], new Vector3(-61f, -21.5f, 406.5f), GeneralFuncs.Quat_180, new[] {wave3}, new[] {wave2});
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Filth"], new Vector3(-51f, -21.5f, 416.5f), GeneralFuncs.Quat_270, new[] {wave3}, new[] {wave2});
            
            // Swordsmachines
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Swordsmachine"], new Vector3(-69.5f, -21.5f, 396.5f), GeneralFuncs.Quat_90, new[] {wave3}, new[] {wave2});
            EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Swordsmachine"], new Vector3(-26f, -21.5f, 406.5f), GeneralFuncs.Quat_0, new[] {wave3}, new[] {wave2});
            
            // Boss duo
            var cerb = EnemyFuncs.AddEnemyNoTrigger(nwave3, LevelAssets.Enemies["Cerberus"], new Vector3(-61f, -21.5f, 426f), GeneralFuncs.Quat_180, new[] {wave3}, new[] {wave2});
            // The Cerberus is scaled to 90 percent of its prefab size.
            cerb.transform.localScale *= 0.9f;

            // This switcher sets (0, -40, 0) when wave3 activates, undoing the sideways gravity
            // from wave 2.
            var gravity_switcher2 = GeneralFuncs.MakeEmpty(stuff, "GravitySwitcher Down");
            gravity_switcher2.SetActive(false);
            ObjectActivatorFuncs.AddGravitySwitcher(gravity_switcher2, new Vector3(0f, -40f, 0f), false, true, true);
            Util.ArrayAdd(ref wave3.toActivate, gravity_switcher2);
            
            // Blockers
            var end_blocker_object = GeneralFuncs.MakeEmpty(stuff, "Arena Ender");
            end_blocker_object.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(end_blocker_object, "Portal In - ToRodent");
            ObjectActivatorFuncs.AddPortalBlocker(end_blocker_object, "Portal In - RodentLoop", false);
            Util.ArrayAdd(ref wave3.toActivate, end_blocker_object);
            
            // Removing the big guys
            var nonstuff = GeneralFuncs.FindInactive("CV11 - Hallway/CV11 Notstuff");
            
            // Colliders of the arches and doors are turned off so they no longer obstruct the
            // arena. Only colliders on active objects are found.
            foreach (var arch in nonstuff.Find("Arches").GetComponentsInChildren<Collider>())
            {
                arch.enabled = false;
            }
            
            foreach (var door in nonstuff.Find("Doors").GetComponentsInChildren<Collider>())
            {
                door.enabled = false;
            }
            
            // The Castle Entrance music activator is hidden and its battle and clean tracks are
            // copied to a new MusicChanger on this arena's trigger.
            var end_activator = GeneralFuncs.FindInactive("7 - Castle Entrance/7 Nonstuff/MusicActivator").GetComponent<MusicChanger>();
            end_activator.gameObject.SetActive(false);
            GeneralFuncs.AddMusicChanger(trigger, end_activator.battle, end_activator.clean);
            
            // CV11 Stuff is added to the base checkpoint, and its GoreZone is pointed at that
            // checkpoint too.
            var checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
            CheckpointFuncs.AddRoomToCheckpoint(stuff, checkpoint);
            stuff.GetComponent<GoreZone>().checkpoint = checkpoint;
            
            // CV11 Stuff is then removed from the castle's "Checkpoint (1)", so only the base
            // checkpoint restores this room. foreach over an array walks the array it read when
            // the loop began.
            var endCheckpoint = CheckpointFuncs.FindCheckpointByRoom("Checkpoint (1)", GeneralFuncs.FindInactive("7 - Castle Entrance").transform);
            foreach (var room in endCheckpoint.rooms)
            {
                if (!room.name.Contains("CV11 Stuff")) continue;
                
                Util.ArrayRemove(ref endCheckpoint.rooms, room);
            }
        }

        /// <summary>
        /// Places one terminal in "6 - Entrance Entrance" at (4.5, -15, 387). The text uses
        /// TextMeshPro rich-text tags and \r\n line breaks.
        /// </summary>
        public static void DoorTerminal() {
            var room = GeneralFuncs.FindInactive("6 - Entrance Entrance");

            var comment = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 7.1:</color>\r\n" +
                "<align=\"justified\">Custom enemies obviously allow for even more possibilities than the base game. My goal is for them to make the overall experience of playing the mod more unique, memorable and difficult\r\n\r\n" +
                "These enemies having relatively simple mechanics means they can have a more clear function, and their usage won't be overly limited by outside factors";
            ObjectFuncs.PlaceTerminalTestament(room, comment, new Vector3(4.5f, -15f, 387f), Quaternion.Euler(0f, 270f, 180f));
        }
        
        /// <summary>
        /// Reuses the castle entrance's own wave and its existing StatueEnemy. It adds Idols and
        /// Virtues around them and a second activator that controls the door back to the skull
        /// room.
        /// </summary>
        public static void BloodOrbCerberus()
        {
            var enemies = GeneralFuncs.FindInactive("7 - Castle Entrance/7 Stuff/Enemies").transform;

            var stuff = enemies; // 7 stuff
            var trigger = ArenaFuncs.GetArena(stuff, "Cube"); // the boma in the centre
            var wave1 = stuff.GetComponent<ActivateNextWave>(); // wave in stuff
            var door = GeneralFuncs.FindDoor("LargeDoor (10)"); // door back to skull room
            
            var prewave = WaveFuncs.AddActivation(stuff, new[] {door}, door, false, 1, null, false, true); // wave which controls doors
            trigger.onlyWave = false;  // Enemy has to come back into trigger

            // The existing StatueEnemy is wrapped in a NemesisEnemy so SetIdolTarget can use it
            // below.
            var blood = new NemesisEnemy(enemies.Find("StatueEnemy"));
            
            // No spawnEffect is passed here, unlike the other rooms. idol1 and idol3 are listed
            // with both wave1 and prewave, while idol2 is listed only with wave1.
            var idol1 = EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Idol"], new Vector3(0f, -15.5f, 405f), GeneralFuncs.Quat_0, new[] {wave1, prewave}, new[] {trigger});
            var idol2 = EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Idol"], new Vector3(30f, -10.5f, 432f), GeneralFuncs.Quat_270, new[] {wave1}, new[] {trigger});
            var idol3 = EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Idol"], new Vector3(16.25f, 10.5f, 417f), Quaternion.Euler(0f, 0f, 180f), new[] {wave1, prewave}, new[] {trigger});

            var virtue1 = EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Virtue"], new Vector3(0f, -18.5f, 415f), GeneralFuncs.Quat_0, new[] {wave1}, new[] {trigger});
            // virtue1 is scaled to 75 percent.
            virtue1.transform.localScale *= 0.75f;
            var virtue2 = EnemyFuncs.AddEnemy(stuff, LevelAssets.Enemies["Virtue"], new Vector3(34f, -5f, 432f), GeneralFuncs.Quat_270, new[] {wave1}, new[] {trigger});
            
            // Stoppers
            EnemyFuncs.AddStopper(virtue1);
            EnemyFuncs.AddStopper(virtue2);

            // Two Idols share one target: idol1 and idol3 both target the statue enemy, and idol2
            // targets virtue1.
            EnemyFuncs.SetIdolTarget(blood, idol1);
            EnemyFuncs.SetIdolTarget(virtue1, idol2);
            EnemyFuncs.SetIdolTarget(blood, idol3);
        }

        /// <summary>
        /// Replaces the final arena's enemies with one trigger and four activators on a single
        /// object. It also turns two decorative windows into portals that stay blocked at their
        /// entry.
        /// </summary>
        public static void FinalRoom()
        {
            var old_enemies = GeneralFuncs.FindInactive("8 - Final Arena/8 Stuff");
            old_enemies.Find("Enemies").gameObject.SetActive(false);

            var parent = GeneralFuncs.MakeEmpty(old_enemies, "Nemesis Enemies").transform;

            var door1 = GeneralFuncs.FindDoor("LargeDoor (11)");   // Centre door
            // "LargeDoor (6)" is the same door ChangePath gave extra activated rooms, and here it
            // also becomes one of the arena doors.
            var door2 = GeneralFuncs.FindDoor("LargeDoor (6)");
            var door3 = GeneralFuncs.FindDoor("LargeDoor (7)");
            var doors = new[] {door1, door2, door3};
            
            // The same "Checkpoint (1)" that RodentRoom edited. Its restart handlers below
            // re-block the windows and ToRodent.
            var endCheckpoint = CheckpointFuncs.FindCheckpointByRoom("Checkpoint (1)", GeneralFuncs.FindInactive("7 - Castle Entrance"));

            // Opening the centre door also activates "1 - First Room".
            Util.ArrayAdd(ref door1.activatedRooms, GeneralFuncs.FindInactive("1 - First Room").gameObject);

            // Windows
            var windowL = PortalFuncs.MakePortal("WindowLeft",
                PortalFuncs.MakePortalSide(null, new Vector3(-17f, 0f, 483f), GeneralFuncs.Quat_270),
                PortalFuncs.MakePortalSide(null, new Vector3(0f, 18.5f, 302.5f), GeneralFuncs.Quat_180),
                new Vector2(9.5f, 25f)
            );
            // Frame pieces on the lower edge are hidden; the right window also loses its upper
            // exit piece.
            var windowLFrame = PortalFuncs.MakePortalFrame(windowL, outsideRed: true, setPointForFog: true);
            windowLFrame.entryDown.SetActive(false);
            windowLFrame.exitDown.SetActive(false);
            
            // Needs to be blocked until final enemies are killed
            PortalFuncs.BlockPortal(windowL, entry: false);
            // Both windows use the same visibility settings, three true flags and 1, with the last
            // two false.
            PortalFuncs.SetPortalVisibility(windowL, true, true, true, 1, false, false);
            
            var windowR = PortalFuncs.MakePortal("WindowRight",
                PortalFuncs.MakePortalSide(null, new Vector3(17f, 0f, 483f), GeneralFuncs.Quat_90),
                PortalFuncs.MakePortalSide(null, new Vector3(0f, -2.5f, 377f), GeneralFuncs.Quat_0),
                new Vector2(9.5f, 25f)
            );
            var windowRFrame = PortalFuncs.MakePortalFrame(windowR, outsideRed: true, setPointForFog: true);
            windowRFrame.entryDown.SetActive(false);
            windowRFrame.exitDown.SetActive(false);
            windowRFrame.exitUp.SetActive(false);

            // Remove the holes in the window
            foreach (var exit in new[] {windowRFrame.exitLeft, windowRFrame.exitRight})
            {
                Object.Destroy(exit.transform.Find("Outdoors").gameObject);
                exit.layer = LayerMask.NameToLayer("Outdoors");
            }
            
            // Needs to be blocked until final enemies are killed
            PortalFuncs.BlockPortal(windowR, entry: false);
            PortalFuncs.SetPortalVisibility(windowR, true, true, true, 1, false, false);
            
            // Re-block portals on restart
            endCheckpoint.onRestart.AddListener(() => PortalFuncs.BlockPortal(windowL, entry: false));
            endCheckpoint.onRestart.AddListener(() => PortalFuncs.BlockPortal(windowR, entry: false));

            
            // Fix random pillar being removed
            var finalRoom = GeneralFuncs.FindInactive("8 - Final Arena/8 Nonstuff/Decorations");
            // Both the original "Cube (70)" and its "(Clone)" copy are hidden.
            finalRoom.Find("Cube (70)").gameObject.SetActive(false);
            finalRoom.Find("Cube (70)(Clone)").gameObject.SetActive(false);

            // Taken as corners, the box spans x -20 to 20 and z 478 to 488. That centres it on z
            // 483 around both windows' first sides at x ±17.
            var trigger = ArenaFuncs.MakeTrigger(parent, "Enemies", new Vector3(20f, -15f, 478f), new Vector3(-20f, 15f, 488f));

            var wave1 = GeneralFuncs.MakeEmpty(parent, "Wave 1").transform;
            
            var arena = ArenaFuncs.AddArena(trigger, doors);

            // The four activators share one object and take the numbers 0 to 3. Only the first
            // holds the doors and has its first flag true; the other three have their last flag
            // true.
            var wave1_activator = WaveFuncs.AddActivation(wave1, doors, null, true, 0, null, false, false);
            var wave2_activator = WaveFuncs.AddActivation(wave1, new Door[] {}, null, false, 1, null, false, true);
            var wave3_activator = WaveFuncs.AddActivation(wave1, new Door[] {}, null, false, 2, null, false, true);
            var wave4_activator = WaveFuncs.AddActivation(wave1, new Door[] {}, null, false, 3, null, false, true);
            
            // Open doors
            var open_doors = GeneralFuncs.FindInactive("8 - Final Arena/8 Stuff/FinalRoom/FinalDoor/FinalDoorOpener");
            // FinalDoorOpener is switched on when wave1 activates.
            Util.ArrayAdd(ref wave1_activator.toActivate, open_doors.gameObject);

            // Block portals used to skip
            var blocker = GeneralFuncs.MakeEmpty(parent, "Portal Blocker");
            blocker.SetActive(false);
            ObjectActivatorFuncs.AddPortalBlocker(blocker, "Portal In - WindowLeft");
            ObjectActivatorFuncs.AddPortalBlocker(blocker, "Portal In - WindowRight");
            ObjectActivatorFuncs.AddPortalBlocker(blocker, "Portal In - ToRodent", false);
            // Entering the arena trigger activates the blocker, which closes both windows and
            // ToRodent.
            ObjectActivatorFuncs.AddObjectActivator(trigger, ObjectActivatorFuncs.MakeUltrakillEvent(new[] {blocker}), 0f, true, false, false, null);
            // The portal is found again by name on each restart rather than captured, and blocked
            // with default arguments.
            endCheckpoint.onRestart.AddListener(() => PortalFuncs.BlockPortal(GeneralFuncs.FindInactive("Portal In - ToRodent").GetComponent<Portal>()));

            // Enemies
            // From base game
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(0f, 8.5f, 333f), GeneralFuncs.Quat_180, new[] {wave1_activator}, new[] {arena})
            );
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Sentry"], new Vector3(0f, -13.5f, 340f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {arena})
            );
            
            // Nemesis
            var idol1 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Idol"], new Vector3(-25.5f, 2.5f, 332f), GeneralFuncs.Quat_90, new[] {wave1_activator}, new[] {wave2_activator});
            // The Hideous Mass is shrunk to 80 percent, and four Idols spread across the room all
            // target it.
            var hideousMass = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["HideousMass"], new Vector3(0f, -14.2f, 359f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {wave2_activator});
            hideousMass.transform.localScale *= 0.8f;
            var idol3 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Idol"], new Vector3(0f, -10.5f, 310f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {wave2_activator});
            var idol4 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Idol"], new Vector3(-17.5f, 4.5f, 470.5f), GeneralFuncs.Quat_90, new[] {wave1_activator}, new[] {wave2_activator});
            var idol5 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Idol"], new Vector3(17.5f, 4.5f, 495.5f), GeneralFuncs.Quat_270, new[] {wave1_activator}, new[] {wave2_activator});
            EnemyFuncs.SetIdolTarget(hideousMass, new[] {idol1, idol3, idol4, idol5});

            // The Black Hole Launcher is tied to wave3_activator. The Providence, Gutterman and
            // Mindflayer all go to wave4_activator, and only the Gutterman gets a stopper.
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(0f, -14.5f, 326f), GeneralFuncs.Quat_90, new[] {wave1_activator}, new[] {wave3_activator});
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Providence"], new Vector3(7.5f, 6f, 482f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {wave4_activator});
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(0f, -15f, 482f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {wave4_activator})
            );
            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(-7.5f, 2f, 482f), GeneralFuncs.Quat_0, new[] {wave1_activator}, new[] {wave4_activator});
        }

        /// <summary>
        /// Places a terminal with no room parent at (0, 117.2, 248.5). The call ends with false and
        /// a 0.3 argument, which the door terminal does not pass.
        /// </summary>
        public static void FlippedTerminal()
        {
            var comment = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 7.2:</color>\r\n" +
                          "<align=\"justified\">Hello";
            
            ObjectFuncs.PlaceTerminalTestament(null, comment, new Vector3(0f, 117.2f, 248.5f), GeneralFuncs.Quat_0, false, 0.3f);
        }
    }
}
