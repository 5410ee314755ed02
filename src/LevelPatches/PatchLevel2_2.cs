/*
 * Reshapes a level by rewiring objects already in its scene. Existing triggers and waves are found
 * by hierarchy path, their stock enemies are cleared or their objects are disabled, and new
 * enemies are spawned under them and tied to ActivateNextWave trackers and ActivateArena triggers.
 * Patch runs the room methods in a fixed order, because the door-cloning methods create "DoorLust
 * (N1)", "(N2)" and "(N3)", which later methods look up by name. Both districts build idol-case
 * encounters whose two trackers split case enemies from the rest, then add a "Wave Finish" tracker
 * that activates the collected case openers and a "Total" tracker that shows a clear message.
 * Apart from the three public rank arrays, the class keeps no state between calls, and all wiring
 * passes through scene objects.
 */
using System;
using System.Collections.Generic;
using BepInEx;
using Configgy;
using BillionNemesis.Func;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel2_2
    {
        /// <summary>
        /// Four kill thresholds in rising order, from 19 to 58; none of this class's methods read
        /// them.
        /// </summary>
        public static int[] killRanks = new int[] {19, 29, 36, 58};

        /// <summary>
        /// Four style thresholds rising from 12500 to 27500 in shrinking steps of 7500, 5000 and
        /// 2500.
        /// </summary>
        public static int[] styleRanks = new int[] {12500, 20000, 25000, 27500};
        
        /// <summary>
        /// Four time values that fall instead of rise, from 590 down to 380, so a lower value sits
        /// later in the array; the array has the same length as the kill and style arrays.
        /// </summary>
        public static int[] timeRanks = new int[] {590, 510, 440, 380};
        
        /// <summary>
        /// The call order matters: RoundStaircaseAddDoor must run before RoundStaircase, and
        /// WalkwayAddDoors before Walkway, since the later methods look up the cloned doors by the
        /// names the earlier ones give them.
        /// </summary>
        public static void Patch()
        {
            Town();
            RoundStaircaseAddDoor();
            RoundStaircase();
            WalkwayAddDoors();
            Walkway();
            WalkwayTerminal();
            SecondTown();

            // Runs last so that the checkpoint Walkway creates with MakeCheckpoint, and the
            // doorsToUnlock lists changed on existing checkpoints, are already in place when the
            // rooms in checkpoints are updated.
            BillionNemesis.Func.CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }

        /// <summary>
        /// Rebuilds the first district. Wave 1 becomes two Enrager/Gutterman pairs behind three
        /// linked triggers. The three electricity boxes (Wave 3, Wave 2, Wave 4) each get idol
        /// cases and extra enemies. In each box the first tracker is listed on every enemy, while
        /// the second is listed only on the non-case enemies and reactivates the reusable
        /// checkpoint.
        /// </summary>
        public static void Town()
        {
            // Every later lookup in Town goes through op, so this path has to resolve;
            // op.Find("Wave 1") is then read straight into GetComponent with no null check.
            var op = GeneralFuncs.FindInactive("1 - First District/1 Stuff");
            
            // Add the next wave section/wave to it
            var nextWave = op.Find("Wave 1");
            // The stock Wave 1 tracker is kept and reused. It is passed to ClearWave, listed on
            // the four new enemies and watched later by the Total tracker.
            var nextWaveActivate = nextWave.GetComponent<ActivateNextWave>();
            // Add arenas to it
            var arenaActivate = ArenaFuncs.GetArena(op, "Trigger 1");
            var arenaActivate2 = ArenaFuncs.GetArena(op, "Trigger 1 (1)");
            var arenaActivate3 = ArenaFuncs.GetArena(op, "Trigger 1 (2)");

            // The three triggers are gathered once, because the same array is linked, given a
            // delay and an event, and used as arenaSources for every Wave 1 enemy.
            ActivateArena[] arenas = new ActivateArena[] {arenaActivate, arenaActivate2, arenaActivate3};
            ArenaFuncs.AddArenaLink(op, arenas);

            // Created inactive. The UltrakillEvent added to each trigger in the loop below is what
            // activates it, so the HUD text stays hidden until then.
            var enragerMessage = GeneralFuncs.MakeEmpty(op, "Enrager Message");
            enragerMessage.SetActive(false);
            ObjectActivatorFuncs.AddHudMessage(enragerMessage,
                "<color=#ff5900>ENRAGER</color>: like an Idol that enrages the target");
            
            foreach (var arena in arenas)
            {
                // Each trigger gets a 1.5 second delay, the same value RoundStaircase and Walkway
                // use for their triggers.
                ArenaFuncs.SetArenaDelay(arena, 1.5f);
                ObjectActivatorFuncs.AddObjectActivator(arena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(
                    new []{enragerMessage}));
            }
            
            // The reactivator's parent must carry a CheckPoint, or the GetComponent-by-Type result
            // is null and the field assignment throws. The reactivator object itself is later put
            // into each box's second tracker.
            var reactivatorPoint = GeneralFuncs.FindInactive("CheckpointReusable/Reactivator").gameObject;
            ((CheckPoint) reactivatorPoint.transform.parent.GetComponent(typeof(CheckPoint)))
                .disableDuringCombat = false;

            // ClearWave gets the same tracker and triggers that the AddEnemy calls below use, and
            // it runs before them.
            WaveFuncs.ClearWave(nextWave, new ActivateNextWave[] {nextWaveActivate}, arenas);

            // Each pair is an Enrager plus a Gutterman. SetIdolTarget then makes the Gutterman the
            // Enrager's target, which matches the HUD text about enraging the target. Four enemies
            // in total are listed on nextWaveActivate.
            var enemyGut1 = EnemyFuncs.AddEnemy(nextWave, LevelAssets.Enemies["Enrager"],
                new Vector3(0, -10.5f, 338), GeneralFuncs.Quat_180,
                new ActivateNextWave[] {nextWaveActivate}, arenas);
            var enemyGut2 = EnemyFuncs.AddEnemy(nextWave, LevelAssets.Enemies["Gutterman"],
                new Vector3(20, -7.5f, 352.5f), GeneralFuncs.Quat_180,
                new ActivateNextWave[] {nextWaveActivate}, arenas);
            EnemyFuncs.SetIdolTarget(enemyGut2, enemyGut1);
            
            // The second pair repeats the first at negative x and faces Quat_90 instead of
            // Quat_180.
            var enemyMann1 = EnemyFuncs.AddEnemy(nextWave, LevelAssets.Enemies["Enrager"],
                new Vector3(-41, 0.5f, 345), GeneralFuncs.Quat_90,
                new ActivateNextWave[] {nextWaveActivate}, arenas);
            var enemyMann2 = EnemyFuncs.AddEnemy(nextWave, LevelAssets.Enemies["Gutterman"],
                new Vector3(-57, -12.5f, 355), GeneralFuncs.Quat_90,
                new ActivateNextWave[] {nextWaveActivate}, arenas);
            EnemyFuncs.SetIdolTarget(enemyMann2, enemyMann1);

            // Collects the case opener of every idol case in the three boxes. After Town it holds
            // four entries (one from Wave 3, two from Wave 2, one from Wave 4) and becomes
            // hsNextWave's toActivate.
            var hsEnemies = new List<GameObject>();
            var hideoussTrackers = op.Find("Wave 3");
            // The first box is driven by the Door Opener cube of "ElectricityBox", and its enemies
            // sit under Wave 3.
            var hideoussActivator = GeneralFuncs.FindInactive("1 - First District/1 Stuff/ElectricityBox/Door Opener/Cube (1)")
                .GetComponent<ActivateArena>();
            var hideoussNextWave = hideoussTrackers.GetComponent<ActivateNextWave>();
            // A second tracker with forEnemies true. It is listed only on the non-case enemies,
            // and its toActivate receives reactivatorPoint.
            var hideoussNextWave2 = WaveFuncs.AddActivation(hideoussTrackers, lastWave: false, forEnemies: true);
            // allHideouss lists both trackers and is passed for the enemies that count toward
            // both.
            var allHideouss = new ActivateNextWave[] {hideoussNextWave, hideoussNextWave2};
            Util.ArrayAdd(ref hideoussNextWave2.toActivate, reactivatorPoint);
            // Emptying the stock toActivate clears whatever Wave 3 originally activated, so the
            // reactivator is reached only through hideoussNextWave2.
            hideoussNextWave.toActivate = Array.Empty<GameObject>();
            WaveFuncs.ClearWave(hideoussTrackers, new ActivateNextWave[] {hideoussNextWave}, new ActivateArena[]{hideoussActivator});
            // Set after ClearWave, so the value ClearWave leaves is overwritten. The AddEnemy
            // calls below then list four enemies on this tracker (case, Cerberus, Watchtower,
            // Swordsmachine) and two on hideoussNextWave2.
            hideoussNextWave.enemyCount = 0;
            
            // Every enemy in this box passes spawnEffect false.
            var hideoussCase1 = EnemyFuncs.AddEnemy(hideoussTrackers,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(5, -10, 304.5f), rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWave}, arenaSources: new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            var heidoussHS1 = EnemyFuncs.AddEnemy(hideoussTrackers, LevelAssets.Enemies["Cerberus"],
                new Vector3(30.5f, -7.5f, 315), GeneralFuncs.Quat_270,
                new ActivateNextWave[] {hideoussNextWave}, new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            // The Cerberus is bound to the idol case. The object GetCaseOpener returns is stored
            // for hsNextWave to activate.
            EnemyFuncs.SetIdolTarget(heidoussHS1, hideoussCase1);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(hideoussCase1));
            
            // Listed on both trackers through allHideouss, so it belongs to the non-case group
            // tied to reactivatorPoint.
            EnemyFuncs.AddEnemy(hideoussTrackers,
                enemyObject: LevelAssets.Enemies["Watchtower"],
                position: new Vector3(17.5f, -10, 332),
                rotation: GeneralFuncs.Quat_270,
                anwsToAddEnemyCount: allHideouss, 
                arenaSources: new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            
            EnemyFuncs.AddEnemy(hideoussTrackers, LevelAssets.Enemies["Swordsmachine"], new Vector3(30, -6, 327.5f),
                GeneralFuncs.Quat_90,
                allHideouss, new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            
            // second one lol
            
            var hideoussTrackers2 = op.Find("Wave 2");
            // The second box is driven by "ElectricityBox (1)" and uses Wave 2. It is set up like
            // Wave 3, except that StatueFake is hidden and there are two idol cases instead of
            // one.
            var hideoussActivator2 = GeneralFuncs.FindInactive("1 - First District/1 Stuff/ElectricityBox (1)/Door Opener/Cube")
                .GetComponent<ActivateArena>();
            var hideoussNextWaveb = hideoussTrackers2.GetComponent<ActivateNextWave>();
            var hideoussNextWave2b = WaveFuncs.AddActivation(hideoussTrackers2, lastWave: false, forEnemies: true);
            var allHideouss2 = new ActivateNextWave[] {hideoussNextWaveb, hideoussNextWave2b};
            Util.ArrayAdd(ref hideoussNextWave2b.toActivate, reactivatorPoint);
            // Transform.Find returns null when Wave 2 has no StatueFake child, and reading
            // .gameObject on that result then throws.
            var brokenCrate = hideoussTrackers2.Find("StatueFake").gameObject;
            brokenCrate.SetActive(false);
            hideoussNextWaveb.toActivate = Array.Empty<GameObject>();
            WaveFuncs.ClearWave(hideoussTrackers2, new ActivateNextWave[] {hideoussNextWaveb}, new ActivateArena[]{hideoussActivator2});
            // Worked count: this tracker is listed on eight enemies below (two cases, two
            // Mannequins, Enrager, Hideous Mass, two Stalkers), and hideoussNextWave2b on the last
            // four of them.
            hideoussNextWaveb.enemyCount = 0;
            
            var hideoussCase1b = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(-5, -10, 304.5f), rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWaveb}, arenaSources: new ActivateArena[]{hideoussActivator2}, spawnEffect: false);
            // These two Mannequins leave out spawnEffect, unlike the idol cases, so they take
            // AddEnemy's default for it.
            var normalMann1 = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["Mannequin"],
                position: new Vector3(-15, -10, 325), rotation: GeneralFuncs.Quat_90, anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWaveb}, arenaSources: new ActivateArena[]{hideoussActivator2});
            // Each Mannequin guards its own case. The two cases stand 5 apart in x, at (-5, -10,
            // 304.5) and (0, -10, 304.5).
            EnemyFuncs.SetIdolTarget(normalMann1 ,hideoussCase1b);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(hideoussCase1b));
            
            var hideoussCase2b = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(0, -10, 304.5f), rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWaveb}, arenaSources: new ActivateArena[]{hideoussActivator2}, spawnEffect: false);
            var normalMann2 = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["Mannequin"],
                position: new Vector3(-13, 5, 345), rotation: GeneralFuncs.Quat_90, anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWaveb}, arenaSources: new ActivateArena[]{hideoussActivator2});
            EnemyFuncs.SetIdolTarget(normalMann2 ,hideoussCase2b);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(hideoussCase2b));
            
            // An Enrager targeting a Hideous Mass, the same pairing as in Wave 1. Both enemies are
            // listed on allHideouss2.
            var bigMan = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["Enrager"],
                position: new Vector3(36, 8, 357.5f), rotation: GeneralFuncs.Quat_270, anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{hideoussActivator2});
            var bigMan2 = EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["HideousMass"],
                position: new Vector3(20, -7.5f, 352), rotation: GeneralFuncs.Quat_180, anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{hideoussActivator2});
            EnemyFuncs.SetIdolTarget(bigMan2, bigMan);
            
            // Both Stalkers leave out spawnEffect and are listed on both trackers.
            EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["Stalker"],
                position: new Vector3(0, -15, 355), rotation: GeneralFuncs.Quat_180,
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{hideoussActivator2});
            EnemyFuncs.AddEnemy(hideoussTrackers2,
                enemyObject: LevelAssets.Enemies["Stalker"],
                position: new Vector3(15, -10, 315), rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{hideoussActivator2});

            // Each Mannequin gets a teleport back to (0, -15, 355). The axis limits are y -18, x 4
            // and -61 (the latter with greater), and z 370 and 350 (the latter with greater).
            // None of these limits uses orEqual, so landing exactly on one does not count.
            foreach (var manEnemy in new[] {normalMann1, normalMann2})
            {
                var tele = EnemyFuncs.AddTeleportOnCondition(manEnemy).AddCondition(new Vector3(0, -15, 355), true, true);
                tele.AddAxis(manEnemy.transform, 'y', -18, orEqual: false);
                tele.AddAxis(manEnemy.transform, 'x', 4, orEqual: false);
                tele.AddAxis(manEnemy.transform, 'x', -61, greater: true, orEqual: false);
                tele.AddAxis(manEnemy.transform, 'z', 370, orEqual: false);
                tele.AddAxis(manEnemy.transform, 'z', 350, greater: true, orEqual: false);
            }
            
            // third one Lol
            var hideoussTrackers3 = op.Find("Wave 4");
            // The third box is driven by "ElectricityBox (2)" and uses Wave 4.
            var hideoussActivator3 = GeneralFuncs.FindInactive("1 - First District/1 Stuff/ElectricityBox (2)/Door Opener/Cube (2)")
                .GetComponent<ActivateArena>();
            // Both trackers here are new AddActivation components, so unlike Wave 3 and Wave 2
            // there is no stock toActivate to empty and no enemyCount reset. The first is listed
            // on three enemies (case, FuchsiaUp, Insurrectionist), the second only on the
            // Insurrectionist.
            var hideoussNextWave3 = WaveFuncs.AddActivation(hideoussTrackers3, lastWave: false, forEnemies: true);
            var hideoussNextWave2c = WaveFuncs.AddActivation(hideoussTrackers3, lastWave: false, forEnemies: true);
            var allHideouss3 = new ActivateNextWave[] {hideoussNextWave3, hideoussNextWave2c};
            Util.ArrayAdd(ref hideoussNextWave2c.toActivate, reactivatorPoint);
            WaveFuncs.ClearWave(hideoussTrackers3, new ActivateNextWave[] {hideoussNextWave3}, new ActivateArena[]{hideoussActivator3});
            
            var hideoussCase1c = EnemyFuncs.AddEnemy(hideoussTrackers3,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(-10, -10, 304.5f), rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWave3}, arenaSources: new ActivateArena[]{hideoussActivator3}, spawnEffect: false);

            var fuchsiaMan = EnemyFuncs.AddEnemy(hideoussTrackers3,
                enemyObject: LevelAssets.Enemies["FuchsiaUp"],
                position: new Vector3(-15, 10, 315), rotation: GeneralFuncs.Quat_45, anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWave3}, arenaSources: new ActivateArena[]{hideoussActivator3});
            EnemyFuncs.SetIdolTarget(fuchsiaMan, hideoussCase1c);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(hideoussCase1c));
            
            // The Insurrectionist is the only non-case enemy in this box, so it alone is listed on
            // hideoussNextWave2c.
            var burst = EnemyFuncs.AddEnemy(hideoussTrackers3,
                enemyObject: LevelAssets.Enemies["Insurrectionist"],
                position: new Vector3(0, -9.8f, 320), rotation: GeneralFuncs.Quat_180, anwsToAddEnemyCount: allHideouss3, arenaSources: new ActivateArena[]{hideoussActivator3});

            // Joins the three boxes. hsNextWave takes the four case openers as its toActivate, and
            // each box's second tracker gets a death marker that points at it.
            var hsDeathTracker = GeneralFuncs.MakeEmpty(op, "Wave Finish");
            // The positional arguments are an empty door array, null and true; the null sits where
            // other AddActivation calls pass a single door.
            var hsNextWave = WaveFuncs.AddActivation(hsDeathTracker.transform, Array.Empty<Door>(), null, true, noActivationDelay: false, toActivate: hsEnemies.ToArray());
            
            // One marker for each box's non-case tracker: hideoussNextWave2, hideoussNextWave2b
            // and hideoussNextWave2c.
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, hideoussNextWave2, new ActivateNextWave[] {hsNextWave});
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, hideoussNextWave2b, new ActivateNextWave[] {hsNextWave});
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, hideoussNextWave2c, new ActivateNextWave[] {hsNextWave});
            
            // The message object starts inactive and appears only in totalWave's toActivate.
            var totalMessage = GeneralFuncs.MakeEmpty(op, "TotalMessage");
            totalMessage.SetActive(false);
            ObjectActivatorFuncs.AddHudMessage(totalMessage, "All targets in the area have been eliminated.");
            
            var totalGo = GeneralFuncs.MakeEmpty(op, "Total");
            
            // totalWave watches four trackers: Wave 1 and each box's first tracker. Together these
            // are listed on every enemy Town adds.
            var totalWave = WaveFuncs.AddActivation(totalGo.transform, lastWave: false, toActivate: new []{totalMessage}, forEnemies : true);
            WaveFuncs.AddDeathMarker(totalGo.transform, nextWaveActivate, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, hideoussNextWave, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, hideoussNextWaveb, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, hideoussNextWave3, new ActivateNextWave[] {totalWave});

        }
        /// <summary>
        /// Clones the stock "DoorLust" into a new door at (-62, 11, 365) and wires it to the first
        /// district and to the first reusable checkpoint.
        /// </summary>
        public static void RoundStaircaseAddDoor()
        {
            var lustDoorTemp = GeneralFuncs.FindDoor("DoorLust");
            // Instantiate is given no parent, so the clone sits at the scene root.
            var lustDoor1 = UnityEngine.Object.Instantiate(lustDoorTemp.gameObject,
                new Vector3(-62, 11, 365),
                GeneralFuncs.Quat_90);
            // RoundStaircase finds this clone by this exact name, so renaming it here breaks that
            // lookup.
            lustDoor1.name = "DoorLust (N1)"; 
            // Throws if the template has no Frame child. The clone's frame is hidden.
            lustDoor1.transform.Find("Frame").gameObject.SetActive(false);

            // activatedRooms receives "1 - First District", so the new door is tied to that room.
            var lustDoor1door = lustDoor1.GetComponent<Door>();
            // connect to firstDistDoor
            Util.ArrayAdd(ref lustDoor1door.activatedRooms,
                GeneralFuncs.FindInactive("1 - First District").gameObject);
            
            // Every child under the clone's "Doors" is moved to the Environment layer.
            foreach (var subdoor in Util.GetChildren(lustDoor1.transform.Find("Doors")))
            {
                subdoor.gameObject.layer = LayerMask.NameToLayer("Environment");
            }
            
            // The new door joins the doorsToUnlock of CheckpointReusable, the same checkpoint
            // whose reactivator Town wires up.
            var firstCheckpoint = CheckpointFuncs.FindCheckpoint("CheckpointReusable");
            Util.ArrayAdd(ref firstCheckpoint.doorsToUnlock, lustDoor1door);
        }

        /// <summary>
        /// Rebuilds the round staircase under "2 - Generator Room" in two phases. Phase 1 spawns
        /// from Trigger 3. Phase 2 spawns from phase 1's tracker, and only phase 2's tracker
        /// carries doors.
        /// </summary>
        public static void RoundStaircase()
        {
            
            
            // push it all to the next room - all enemies are here
            var op = GeneralFuncs.FindInactive("2 - Generator Room/2 Stuff");
            
            // A new empty under op that parents the phase 1 enemies.
            var wave1Go = GeneralFuncs.MakeEmpty(op, "Nemesis Wave 1");
            var enemyBaseParent = wave1Go.transform;
            // The phase 1 tracker is created with lastWave false and no doors.
            var enemyTrackerWave = WaveFuncs.AddActivation(enemyBaseParent, lastWave: false);
            var arenaActivate = ArenaFuncs.GetArena(op, "Trigger 3");
            
            // Lock elevator when they get in
            var lustDoor1 = GeneralFuncs.FindDoor("DoorLust (N1)");
            // The stock door. It and the N1 clone form goodDoors, which both the trigger and the
            // phase 2 tracker receive.
            var lustDoor2 = GeneralFuncs.FindDoor("DoorLust");

            var goodDoors = new [] {lustDoor1, lustDoor2};
            
            // Delete these
            op.Find("Trigger 2").gameObject.SetActive(false);
            // Stock Trigger 2 and Wave 2 are disabled, not destroyed.
            op.Find("Wave 2").gameObject.SetActive(false);
            
            // Replace random enemies on this trigger with new ones
            arenaActivate.enemies = Array.Empty<GameObject>();
            // onlyWave is turned off after the stock enemy list is emptied, and the trigger's
            // doors are extended just below.
            arenaActivate.onlyWave = false;
            // Appends both doors to the trigger's doors. These are the same two the phase 2
            // tracker gets, so the trigger and the tracker act on one door pair.
            Util.ArrayAdd(ref arenaActivate.doors, goodDoors);
            ArenaFuncs.SetArenaDelay(arenaActivate, 1.5f);
            // Here the HUD message goes on the trigger itself, whereas Town and Walkway put it on
            // a separate inactive object that an event activates.
            ObjectActivatorFuncs.AddHudMessage(arenaActivate.gameObject, 
                "<color=#aaaadd>SHOCKWAVE SHUFFLER</color>: creates magenta shockwaves every few seconds", true, 4f, false, false);
            
            // The two Shufflers are added with bossBar: true, while the Virtue takes the default.
            EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["ShockwaveShuffler"],
                new Vector3(-107f,11.5f, 365f), GeneralFuncs.Quat_90, 
                new ActivateNextWave[]{enemyTrackerWave}, new ActivateArena[]{arenaActivate}, bossBar: true);
            // Phase 1 worked count: two Shufflers and a Virtue, three enemies, all listed on
            // enemyTrackerWave and sourced from Trigger 3.
            EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["ShockwaveShuffler"],
                new Vector3(-156,31, 368), GeneralFuncs.Quat_90, 
                new ActivateNextWave[]{enemyTrackerWave}, new ActivateArena[]{arenaActivate}, bossBar: true);
            EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Virtue"],
                new Vector3(-156,40, 368), GeneralFuncs.Quat_90, 
                new ActivateNextWave[]{enemyTrackerWave}, new ActivateArena[]{arenaActivate});
            
            // Parent object for the phase 2 enemies and their tracker.
            var wave2Go = GeneralFuncs.MakeEmpty(op, "Nemesis Wave 2");
            // The phase 2 tracker unlocks goodDoors and targets lustDoor2. With enemyCount 0 it
            // starts with no kills counted in advance.
            var lastEnemyTracker = WaveFuncs.AddActivation(wave2Go.transform, goodDoors, lustDoor2, true,
                enemyCount: 0, noActivationDelay: false);

            // Every enemy in phase 2 is spawned from enemyTrackerWave (with spawnEffect: true), so
            // phase 2 follows the deaths in phase 1 instead of waiting for a trigger.
            var fireManStay = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform,
                LevelAssets.Enemies["Enrager"],
                position: new Vector3(-173.5f, 69.5f, 365f),
                GeneralFuncs.Quat_90, new ActivateNextWave[]{lastEnemyTracker}, new []{enemyTrackerWave},
                spawnEffect: true);
            // The Power becomes the Enrager's idol target and also teleports to the player with an
            // offset of (0, 5, 0).
            var fireManMoveIdol = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform,
                LevelAssets.Enemies["Power"],
                position: new Vector3(-96f, 60f, 365f), 
                GeneralFuncs.Quat_270, new ActivateNextWave[]{lastEnemyTracker}, new []{enemyTrackerWave},
                spawnEffect: true);
            EnemyFuncs.SetIdolTarget(fireManMoveIdol, fireManStay);
            EnemyFuncs.AddTeleportToPlayer(fireManMoveIdol, new Vector3(0,5,0));
            
            var machineMan = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform,
                LevelAssets.Enemies["Swordsmachine"],
                position: new Vector3(-164f, 70f, 365f),
                GeneralFuncs.Quat_90, new ActivateNextWave[]{lastEnemyTracker}, new []{enemyTrackerWave},
                spawnEffect: true);
            // Radiance flags here are false, false, true, false; the Malicious Face in SecondTown
            // uses false, true, true, false.
            EnemyFuncs.ApplyRadiance(machineMan, false, false, true, false);

            // Two Soldiers stand 5 apart in x (-118.5 and -113.5) at the same y and z.
            var soldierCenter = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform,
                LevelAssets.Enemies["Soldier"],
                position: new Vector3(-118.5f, 10f, 363),
                rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount:new ActivateNextWave[]{lastEnemyTracker}, new []{enemyTrackerWave},
                spawnEffect: true);
            var soldierCenter2 = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform,
                LevelAssets.Enemies["Soldier"],
                position: new Vector3(-113.5f, 10f, 363),
                rotation: GeneralFuncs.Quat_0,
                anwsToAddEnemyCount:new ActivateNextWave[]{lastEnemyTracker}, new []{enemyTrackerWave},
                spawnEffect: true);
            
            // Phase 2 worked count: Enrager, Power, Swordsmachine, two Soldiers and two Shufflers,
            // seven enemies listed on lastEnemyTracker.
            EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform, LevelAssets.Enemies["ShockwaveShuffler"],
                new Vector3(-189,74.5f, 365f), GeneralFuncs.Quat_90, new ActivateNextWave[]{lastEnemyTracker}, 
                new []{enemyTrackerWave}, spawnEffect: true);
            EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform, LevelAssets.Enemies["ShockwaveShuffler"],
                new Vector3(-65,16.5f, 365f), GeneralFuncs.Quat_270, new ActivateNextWave[]{lastEnemyTracker}, 
                new []{enemyTrackerWave}, spawnEffect: true);
        }

        /// <summary>
        /// Clones two more doors from "DoorLust" for the laser walkway. Walkway finds them by the
        /// names set here.
        /// </summary>
        public static void WalkwayAddDoors()
        {
            var lustDoorTemp = GeneralFuncs.FindDoor("DoorLust");
            // Like N1, the clone is put at the scene root and its Frame is hidden.
            var lustDoor2 = UnityEngine.Object.Instantiate(lustDoorTemp.gameObject,
                new Vector3(-227, 80.5f, 399),
                GeneralFuncs.Quat_0);
            lustDoor2.name = "DoorLust (N2)";
            lustDoor2.transform.Find("Frame").gameObject.SetActive(false);
            
            // Same x and y as N2 but 42 further along z (399 to 441), and rotated Quat_180 instead
            // of Quat_0.
            var lustDoor3 = UnityEngine.Object.Instantiate(lustDoorTemp.gameObject,
                new Vector3(-227, 80.5f, 441),
                GeneralFuncs.Quat_180);
            lustDoor3.name = "DoorLust (N3)"; 
            lustDoor3.transform.Find("Frame").gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Replaces the laser walkway's stock waves with a two-phase fight between doors N2 and N3,
        /// adds a checkpoint, moves the out-of-bounds setter and changes the death-zone damage.
        /// </summary>
        public static void Walkway()
        {
            var walkway = GeneralFuncs.FindInactive("3 - Laser Walkway/3 Stuff");
            
            // delete the two regular ones
            var nextWave = walkway.Find("Wave 1");
            var arenaActivate = ArenaFuncs.GetArena(walkway, "Trigger 1");
            // Stock Wave 1, Trigger 1 and Wave 2 are disabled.
            nextWave.gameObject.SetActive(false);
            arenaActivate.gameObject.SetActive(false);
            
            var nextWave2 = walkway.Find("Wave 2");
            nextWave2.gameObject.SetActive(false);
            
            // push it to next room's enemies
            var wave1Go = GeneralFuncs.MakeEmpty(walkway, "Nemesis Wave 1");
            var enemyBaseParent = wave1Go.transform;
            // Phase 1 tracker. Only the two Ferrymen are listed on it.
            var enemyTrackerWave = WaveFuncs.AddActivation(enemyBaseParent, lastWave: false);
                
            // add more 2 more arenas to trigger nemesis wave
            var lustDoor2 = GeneralFuncs.FindDoor("DoorLust (N2)");
            var lustDoor3 = GeneralFuncs.FindDoor("DoorLust (N3)");
            var goodDoors = new[] {lustDoor2, lustDoor3};
            
            var arenaActivate2 = ArenaFuncs.GetArena(walkway, "Trigger 2");
            var arenaActivate3 = ArenaFuncs.GetArena(walkway, "Trigger 2 (1)");
            ActivateArena[] arenas = new ActivateArena[] {arenaActivate2, arenaActivate3};
            // Trigger 2 and Trigger 2 (1) are linked, as Town links its three triggers.
            ArenaFuncs.AddArenaLink(walkway, arenas);
            
            // add the new wave
            var wave3 = walkway.Find("Wave 3");
            var arenaActivate4 = ArenaFuncs.GetArena(walkway, "Trigger 3");
            // Stock Wave 3 and Trigger 3 are disabled too.
            wave3.gameObject.SetActive(false);
            arenaActivate4.gameObject.SetActive(false);
            
            var fuchsMessage = GeneralFuncs.MakeEmpty(walkway, "Fuchsia Message");
            // Stays inactive until the UltrakillEvent on one of the triggers activates it.
            fuchsMessage.SetActive(false);
            ObjectActivatorFuncs.AddHudMessage(fuchsMessage,
                "<color=#ff00af>Fuchsias</color> without a crown or wings simply damage you");

            // The same per-trigger setup RoundStaircase gives Trigger 3, plus the Fuchsia message
            // event.
            foreach (var arena in arenas)
            {
                // Replace random enemies on this trigger with new ones
                arena.enemies = Array.Empty<GameObject>();
                arena.onlyWave = false;
                Util.ArrayAdd(ref arena.doors, goodDoors);
                ArenaFuncs.SetArenaDelay(arena, 1.5f);
                ObjectActivatorFuncs.AddObjectActivator(arena.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new [] {fuchsMessage}));

            }

            // Idol 3
            var fuchIdol3 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Idol"],
                new Vector3(-225.5f, 79.5f, 450), GeneralFuncs.Quat_180,
                Array.Empty<ActivateNextWave>(), arenas);
            // The Idols and Fuchsias get an empty tracker array, so phase 2, which spawns from
            // enemyTrackerWave, depends only on the two Ferrymen.
            var fuchsiaMan3 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Fuchsia"],
                new Vector3(-260, 86.0f, 405), GeneralFuncs.Quat_90, Array.Empty<ActivateNextWave>(), arenas);
            EnemyFuncs.SetIdolTarget(fuchsiaMan3, fuchIdol3);
            
            // Idol 4
            var fuchIdol4 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Idol"],
                new Vector3(-228.5f, 79.5f, 450), GeneralFuncs.Quat_180,
                Array.Empty<ActivateNextWave>(), arenas);
            var fuchsiaMan4 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Fuchsia"],
                new Vector3(-260, 86.0f, 435), GeneralFuncs.Quat_90, Array.Empty<ActivateNextWave>(), arenas);
            EnemyFuncs.SetIdolTarget(fuchsiaMan4, fuchIdol4);
            // lasersRotation is π/2, about 1.571. Only this Fuchsia sets it.
            EnemyFuncs.SetFuchsiaValues(fuchsiaMan4, lasersRotation: (float)Math.PI/2);

            // Ferrymen
            var ferry1 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Ferryman"],
                new Vector3(-226.5f, 80, 404.5f), GeneralFuncs.Quat_0, new ActivateNextWave[]{enemyTrackerWave}, arenas);
            // The Ferrymen stand at z 404.5 and 435.5, each 5.5 inside its door (399 and 441).
            var ferry2 = EnemyFuncs.AddEnemy(enemyBaseParent, LevelAssets.Enemies["Ferryman"],
                new Vector3(-226.5f, 80, 435.5f), GeneralFuncs.Quat_180, new ActivateNextWave[]{enemyTrackerWave}, arenas);
            
            // Each teleport returns the Ferryman to its own spawn point. The condition checks y
            // against 70 with AddAxis's default flags.
            EnemyFuncs.AddTeleportOnCondition(ferry1).AddCondition(new Vector3(-226.5f, 80, 404.5f))
                .AddAxis(ferry1.transform, 'y', 70);
            EnemyFuncs.AddTeleportOnCondition(ferry2).AddCondition(new Vector3(-226.5f, 80, 435.5f)) 
                .AddAxis(ferry2.transform, 'y', 70);
            
            // push this wave to wave 5, add the remainder of enemies to first 3 tracker
            var wave2Go = GeneralFuncs.MakeEmpty(walkway, "Nemesis Wave 2");
            // Phase 2 tracker with both walkway doors and lustDoor3 as its single door, the same
            // pattern RoundStaircase's phase 2 uses.
            var retaliation = WaveFuncs.AddActivation(wave2Go.transform, goodDoors, lustDoor3, true, noActivationDelay: false);
            
            // The only phase 2 enemy. It spawns 5 units above ferry2's point and teleports back to
            // its own spawn point on the same y-70 check.
            var power2 = EnemyFuncs.AddEnemyNoTrigger(wave2Go.transform, LevelAssets.Enemies["Power"],
                new Vector3(-226.5f, 85, 435.5f), GeneralFuncs.Quat_180, new [] {retaliation}, new [] {enemyTrackerWave}, spawnEffect: true);
            EnemyFuncs.AddTeleportOnCondition(power2).AddCondition(new Vector3(-226.5f, 85, 435.5f))
                .AddAxis(power2.transform, 'y', 70);
            
            
            // Add checkpoint
            var checkpoint = CheckpointFuncs.MakeCheckpoint("Walkway", new Vector3(-227,80, 390), GeneralFuncs.Quat_0, walkway.root.gameObject, goodDoors, new GameObject[]{},
                new List<GameObject> {walkway.gameObject});
            
            // Moves the OOB Setter to (-227, 80, 420), halfway between the doors at z 399 and 441.
            GeneralFuncs.FindInactive("3 - Laser Walkway/3 Nonstuff/OOB Setter").position = new Vector3(-227, 80, 420);
            
            // Throws if OutOfBounds has no DeathZone, because damage is set on the result.
            var oob = GeneralFuncs.FindInactive("OutOfBounds").GetComponent<DeathZone>();
            oob.damage = 25;
            
            // Delete servers
            GeneralFuncs.FindInactive("4 - Railcannon Room/4 Stuff/Enemies").gameObject.SetActive(false);
            
            // Add lust door to checkpoint behind
            var prevCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
            // "DoorLust (2)" is the stock door that SecondTown also adds to its entry trigger and
            // wave.
            Util.ArrayAdd(ref prevCheckpoint.doorsToUnlock, GeneralFuncs.FindDoor("DoorLust (2)"));
        }
        /// <summary>
        /// Places a commentary terminal under "3 Nonstuff" at z 466, beyond door N3 at 441.
        /// </summary>
        public static void WalkwayTerminal()
        {
            var nonstuff = GeneralFuncs.FindInactive("3 - Laser Walkway/3 Nonstuff");
            
            // This is a verbatim string, so the doubled quotes become single quotes in the
            // rich-text tags and the blank line stays as a line break.
            var testament1 = 
                @"<align=""center""><color=#ff00af>NEMESIS COMMENTARY 11:</color>
<align=""justified"">The encounters within a level can require different approaches. Sometimes you should slow down and carefully consider your actions, and sometimes you should actively move around and dodge a lot

The choice depends on the enemies and the environment around you";

            // The terminal is rotated 180 degrees about z, and its letters appear 0.025 seconds
            // apart.
            var target =  ObjectFuncs.PlaceTerminalTestament(nonstuff, testament1, 
                new Vector3(-227, 91, 466), Quaternion.Euler(0, 0, 180), 
                secondsBetweenLetters: 0.025f);
            
            // All four flags are passed as false here, while SecondTown calls SwitchToOutdoors
            // with only a transform.
            ObjectManipulationFuncs.SwitchToOutdoors(target, false, false, false, false);
        }
        
        /// <summary>
        /// Rebuilds the second district. The entry wave gets seven new enemies, then three
        /// electricity boxes follow Town's idol-case pattern and are joined by the same kind of
        /// Wave Finish and Total trackers.
        /// </summary>
        public static void SecondTown()
        {
            var secondDistrict = GeneralFuncs.FindInactive("5 - Second District/5 Stuff");
            var newRoot1 = secondDistrict.Find("Entry/Wave 1B");
            var newArena = ArenaFuncs.GetArena(secondDistrict, "Entry/Trigger");
            // The stock entry tracker is reused, as Town reuses Wave 1's.
            var newNextWave = newRoot1.GetComponent<ActivateNextWave>();
            
            // The same door that Walkway adds to Checkpoint (1)'s unlock list.
            var lustDoor2 = GeneralFuncs.FindDoor("DoorLust (2)");
            
            // Replace random enemies on this trigger with new ones
            newArena.onlyWave = false;
            Util.ArrayAdd(ref newArena.doors, lustDoor2);
            // The door is added to both the trigger and the tracker.
            Util.ArrayAdd(ref newNextWave.doors, lustDoor2);
            
            // The second reusable checkpoint's reactivator. It goes into each box's second
            // tracker, as CheckpointReusable's does in Town.
            var checkpoint2 = GeneralFuncs.FindInactive("CheckpointReusable (1)/Reactivator").gameObject;
            ((CheckPoint)checkpoint2.transform.parent.GetComponent(typeof(CheckPoint))).disableDuringCombat = false;
            
            // delete the normal check activator
            GeneralFuncs.FindInactive("5 - Second District/5 Stuff/House Floor 1/Trigger (1)").gameObject.SetActive(false);
            
            // activation stuff
            WaveFuncs.ClearWave(newRoot1, new []{newNextWave}, new []{newArena});
            
            // Worked count: seven enemies below, all listed on newNextWave and newArena: a Mortar,
            // three Malicious Faces, two Rocket Launchers and a Tower.
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["Mortar"],
                new Vector3(-136.5f, 90, 508.5f), GeneralFuncs.Quat_90, 
                new[]{newNextWave}, new ActivateArena[]{newArena});
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["MaliciousFace"],
                new Vector3(-114f, 85, 496), GeneralFuncs.Quat_270, 
                new[]{newNextWave}, new[]{newArena});
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["RocketLauncher"],
                new Vector3(-89f, 95, 496), GeneralFuncs.Quat_180, 
                new[]{newNextWave}, new[]{newArena});
            var msarun = EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["MaliciousFace"],
                new Vector3(-109.0f, 85, 481), GeneralFuncs.Quat_270, 
                new[]{newNextWave}, new[]{newArena});
            // The only radiant enemy in the entry wave, the middle Malicious Face at z 481.
            EnemyFuncs.ApplyRadiance(msarun, false, true, true, false);
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["RocketLauncher"],
                new Vector3(-89.0f, 95.0f, 481), GeneralFuncs.Quat_180, 
                new[]{newNextWave}, new[]{newArena});
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["MaliciousFace"],
                new Vector3(-119f, 85.0f, 471), GeneralFuncs.Quat_270, 
                new[]{newNextWave}, new[]{newArena});
            
            EnemyFuncs.AddEnemy(newRoot1, LevelAssets.Enemies["Tower"],
                new Vector3(-109f, 111.0f, 466), GeneralFuncs.Quat_0, 
                new[]{newNextWave}, new[]{newArena});


            // Collects three case openers, one from each box.
            var hsEnemies = new List<GameObject>();
            
            // on door open1 - Trigger (2)
            var hideoussTrackers = secondDistrict.Find("Entry/Wave 2B");
            // The first box uses Entry/Wave 2B and is set up like Town's Wave 2, including hiding
            // StatueFake.
            var hideoussActivator = GeneralFuncs.FindInactive("5 - Second District/5 Stuff/House Electricity Box/ElectricityBox (2)/Door Opener/Cube")
                .GetComponent<ActivateArena>();
            var hideoussNextWave = hideoussTrackers.GetComponent<ActivateNextWave>();
            var hideoussNextWave2 = WaveFuncs.AddActivation(hideoussTrackers, lastWave: false, forEnemies: true);
            var allHideouss = new ActivateNextWave[] {hideoussNextWave, hideoussNextWave2};
            Util.ArrayAdd(ref hideoussNextWave2.toActivate, checkpoint2);
            
            var brokenCrate = hideoussTrackers.Find("StatueFake").gameObject;
            brokenCrate.SetActive(false);
            
            hideoussNextWave.toActivate = Array.Empty<GameObject>();
            WaveFuncs.ClearWave(hideoussTrackers, new ActivateNextWave[] {hideoussNextWave}, new ActivateArena[]{hideoussActivator});
            // Three enemies are listed on this tracker below (case, Shuffler, MirrorReaper) and
            // one on hideoussNextWave2.
            hideoussNextWave.enemyCount = 0;
            
            var hideoussCase1 = EnemyFuncs.AddEnemy(hideoussTrackers,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(-139, 85, 473.5f), rotation: GeneralFuncs.Quat_90,
                anwsToAddEnemyCount: new ActivateNextWave[] {hideoussNextWave}, arenaSources: new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            
            
            // try to hijack hideouss guy
            var hideouss = EnemyFuncs.AddEnemy(hideoussTrackers, enemyObject: LevelAssets.Enemies["ShockwaveShuffler"],
                position: new Vector3(-99.5f,102.5f, 506), rotation: GeneralFuncs.Quat_90, 
                anwsToAddEnemyCount: new ActivateNextWave[]{hideoussNextWave}, arenaSources: new ActivateArena[]{hideoussActivator}, spawnEffect: false);
            // Switched to outdoors with only a transform before it becomes the case's idol target.
            ObjectManipulationFuncs.SwitchToOutdoors(hideouss.transform);
            
            EnemyFuncs.SetIdolTarget(hideouss, hideoussCase1);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(hideoussCase1));

            // doom guy
            EnemyFuncs.AddEnemy(hideoussTrackers, LevelAssets.Enemies["MirrorReaper"],
                new Vector3(-133f, 95, 556), GeneralFuncs.Quat_90, allHideouss, 
                new ActivateArena[]{hideoussActivator}, false, bossBar: false);
            
            
            
            // electricy thingy 2
            
            var secondHideoussTracker = secondDistrict.Find("Other Electricity Box");
            // The second box, under "Other Electricity Box".
            var secondHideoussActivator = GeneralFuncs.FindInactive("5 - Second District/5 Stuff/Other Electricity Box/ElectricityBox (3)/Door Opener/Cube")
                .GetComponent<ActivateArena>();
            // Unlike the first box, no ClearWave runs here. The stock toActivate, the enemyCount
            // and the activator's enemies are reset directly.
            var secondHNextWave = secondHideoussTracker.GetComponent<ActivateNextWave>();
            var secondHNextWave2 = WaveFuncs.AddActivation(secondHideoussTracker, lastWave: false, forEnemies: true);
            var allHideouss2 = new ActivateNextWave[] {secondHNextWave, secondHNextWave2};
            Util.ArrayAdd(ref secondHNextWave2.toActivate, checkpoint2);
            secondHNextWave.toActivate = Array.Empty<GameObject>();

            secondHideoussActivator.enemies = Array.Empty<GameObject>();
            
            // Worked count: six enemies are listed here (case, Providence, two Sentries, two
            // Eyes), and four on secondHNextWave2.
            secondHNextWave.enemyCount = 0;
            
            var secondHCase = EnemyFuncs.AddEnemy(secondHideoussTracker,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(-139, 85, 478.5f), rotation: GeneralFuncs.Quat_90,
                anwsToAddEnemyCount: new ActivateNextWave[] {secondHNextWave}, arenaSources: new ActivateArena[]{secondHideoussActivator}, spawnEffect: false);
            
            
            // Providence leaves out spawnEffect, unlike the case beside it.
            var secondHMain = EnemyFuncs.AddEnemy(secondHideoussTracker, enemyObject: LevelAssets.Enemies["Providence"],
                position: new Vector3(-99, 125.5f, 536), rotation: GeneralFuncs.Quat_270, 
                anwsToAddEnemyCount: new ActivateNextWave[]{secondHNextWave}, arenaSources: new ActivateArena[]{secondHideoussActivator});

            EnemyFuncs.SetIdolTarget(secondHMain, secondHCase);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(secondHCase));
            
            EnemyFuncs.AddEnemy(secondHideoussTracker, enemyObject: LevelAssets.Enemies["Sentry"],
                position: new Vector3(-99, 95, 526), rotation: GeneralFuncs.Quat_270, 
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{secondHideoussActivator});
            // Stoppers keep the Sentry from dashing and walking while it is stopped. The same
            // settings are used on the Schisms below.
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(secondHideoussTracker, enemyObject: LevelAssets.Enemies["Sentry"],
                position: new Vector3(-79.0f, 131, 475), rotation: GeneralFuncs.Quat_270, 
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{secondHideoussActivator}),
                stopDashing: true, stopWalking: true);
            
            // Both Eyes are listed on both trackers, in the non-case group.
            EnemyFuncs.AddEnemy(secondHideoussTracker, enemyObject: LevelAssets.Enemies["EyeMalicious"],
                position: new Vector3(-106.5f, 130, 571), rotation: GeneralFuncs.Quat_180, 
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{secondHideoussActivator});
            EnemyFuncs.AddEnemy(secondHideoussTracker, enemyObject: LevelAssets.Enemies["EyeMalicious"],
                position: new Vector3(-74.0f, 130, 521), rotation: GeneralFuncs.Quat_270, 
                anwsToAddEnemyCount: allHideouss2, arenaSources: new ActivateArena[]{secondHideoussActivator});
            
            // cleanup
            
            secondDistrict.Find("House Roof").gameObject.SetActive(false);
            
            // Terminal 2
            var elecEmpty = GeneralFuncs.MakeEmpty(secondDistrict, "Nemesis Wave Corner");
            // The third box: a new empty, "Nemesis Wave Corner", with two new trackers, as in
            // Town's Wave 4.
            var elecBase = elecEmpty.transform;
            // The cube of the Exit Roof box drives this box.
            var hideoussActivator1 = GeneralFuncs.FindInactive("5 - Second District/5 Stuff/Exit Roof Electricity Box/ElectricityBox/Door Opener/Cube (1)")
                .GetComponent<ActivateArena>();
            var baseNextWave = WaveFuncs.AddActivation(elecBase, lastWave: false, forEnemies: true);
            var baseNextWaveB = WaveFuncs.AddActivation(elecBase, lastWave: false, forEnemies: true);
            var allHideouss3 = new ActivateNextWave[] {baseNextWave, baseNextWaveB};
            Util.ArrayAdd(ref baseNextWaveB.toActivate, checkpoint2);
            
            // The activator's enemies are emptied directly; no ClearWave is called for this box.
            hideoussActivator1.enemies = Array.Empty<GameObject>();
            
            // The cases line up at z 473.5, 478.5 and 483.5, 5 apart, all at x -139.
            var bottomCase1 = EnemyFuncs.AddEnemy(elecBase,
                enemyObject: LevelAssets.Enemies["IdolCase"],
                position: new Vector3(-139f, 85, 483.5f), rotation: GeneralFuncs.Quat_90,
                anwsToAddEnemyCount: new ActivateNextWave[] {baseNextWave}, arenaSources: new ActivateArena[]{hideoussActivator1}, spawnEffect: false);
            
            
            // try to hijack hideouss guy
            var mindflayerMan = EnemyFuncs.AddEnemy(elecBase, enemyObject: LevelAssets.Enemies["Mindflayer"],
                position: new Vector3(-149f,126, 536), rotation: GeneralFuncs.Quat_90, 
                anwsToAddEnemyCount: new ActivateNextWave[]{baseNextWave}, arenaSources: new ActivateArena[]{hideoussActivator1}, spawnEffect: false);
            
            EnemyFuncs.SetIdolTarget(mindflayerMan, bottomCase1);
            hsEnemies.Add(EnemyFuncs.GetCaseOpener(bottomCase1));

            // stopyface
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(elecBase, enemyObject: LevelAssets.Enemies["Schism"],
                    position: new Vector3(-89f, 115, 546), rotation: GeneralFuncs.Quat_180, 
                    anwsToAddEnemyCount: allHideouss3, arenaSources: new ActivateArena[]{hideoussActivator1})
                    ,stopDashing: true, stopWalking: true);
            
            // Two Schisms, both stopped from dashing and walking.
            EnemyFuncs.AddStopper(
                EnemyFuncs.AddEnemy(elecBase, enemyObject: LevelAssets.Enemies["Schism"],
                    position: new Vector3(-89f, 95, 476), rotation: GeneralFuncs.Quat_0, 
                    anwsToAddEnemyCount: allHideouss3, arenaSources: new ActivateArena[]{hideoussActivator1})
                    ,stopDashing: true, stopWalking: true);
            
            
            // doom guy
            var lastEnrager = EnemyFuncs.AddEnemy(elecBase, LevelAssets.Enemies["Enrager"],
                new Vector3(-124, 139.5f, 546), rotation: GeneralFuncs.Quat_90, anwsToAddEnemyCount: allHideouss3, 
                arenaSources: new ActivateArena[]{hideoussActivator1});
            // Worked count: baseNextWave is listed on six enemies (case, Mindflayer, two Schisms,
            // Enrager, Cerberus) and baseNextWaveB on four.
            var lastCerb = EnemyFuncs.AddEnemy(elecBase, LevelAssets.Enemies["Cerberus"],
                new Vector3(-109, 90, 516), rotation: GeneralFuncs.Quat_90, anwsToAddEnemyCount: allHideouss3, 
                arenaSources: new ActivateArena[]{hideoussActivator1});
            // The only SetIdolTarget call in this class that passes a third argument.
            EnemyFuncs.SetIdolTarget(lastCerb, lastEnrager, false);



            // end second district
            var hsDeathTracker = GeneralFuncs.MakeEmpty(secondDistrict, "Wave Finish");
            // Same wiring as Town's Wave Finish, with three openers and three markers.
            var hsNextWave = WaveFuncs.AddActivation(hsDeathTracker.transform, Array.Empty<Door>(), null, true, noActivationDelay: false, toActivate: hsEnemies.ToArray());
            
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, hideoussNextWave2, new ActivateNextWave[] {hsNextWave});
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, secondHNextWave2, new ActivateNextWave[] {hsNextWave});
            WaveFuncs.AddDeathMarker(hsDeathTracker.transform, baseNextWaveB, new ActivateNextWave[] {hsNextWave});
            
            // The Total message text is identical to Town's.
            var totalMessage = GeneralFuncs.MakeEmpty(secondDistrict, "TotalMessage");
            totalMessage.SetActive(false);
            ObjectActivatorFuncs.AddHudMessage(totalMessage, "All targets in the area have been eliminated.");
            
            var totalGo = GeneralFuncs.MakeEmpty(secondDistrict, "Total");
            
            // totalWave watches the entry wave and each box's first tracker. Together these are
            // listed on every enemy SecondTown adds.
            var totalWave = WaveFuncs.AddActivation(totalGo.transform, lastWave: false, toActivate: new []{totalMessage}, forEnemies : true);
            WaveFuncs.AddDeathMarker(totalGo.transform, newNextWave, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, hideoussNextWave, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, secondHNextWave, new ActivateNextWave[] {totalWave});
            WaveFuncs.AddDeathMarker(totalGo.transform, baseNextWave, new ActivateNextWave[] {totalWave});
        }
    }
}
