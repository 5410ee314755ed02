/*
 * Reworks one level's scene once it has loaded. It builds a staged boss fight in the heart
 * chamber, opens a floor path from the first room into that chamber, recolors flesh and pit
 * geometry, and places a commentary terminal. Patch makes the room edits first and then starts two
 * coroutines for the delayed recolors. It refreshes checkpoint room data last, after every edit.
 * Scene objects are located by hierarchy path, inactive ones included, so renamed objects surface
 * as null references.
 */
using BillionNemesis.Func;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel3_2
    {
        public static void Patch()
        {
            BossRoom();
            TerminalPlatformingRoom();
            LongPath();

            // Both coroutines are hosted on the NewMovement singleton, so that instance must
            // already exist when Patch runs.
            MonoSingleton<NewMovement>.Instance.StartCoroutine(PatchLevel3_1.RecolorAllFleshDelayed());
            MonoSingleton<NewMovement>.Instance.StartCoroutine(RecolorPitsDelayed());

            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }
        public static System.Collections.IEnumerator RecolorPitsDelayed()
        {
            // WaitForSeconds counts scaled game time, so the recolor waits 0.1 seconds of game
            // time before running.
            yield return new WaitForSeconds(0.1f);
            RecolorPits();
        }
        public static void RecolorPits()
        {
            // There are four pits, two under each of two parents. GetComponentsInChildren(true)
            // also picks up inactive renderers. Each renderer's materials array is read, recolored
            // and assigned back.
            Transform Level = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Stuff/OutroLightSound/Eyeblood");
            MeshRenderer[] PitLeftObjs = Level.Find("Pit (1)").GetComponentsInChildren<MeshRenderer>(true);
            foreach (var r in PitLeftObjs)
                r.materials = LevelPatching.RecolorRoomMaterials(r.materials);
            MeshRenderer[] PitRightObjs = Level.Find("Pit (3)").GetComponentsInChildren<MeshRenderer>(true);
            foreach (var r in PitRightObjs)
                r.materials = LevelPatching.RecolorRoomMaterials(r.materials);

            Transform Level2 = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Stuff/EnemylessEnd");
            MeshRenderer[] PitLeft2Objs = Level2.Find("Pit (2)").GetComponentsInChildren<MeshRenderer>(true);
            foreach (var r in PitLeft2Objs)
                r.materials = LevelPatching.RecolorRoomMaterials(r.materials);
            MeshRenderer[] PitRight2Objs = Level2.Find("Pit (4)").GetComponentsInChildren<MeshRenderer>(true);
            foreach (var r in PitRight2Objs)
                r.materials = LevelPatching.RecolorRoomMaterials(r.materials);
        }
        public static void LongPath()
        {
            Transform Level = GeneralFuncs.FindInactive("1 - Opening/1 NonstuffNew");

            // BrokenFloor is switched on right away and is also one of the objects in the cube's
            // event below.
            Transform BrokenFloorObj = Level.Find("BrokenFloor");
            BrokenFloorObj.gameObject.SetActive(true);
            // The event is built from two object lists: BrokenFloor and the heart chamber root in
            // the first, Floor in the second. It is attached to the first room's cube with 0.75 as
            // the last argument.
            ObjectActivator LongPathCubeObj = ObjectActivatorFuncs.AddObjectActivator(
                GeneralFuncs.FindInactive("FirstRoom/Room/Cube").gameObject, 
                ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[2] { 
                    Level.Find("BrokenFloor").gameObject,
                    GeneralFuncs.FindInactive("4 - Heart Chamber").gameObject
                 
                },
                new GameObject[1] { Level.Find("Floor").gameObject }), 0.75f);
            

            // Every renderer under these three subtrees, inactive ones included, goes through the
            // flesh recolor with true passed.
            Transform Room3 = GeneralFuncs.FindInactive("3 - Other Room/3 Stuff");
            foreach (Renderer r in Room3.GetComponentsInChildren<Renderer>(true))
                PatchLevel3_1.RecolorFleshRenderer(r, true);

            Transform Room3b = GeneralFuncs.FindInactive("3B - Drop");
            foreach (Renderer r in Room3b.GetComponentsInChildren<Renderer>(true))
                PatchLevel3_1.RecolorFleshRenderer(r, true);

            Transform Room4Door = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Stuff/Door");
            foreach (Renderer r in Room4Door.GetComponentsInChildren<Renderer>(true))
                PatchLevel3_1.RecolorFleshRenderer(r, true);
        }
        public static void BossRoom()
        {
            Transform Room = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Stuff");
            // The arena comes from the room's Cube object and later hosts the event that brings in
            // the powers.
            ActivateArena Arena = ArenaFuncs.GetArena(Room, "Cube");
            
            NemesisEnemy Gabriel = new NemesisEnemy(Room.Find("Gabriel"));

            // The two powers mirror each other at x 24 and x -24 at the same height and z, and
            // share the same radiance settings.
            NemesisEnemy Power1 = EnemyFuncs.AddEnemy(Room, 
                LevelAssets.Enemies["PowerEffect"],
                new Vector3(24f, -155f, 262.5f), GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateArena[0], true, true);
            EnemyFuncs.AddPowerNoJuggle(Power1);
            EnemyFuncs.ApplyRadiance(Power1, true, false, true, false, null, 0.75f);
            EnemyFuncs.SetEnemyName(Power1, "POWER \"HANIEL\"");

            NemesisEnemy Power2 = EnemyFuncs.AddEnemy(Room, 
                LevelAssets.Enemies["PowerEffect"],
                new Vector3(-24f, -155f, 262.5f), GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateArena[0], true, true);
            EnemyFuncs.AddPowerNoJuggle(Power2);
            EnemyFuncs.ApplyRadiance(Power2, true, false, true, false, null, 0.75f);
            EnemyFuncs.SetEnemyName(Power2, "POWER \"REHAEL\"");

            // The first Gabriel-health activation uses 65; the second, further down, uses 35.
            ActivateNextWaveHP BossWave1 = WaveFuncs.AddActivationHP(Room, 65f, Gabriel);

            Transform CaseWaveObj = GeneralFuncs.MakeEmpty(Room, "Nemesis Wave 2").transform;

            // CaseWaveEnd has to exist before the Gutterman and Mindflayer are created, because
            // both list it. Its toActivate is filled in only after the case exists, since the
            // opener comes from the case.
            ActivateNextWave CaseWaveEnd = WaveFuncs.AddActivation(CaseWaveObj, new Door[0], null, false, 0, null, false, true);

            // The idol case lists no wave of its own, while the Gutterman and Mindflayer list
            // CaseWaveEnd. All three list BossWave1 in the last array.
            NemesisEnemy IdolCase = EnemyFuncs.AddEnemyNoTrigger(CaseWaveObj,
                LevelAssets.Enemies["IdolCase"],
                new Vector3(-1f, -162f, 302.5f),
                GeneralFuncs.Quat_180, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave1 });
            EnemyFuncs.SetIdolTarget(Gabriel, IdolCase);
            EnemyFuncs.AddEnemyNoTrigger(CaseWaveObj,
                LevelAssets.Enemies["Gutterman"],
                new Vector3(0f, -163f, 228),
                GeneralFuncs.Quat_0, new[] { CaseWaveEnd }, new ActivateNextWave[0], new[] { BossWave1 });
            EnemyFuncs.AddEnemyNoTrigger(CaseWaveObj,
                LevelAssets.Enemies["Mindflayer"],
                new Vector3(0f, -140f, 235),
                GeneralFuncs.Quat_0, new[] { CaseWaveEnd }, new ActivateNextWave[0], new[] { BossWave1 });
            CaseWaveEnd.toActivate = new GameObject[1] { EnemyFuncs.GetCaseOpener(IdolCase) };

            ActivateNextWaveHP BossWave2 = WaveFuncs.AddActivationHP(Room, 35f, Gabriel);

            Transform CaseWaveObj2 = GeneralFuncs.MakeEmpty(Room, "Nemesis Wave 3").transform;

            NemesisEnemy IdolCase2 = EnemyFuncs.AddEnemyNoTrigger(CaseWaveObj2,
                LevelAssets.Enemies["LumenCase"],
                new Vector3(6f, -162f, 302.5f), 
                GeneralFuncs.Quat_180, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave2 });
            // Gabriel is handed an idol target three times here, first the first case, then this
            // case, then the four spinning idols.
            EnemyFuncs.SetIdolTarget(Gabriel, IdolCase2);
            // From this stage on, Gabriel runs at 1.2 times speed with unchanged health and
            // damage.
            EnemyFuncs.ApplyRadiance(Gabriel, false, speedMult: 1.2f, healthMult: 1f, damageMult: 1f);

            Transform IdolCaseWave3Obj = GeneralFuncs.MakeEmpty(CaseWaveObj2, "SpinningIdols").transform;
            // The container is placed at x 0, z 262.5. The four idol positions are spaced around
            // that point, each 25 units off along x or z (25 or -25 on x, 237.5 or 287.5 on z).
            IdolCaseWave3Obj.position = new Vector3(0, 0, 262.5f);

            NemesisEnemy SpinningIdol1 = EnemyFuncs.AddEnemyNoTrigger(IdolCaseWave3Obj,
                LevelAssets.Enemies["Idol"],
                new Vector3(25, -161.5f, 262.5f),
                GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave2 });
            NemesisEnemy SpinningIdol2 = EnemyFuncs.AddEnemyNoTrigger(IdolCaseWave3Obj,
                LevelAssets.Enemies["Idol"],
                new Vector3(0, -161.5f, 237.5f),
                GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave2 });
            NemesisEnemy SpinningIdol3 = EnemyFuncs.AddEnemyNoTrigger(IdolCaseWave3Obj,
                LevelAssets.Enemies["Idol"],
                new Vector3(-25, -161.5f, 262.5f),
                GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave2 });
            NemesisEnemy SpinningIdol4 = EnemyFuncs.AddEnemyNoTrigger(IdolCaseWave3Obj,
                LevelAssets.Enemies["Idol"],
                new Vector3(0, -161.5f, 287.5f),
                GeneralFuncs.Quat_0, new ActivateNextWave[0], new ActivateNextWave[0], new[] { BossWave2 });
            EnemyFuncs.SetIdolTarget(Gabriel, new NemesisEnemy[] { SpinningIdol1, SpinningIdol2, SpinningIdol3, SpinningIdol4 });

            // Spin goes on the container, not on the idols, so the four idols turn together at
            // speed 60 with a y-only direction vector.
            Spin SpinTowerIdolSpin = IdolCaseWave3Obj.gameObject.AddComponent<Spin>();
            SpinTowerIdolSpin.difficultyVariance = true;
            SpinTowerIdolSpin.speed = 60;
            SpinTowerIdolSpin.spinDirection = new Vector3(0, 90, 0);

            Transform HeartDeactivation = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Stuff/GabrielOutroParent/GabrielOutro");
            // This object activator on the Gabriel outro object switches on the second case's
            // opener.
            ObjectActivator HeartDeactivator = ObjectActivatorFuncs.AddObjectActivator(HeartDeactivation.gameObject,
                ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[1] { EnemyFuncs.GetCaseOpener(IdolCase2) }), 0, true, true);

            // Changer is disabled before ActionOnEnable is added, so enabling it later is what
            // fires enableEvent and calls ActivateAll for the GabrielDelay key.
            GameObject Changer = GeneralFuncs.MakeEmpty(Room.root, "DelayChanger");
            Changer.SetActive(false);
            ActionOnEnable ChangerCont = Changer.AddComponent<ActionOnEnable>();
            ChangerCont.enableEvent.AddListener(delegate { VariableDelay.ActivateAll("GabrielDelay"); });
            // The arena's event activates both powers and Changer, with 3 passed. AddVariableDelay
            // then ties this activator to the same GabrielDelay key that Changer's listener uses.
            ObjectActivator CeilingEvent = ObjectActivatorFuncs.AddObjectActivator(Arena.gameObject,
                ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[3] { Power1.gameObject, Power2.gameObject, Changer }), 3);
            GeneralFuncs.AddVariableDelay(CeilingEvent, "GabrielDelay");

            Transform GabrielHeart = GeneralFuncs.FindInactive("4 - Heart Chamber/4 Nonstuff/SM_Heart");
            // Each of the heart's materials gets the same green tint, and each keeps its own
            // alpha.
            foreach (Material m in GabrielHeart.GetComponent<MeshRenderer>().materials)
            {
                m.color = new Color(0.35f, 1, 0, m.color.a);
            }
        }
        public static void TerminalPlatformingRoom()
        {
            Transform Level = GeneralFuncs.FindInactive("3 - Other Room/3 Nonstuff");
            // The text uses TextMeshPro rich-text tags. The heading is centered and colored,
            // followed by a line break and then justified body text.
            string DeathTestament = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 15:</color>\r\n" +
                 "<align=\"justified\">In the last layer of each act, arenas might generally have more things happening at " +
                 "once or use radiance more often than other levels of the act. This is done because the layers at the end of an act " +
                 "are allowed to have more of the types of encounters that are uncommon elsewhere due to being difficult. And that also " +
                 "serves as a way to prepare players for the difficulty increase in the next act";
            // The terminal sits at (10, 70, 457.5), rotated by Euler angles (0, 270, 180).
            ObjectFuncs.PlaceTerminalTestament(Level,
                DeathTestament,
                new Vector3(10, 70, 457.5f),
                Quaternion.Euler(0, 270, 180),
                false, 0.02f, 1, TextAlignmentOptions.Center);
        }
        /// <summary>
        /// Each rank array holds four thresholds. Kills and style rise through the entries, and
        /// time falls from 420 to 180.
        /// </summary>
        public static int[] killRanks = new int[4] {2, 5, 9, 10};
        public static int[] styleRanks = new int[4] {2000, 3000, 4000, 5000};
        public static int[] timeRanks = new int[4] {420, 320, 240, 180};
    }
}
