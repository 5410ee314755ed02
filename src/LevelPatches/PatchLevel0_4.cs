/*
 * Rebuilds the encounters of one level scene in place. Patch finds existing rooms, waves, arenas
 * and doors by hierarchy path. It clears the original waves and fills them with new enemies,
 * activations, altars, a checkpoint and two text terminals. The call order in Patch matters:
 * HazardCorridor fetches "2 - Arena/GoBack Obac", which only FirstRoomGoBack creates. The
 * checkpoint named "Main" is made before the steps that look up "CheckpointNemesis
 * Main/Reactivator". The three static arrays hold four rank thresholds each for kills, style and
 * time.
 */
using UnityEngine;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.EnemyFuncs;

using System;
using BillionNemesis.Func;
using TMPro;
using Configgy;
using static BillionNemesis.Func.ArenaFuncs;
using static BillionNemesis.Func.WaveFuncs;

namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel0_4
    {
        /// <summary>
        /// Four kill-count thresholds, in ascending order.
        /// </summary>
        public static int[] killRanks = [14, 21, 32, 44];
        /// <summary>
        /// Four style-point thresholds, in ascending order.
        /// </summary>
        public static int[] styleRanks = [9000, 11500, 14000, 16000];
        /// <summary>
        /// Four time thresholds in seconds, written as minutes times 60 plus seconds: 420, 350, 290
        /// and 240. Unlike the other two arrays, these descend, so each later rank needs a faster
        /// time.
        /// </summary>
        public static int[] timeRanks = [7 * 60, 5 * 60 + 50, 4 * 60 + 50, 4 * 60];
        /// <summary>
        /// Applies every room change in a fixed order, then lets
        /// CheckpointFuncs.ClearAndInheritAllRooms run last, after all rooms have been modified.
        /// </summary>
        public static void Patch()
        {
            // Runs before FirstRoomGoBack and SideRoom, which both look up the Reactivator under
            // "CheckpointNemesis Main".
            HazardCorridorCheckpoint();
            FirstRoom();
            // Must precede HazardCorridor, whose electricity-box listener fetches the "GoBack
            // Obac" check that this step creates.
            FirstRoomGoBack();
            HazardCorridor();
            SideRoom();
            ShowerTerminal();
            DumbfuckTerminal();
            FinalRoom();
            MakeGlassDoorsBreakOnTouch();
            CheckpointFuncs.ClearAndInheritAllRooms();
        }
        public static void MakeGlassDoorsBreakOnTouch()
        {
            // Scans every SubDoor, including inactive ones, so doors in rooms not yet enabled are
            // also changed. Sorting is skipped because the order does not matter. Doors without a
            // Breakable component are left as they are.
            foreach (var door in UnityEngine.Object.FindObjectsByType<SubDoor>(FindObjectsInactive.Include, sortMode: FindObjectsSortMode.None))
            {
                if (door.GetComponent<Breakable>() is not Breakable breakable) continue;
                breakable.breakOnTouch = true;
            }
        }
        public static void HazardCorridorCheckpoint()
        {
            var c = FindInactive("5 - Tube Hallways").gameObject;
            var doorBack = FindDoor("Door (Large) With Controllers (5)/Door (Large)");
            var doorForw = FindDoor("Door (Large) With Controllers (6)/Door (Large)");
            var doorForw2 = FindDoor("Door (Large) With Controllers (4)/Door (Large)");
            // Places the "Main" checkpoint in the tube hallways at z 503. It is linked to the
            // three large doors 5, 6 and 4, which HazardCorridor also uses as its back and forward
            // doors.
            var chk = CheckpointFuncs.MakeCheckpoint("Main", new Vector3(0, 12.5f, 503f), Quat_0, c, ([doorBack, doorForw, doorForw2]));
            // Keeps the checkpoint from being used while a fight is running.
            chk.disableDuringCombat = true;
        }
        public static void FirstRoom()
        {
            var contents = FindInactive("2 - Arena/2 Stuff/Enemies");
            var arena = ArenaFuncs.GetArena(contents.parent, "Trigger");
            var w1 = contents.Find("Wave 1A");
            var nw1A = w1.GetComponent<ActivateNextWave>();
            var w1B = contents.Find("Wave 1B");
            var nw1B = w1B.GetComponent<ActivateNextWave>();
            var w2 = contents.Find("Wave 2");
            var nw2 = w2.GetComponent<ActivateNextWave>();
            // Waves 1A and 1B are cleared and tied to the original arena trigger. Wave 2 is
            // cleared without a trigger and is instead passed nw1A and nw1B, so it follows the
            // first two waves rather than the arena.
            WaveFuncs.ClearWave(w1, [nw1A], [arena]);
            WaveFuncs.ClearWave(w1B, [nw1B], [arena]);
            WaveFuncs.ClearWaveNoTrigger(w2, [nw2], [nw1A, nw1B]);
            // Set before the wave-2 enemies are added and lowered by one after them, so this order
            // must be kept if the count is changed.
            nw2.enemyCount = 2;

            // An extra activation on Wave 1 with the value 3. The wave-2 Tower and Streetcleaner
            // are tied to it instead of to the earlier waves.
            var await = WaveFuncs.AddActivation(w1, [], null, false, 3, null, false, true);

            var storeIdol = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Idol"], new Vector3(0f, 1.5f, 388.5f), Quat_180, [nw1A], [arena]);
            var idol1 = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Idol"], new Vector3(27f, 0, 353.5f), Quat_270, [nw1A], [arena]);
            var idol2 = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Idol"], new Vector3(0f, 10.5f, 338f), Quat_0, [nw1A], [arena]);
            var idol3 = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Idol"], new Vector3(-22.5f, 4, 351.5f), Quat_90, [nw1A], [arena]);
            var p1 = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Providence"], new Vector3(-12.5f, 12, 378.5f), Quat_180, [nw1A], [arena]);
            var p2 = EnemyFuncs.AddEnemy(w1, LevelAssets.Enemies["Providence"], new Vector3(12.5f, 12, 378.5f), Quat_180, [nw1A], [arena]);
            // Splits the four idols between the two Providences, two each: the one by the store
            // with the middle idol, and the side idols with the other.
            EnemyFuncs.SetIdolTarget(p1, [storeIdol, idol2]);
            EnemyFuncs.SetIdolTarget(p2, [idol1, idol3]);

            EnemyFuncs.AddEnemyNoTrigger(w2, LevelAssets.Enemies["Tower"], new Vector3(22.5f, -5f, 353.5f), Quat_270, [nw2], [await]);
            EnemyFuncs.AddEnemyNoTrigger(w2, LevelAssets.Enemies["Streetcleaner"], new Vector3(0, -10, 338.5f), Quat_0, [nw2], [await]);
            nw2.enemyCount--;
            // Wave 2 is no longer the final wave. Its doors and forward door are saved and then
            // removed, so they are opened by the new Wave 3's activation w3next instead.
            nw2.lastWave = false;
            var doors2 = nw2.doors;
            var doorf2 = nw2.doorForward;
            nw2.doors = [];
            nw2.doorForward = null;

            // Wave 3 does not exist in the scene and is created as an empty child of the enemies
            // container.
            var w3 = MakeEmpty(contents, "Wave 3").transform;
            // Receives the door list and forward door taken from wave 2, so the room now opens
            // only when Wave 3 ends.
            var w3next = WaveFuncs.AddActivation(w3, doors2, doorf2, true);
            var await2 = WaveFuncs.AddActivation(w2, [], null, false, 4, null, false, true);
            // Two death markers under Wave 3, both pointing at w3next: one keyed to wave 2's
            // await2 activation and one to wave 1A's nw1A.
            AddDeathMarker(w3, await2, ([w3next]));
            AddDeathMarker(w3, nw1A, ([w3next]));

            // Each wave-3 enemy is passed w3next and nw2, the same pattern the wave-2 enemies use
            // with nw2 and await.
            var idol4 = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["Idol"], new Vector3(22.5f, -2f, 378f), Quat_180, [w3next], [nw2]);
            var idol5 = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["Idol"], new Vector3(-27.5f, 24.5f, 347f), Quat_90, [w3next], [nw2]);
            // Euler (0, 0, 180) rolls this idol half a turn about its forward axis, turning it
            // upside down at the high spot near the ceiling.
            var idol6 = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["Idol"], new Vector3(25f, 30.5f, 335.75f), Quaternion.Euler(0, 0, 180), [w3next], [nw2]);
            var malicious = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["EyeMalicious"], new Vector3(0f, 22, 360f), Quat_0, [w3next], [nw2]);
            var drone4 = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["Drone"], new Vector3(0f, 23.5f, 339f), Quat_0, [w3next], [nw2]);
            var drone5 = EnemyFuncs.AddEnemyNoTrigger(w3, LevelAssets.Enemies["Drone"], new Vector3(-12f, 10, 373.5f), Quat_180, [w3next], [nw2]);
            // The Malicious eye is given all three wave-3 idols at once.
            EnemyFuncs.SetIdolTarget(malicious, [idol4, idol5, idol6]);

        }
        /// <summary>
        /// Adds a second, hidden fight to the first arena for a return trip. It has its own
        /// trigger, arena and wave under a new "NemesisStuff GoBack" container, and it stays
        /// disabled until its trigger object is switched on.
        /// </summary>
        public static void FirstRoomGoBack()
        {
            var contents = FindInactive("2 - Arena");
            var goBackStuff = MakeEmpty(contents.Find("2 Stuff"), "NemesisStuff GoBack").transform;
            var doorForw = FindDoor("Door (Large) With Controllers (4)/Door (Large)");
            var doorBack = FindDoor("Door (Large) With Controllers/Door (Large)");
            // Door list shared by the new arena and by the activation that reopens it.
            var arenaDoors = new Door[] { doorBack, doorForw };
            var arenaTrigger = ArenaFuncs.MakeTrigger(goBackStuff, "GoBack", new Vector3(30, -10, 385), new Vector3(-30, 27, 340));
            // The trigger starts inactive. It is switched on only through the object activator set
            // up below.
            arenaTrigger.SetActive(false);
            var wave1 = MakeEmpty(goBackStuff, "Wave 1").transform;
            var arena = ArenaFuncs.AddArena(arenaTrigger, arenaDoors);
            var open = WaveFuncs.AddActivation(wave1, arenaDoors, doorForw, true);
            // Makes the arena wait 1.75 seconds after triggering.
            ArenaFuncs.SetArenaDelay(arena, 1.75f);




            var nwGoBack = MakeEmpty(goBackStuff, "GoBack Enabler");
            // An object activator on "GoBack Enabler" whose event targets the hidden trigger. Its
            // obac is set to a new ObjectActivationCheck under "2 - Arena". HazardCorridor flips
            // that check's readyToActivate flag when the electricity box's activator fires.
            var nwObac = ObjectActivatorFuncs.AddObjectActivator(nwGoBack, ObjectActivatorFuncs.MakeUltrakillEvent(([arenaTrigger])), 0f, true, true, false, null);
            var obacRoot = MakeEmpty(contents, "GoBack Obac").AddComponent<ObjectActivationCheck>();
            nwObac.obac = obacRoot;

            var mirror = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MirrorReaper"], new Vector3(0f, -10f, 337f), Quat_0, [open], [arena]);
            // Two HP-based activations on the MirrorReaper, with values 55 and 35. The Virtue and
            // rocket launcher are passed open1. The two side Virtues are passed open2, so the
            // reinforcements arrive in two groups.
            var open1 = AddActivationHP(wave1, 55f, mirror);

            var v1 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(0, 16, 338.5f), Quat_0, [open], null, [open1]);
            var rocketLauncher = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["RocketLauncher"], new Vector3(27.4f, 0f, 353.5f), Quat_180, [open], null, [open1]);
            var open2 = AddActivationHP(wave1, 35f, mirror);
            var v31 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-27f, 9.5f, 384f), Quat_90, [open], null, [open2]);
            var v32 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(27f, 9.5f, 384f), Quat_270, [open], null, [open2]);

            // The three-quarter health altar is created inactive and stays hidden until the return
            // fight ends.
            var altar2 = ObjectFuncs.PlaceAltar(ItemType.HealthThreeQuarter, contents.Find("2 Nonstuff"), true, position: new Vector3(0, 2, 387), rotation: Quat_90);
            altar2.gameObject.SetActive(false);

            var checkpoint = FindInactive("CheckpointNemesis Main").Find("Reactivator");
            // Adds the altar and the checkpoint's Reactivator to open.toActivate, so both are
            // switched on by the activation that reopens the arena doors.
            Util.ArrayAdd(ref open.toActivate, [altar2.gameObject, checkpoint.gameObject]);
        }
        public static void HazardCorridor()
        {
            // Reworks the tube hallway fight. It uses wave 2 with a widened arena trigger, adds an
            // idol wave and two Mannequins, and places an electricity box whose breaking unlocks
            // the return fight in the first room.
            var c = FindInactive("5 - Tube Hallways/5 Content/Enemies");
            var w = c.Find("Wave 2");
            var arena = ArenaFuncs.GetArena(c, "Wave 2 Trigger");

            var controlleCorridor = FindDoor("Door (Large) With Controllers (8)/Door (Large)");
            var doorBack = FindDoor("Door (Large) With Controllers (5)/Door (Large)");
            var doorForw = FindDoor("Door (Large) With Controllers (6)/Door (Large)");
            var doorForw2 = FindDoor("Door (Large) With Controllers (4)/Door (Large)");
            var controlRoom = FindDoor("Door (Large) With Controllers (9)/Door (Large)");

            // Both hallway doors now also list the pipes hallway in activatedRooms. The control
            // room door lists the whole tube hallway root.
            Util.ArrayAdd(ref doorBack.activatedRooms, FindInactive("6 - Pipes Hallway").gameObject);
            Util.ArrayAdd(ref doorForw.activatedRooms, FindInactive("6 - Pipes Hallway").gameObject);
            Util.ArrayAdd(ref controlRoom.activatedRooms, c.root.gameObject);

            var scale = arena.transform.localScale;
            // Stretches the arena trigger to four times its width on the x axis only, leaving y
            // and z as they were.
            arena.transform.localScale = new Vector3(4 * scale.x, scale.y, scale.z);
            arena.doors = [doorForw, doorForw2];

            arena.onlyWave = false;
            ArenaFuncs.SetArenaDelay(arena, 0);

            var open = WaveFuncs.AddActivation(w, [doorForw, doorForw2], null, true);
            // Disables the original wave 1 trigger, so wave 2's arena is the entry point for this
            // fight.
            c.Find("Wave 1 Trigger").gameObject.SetActive(false);
            WaveFuncs.ClearWave(w, arenaSourcesToClear: [arena]);

            var idolwave = MakeEmpty(c, "Wave Idol").transform;

            // Two activations on the idol wave with different flags. The Mannequins are tied to w3
            // and passed w3b. The death marker below links the original wave's end to w3b and
            // open.
            var w3 = WaveFuncs.AddActivation(idolwave, [], null, false, 0, null, true, true);
            var w3b = WaveFuncs.AddActivation(idolwave, [], null, false, 0, null, false, true);
            AddDeathMarker(w, w3b, [open]);


            // The store idol is passed both idol-wave activations. The Virtue it is given to is
            // passed open instead.
            var storeIdol = EnemyFuncs.AddEnemy(idolwave, LevelAssets.Enemies["Idol"], new Vector3(0f, 1.5f, 394.5f), Quat_0, [w3, w3b], [arena]);
            var storeVirtue = EnemyFuncs.AddEnemy(idolwave, LevelAssets.Enemies["Virtue"], new Vector3(15, 27, 503), Quat_270, [open], [arena]);
            // Gives the Virtue a stopper with all three flags set to true.
            EnemyFuncs.AddStopper(storeVirtue, true, true, true);
            EnemyFuncs.SetIdolTarget(storeVirtue, storeIdol);
            ObjectActivatorFuncs.AddEnemyBlockBreakables(storeIdol);
            ObjectActivatorFuncs.AddEnemyBlockBreakables(storeVirtue);

            ObjectActivatorFuncs.AddEnemyBlockBreakables(EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Stray"], new Vector3(7.5f, 12f, 510.5f), Quat_180, [open], [arena]));
            ObjectActivatorFuncs.AddEnemyBlockBreakables(EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Stray"], new Vector3(-7f, 12f, 510.5f), Quat_180, [open], [arena]));
            ObjectActivatorFuncs.AddEnemyBlockBreakables(EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Stray"], new Vector3(0, 12f, 528), Quat_180, [open], [arena]));

            ObjectActivatorFuncs.AddEnemyBlockBreakables(EnemyFuncs.AddEnemyNoTrigger(idolwave, LevelAssets.Enemies["Mannequin"], new Vector3(0f, 12.15f, 433f), Quat_180, [w3b], [w3]));
            ObjectActivatorFuncs.AddEnemyBlockBreakables(EnemyFuncs.AddEnemyNoTrigger(idolwave, LevelAssets.Enemies["Mannequin"], new Vector3(0f, 7.5f, 422.5f), Quat_180, [w3b], [w3]));


            // Spawns an electricity box from the level's object assets and moves it under "5
            // Nonstuff". Its placement position is in world space.
            var electricityBox = UnityEngine.Object.Instantiate(LevelAssets.Objects["ElectricityBox"], new Vector3(-20, 26, 510.5f), Quat_180).transform;
            electricityBox.SetParent(c.root.Find("5 Nonstuff"));

            var door = electricityBox.GetComponentInChildren<DoorOpener>(true);
            // The null check covers prefabs without a DoorOpener. When present, the opener is only
            // disabled, not removed.
            if (door is not null) door.enabled = false;
            var oba = electricityBox.Find("Broken").GetComponent<ObjectActivator>();
            var bb = electricityBox.GetComponentInChildren<Breakable>(true);
            var bba = MakeEmpty(bb.transform, "BreakableAllower");
            // A "BreakableAllower" child on the box's Breakable, set up through
            // AddBreakableAllower.
            BillionNemesis.Func.ObjectActivatorFuncs.AddBreakableAllower(bba, bb);

            var hudMessage = MakeEmpty(electricityBox, "HudMessage");
            hudMessage.SetActive(false);
            ObjectActivatorFuncs.AddHudMessage(hudMessage, "Huh Maybe I Should go check the first room.? That seems like a good idea");
            // The inactive HUD message is added to the "Broken" activator's objects. The
            // activator's onActivate listener sets the return fight's check to ready. The check is
            // looked up once at patch time, so "2 - Arena/GoBack Obac" must already exist.
            Util.ArrayAdd(ref oba.events.toActivateObjects, [hudMessage]);
            var arenaTriggerObac = FindInactive("2 - Arena/GoBack Obac").GetComponent<ObjectActivationCheck>();
            oba.events.onActivate.AddListener(() => arenaTriggerObac.readyToActivate = true);


            // Two health altars linked to door 8. They are placed side by side, 6 units apart on
            // x.
            ObjectFuncs.PlaceAltar(ItemType.HealthThreeQuarter, c.root.Find("5 Nonstuff"), false, position: new Vector3(-3f, 12, 531f), rotation: Quat_90, doors: [controlleCorridor]);
            ObjectFuncs.PlaceAltar(ItemType.HealthHalf, c.root.Find("5 Nonstuff"), false, position: new Vector3(3f, 12, 531f), rotation: Quat_90, doors: [controlleCorridor]);

        }
        public static void SideRoom()
        {
            // The bonus arena's wave component sits directly on the enemies container, so the same
            // transform is used for enemies, wave and arena lookup.
            var w = FindInactive("5B - Bonus Arena/5B Content/Enemies");
            var arena = ArenaFuncs.GetArena(w, "Cube");
            var nw = w.GetComponent<ActivateNextWave>();
            var door = FindDoor("Door (Large) With Controllers (6)/Door (Large)");

            arena.onlyWave = false;
            // Sends the wave's forward door to door 6, the same door the hallway checkpoint and
            // HazardCorridor use.
            nw.doorForward = door;
            var open = WaveFuncs.AddActivation(w, [], null, false, 0, null, false, true);
            WaveFuncs.ClearWave(w, [nw], [arena]);

            // The Deathcatcher gets an empty first list, so it is not one of the enemies passed
            // nw.
            EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Deathcatcher"], new Vector3(12.5f, 22f, 502.5f), Quat_90, [], [arena]);
            EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Mindflayer"], new Vector3(42.5f, 26f, 503f), Quat_270, [nw, open], [arena]);
            EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Sentry"], new Vector3(48f, 22.1f, 510.5f), Quat_270, [nw, open], [arena]);
            EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Sentry"], new Vector3(48f, 22.1f, 495.5f), Quat_270, [nw, open], [arena]);
            var s1 = EnemyFuncs.AddEnemy(w, LevelAssets.Enemies["Sentry"], new Vector3(24, 22.1f, 503f), Quat_90, [nw, open], [arena]);
            // The PowerEffect is passed nw but is tied to the open activation instead of the
            // arena.
            EnemyFuncs.AddEnemyNoTrigger(w, LevelAssets.Enemies["PowerEffect"], new Vector3(36, 30, 503f), Quat_270, [nw], [open]);
            // Applies AddDontCatch to the Sentry nearest the Deathcatcher's side of the room.
            EnemyFuncs.AddDontCatch(s1);
            // Five additions list nw: the Mindflayer, three Sentries and the PowerEffect. The
            // count is set after they are added, so this value is what stays.
            nw.enemyCount = 5;

            // A half health altar, placed where the two far Sentries meet on z: (510.5 + 495.5) /
            // 2 = 503. It starts hidden.
            var altar2 = ObjectFuncs.PlaceAltar(ItemType.HealthHalf, FindInactive("5B - Bonus Arena").root.Find("5 Nonstuff"), true, position: new Vector3(48, 22, 503), rotation: Quat_180);
            altar2.gameObject.SetActive(false);

            var checkpoint = FindInactive("CheckpointNemesis Main").Find("Reactivator");
            // The altar and the checkpoint Reactivator are switched on together with the wave's
            // own toActivate objects.
            Util.ArrayAdd(ref nw.toActivate, [altar2.gameObject, checkpoint.gameObject]);

        }

        public static void ShowerTerminal()
        {
            var w = FindInactive("6 - Pipes Hallway/6 Nonstuff");
            // The terminal text uses TextMeshPro rich-text tags for centered and justified
            // alignment and a color header. Quotes are doubled because the string is verbatim.
            var text =
@"<align=""center""><color=#ff00af>NEMESIS COMMENTARY 4.1:</color>
<align=""justified"">Given the ""experimental"" nature of the enemy arenas, it's obvious that you wouldn't enjoy all of them equally (and neither do I lol). But I see this as a good thing, since having arenas designed in diverse ways is more fun

But even if I can't always succed in making encounters that do interesting things with their environment, I still try to give the rooms some amount of substance (for example like what Commentary 1 talks about). So those rooms may still have meaningful impact";

            // The rotation flips the terminal half a turn about z and faces it along -x.
            ObjectFuncs.PlaceTerminalTestament(w, text, position: new Vector3(9.5f, 21.8f, 537f), rotation: Quaternion.Euler(0f, 270, 180));
        }
        public static void DumbfuckTerminal()
        {
            var w = FindInactive("7 - 2 Floor Arena/7 Nonstuff");
            var text =
@"<align=""center""><color=#ff00af>NEMESIS COMMENTARY 4.2:</color>
<align=""justified"">I'm not sure what to do for the future layer boss levels since the mod is specifically not about bosses, so if you have ideas you can dm me on discord @examplemodder lmao";

            // Types its letters at 0.025 seconds each. The returned transform is scaled to three
            // quarters in all axes.
            ObjectFuncs.PlaceTerminalTestament(w, text, position: new Vector3(0, 7.0f, 547.5f), rotation: Quaternion.Euler(0f, 0, 180), secondsBetweenLetters: 0.025f).localScale = 0.75f * Vector3.one;
        }
        public static void FinalRoom()
        {
            // Reworks the two-floor arena. Wave 1 is cleared and refilled behind the original
            // trigger. Wave 2 is cleared without a trigger and is passed nw1, so it follows wave
            // 1.
            var c = FindInactive("7 - 2 Floor Arena/7 Contents/Enemies");

            var wave1 = c.Find("Wave 1");
            var arena = ArenaFuncs.GetArena(c, "Trigger");
            var nw1 = wave1.GetComponent<ActivateNextWave>();

            var wave2 = c.Find("Wave 2");
            var nw2 = wave2.GetComponent<ActivateNextWave>();

            // One activation per wave, both with value 2. The Mindflayer is tied to await1 and the
            // last wave-2 Virtue to await2, instead of to the wave's own trigger.
            var await1 = WaveFuncs.AddActivation(wave1, [], null, false, 2, null, false, true);
            var await2 = WaveFuncs.AddActivation(wave2, [], null, false, 2, null, false, true);

            WaveFuncs.ClearWave(wave1, [nw1], [arena]);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Providence"], new Vector3(17f, 40.5f, 562f), Quat_0, [nw1], [arena]);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Providence"], new Vector3(-17f, 40.5f, 562f), Quat_0, [nw1], [arena]);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(0, 7, 605), Quat_180, [nw1], [arena]);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(-17.5f, 17f, 588f), Quat_90, [nw1], [arena]);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Streetcleaner"], new Vector3(17.5f, 17f, 588f), Quat_270, [nw1], [arena]);

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(0, 20, 570f), Quat_0, [nw1], [await1]);

            WaveFuncs.ClearWaveNoTrigger(wave2, [nw2], [nw1]);
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Swordsmachine"], new Vector3(-17.5f, 22f, 558f), Quat_0, [nw2], [nw1]);
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Swordsmachine"], new Vector3(17.5f, 22f, 558f), Quat_0, [nw2], [nw1]);
            EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(0, 12.1f, 588f), Quat_180, [nw2], [nw1]);
            // Both Sentries and the Virtue get stoppers with all three flags set. The Sentries are
            // placed mirror-wise at x 21.5 and -21.5.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(21.5f, 32, 573), Quat_270, [nw2], [nw1]), true, true, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-21.5f, 32, 573), Quat_90, [nw2], [nw1]), true, true, true);
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Virtue"], new Vector3(0, 30, 605), Quat_180, [nw2], [await2]), true, true, true);

        }

    }
}
