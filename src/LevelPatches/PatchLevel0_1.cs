/*
 * Rewrites the enemy encounters of one level scene and adds title art, a HUD notice and recolored
 * pit meshes. Patch walks the room routines in ascending order of their scene room numbers. Most
 * of them find existing objects by hierarchy path, empty the original waves and spawn replacement
 * enemies wired to the room's ActivateArena triggers and ActivateNextWave activations. Most then
 * register the room with a checkpoint. Several rooms look up the same doors and checkpoints by
 * name as their neighbours, so changing one lookup can affect two routines. The pit recolor is
 * deferred by a coroutine, and rank thresholds sit in static arrays at the end.
 */
using BillionNemesis.Func;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static LevelStats;
using static UnityEngine.UI.GridLayoutGroup;

namespace BillionNemesis.LevelPatches
{
    /// <summary>
    /// Every member is static and no instance is ever made. Each scene lookup is a string path, so
    /// a path must match the scene hierarchy exactly, spacing included, or the lookup that follows
    /// has nothing to work on.
    /// </summary>
    public static class PatchLevel0_1
    {
        public const string MusicName = "(0-1) Oxygen Red";

        /// <summary>
        /// Shared lookups tie these calls together. GlassCorridor and GlassBridge both use the door
        /// ending in (3) and the checkpoint named Checkpoint. BloodCorridor and WeirdRoom share
        /// door (7) and Checkpoint (1). WeirdRoom and PenultimateRoom share door (8), and
        /// PenultimateRoom and its secret share Checkpoint (5).
        /// </summary>
        public static void Patch() {
            GunRoom();
            TwistingCorridor();
            GlassCorridor();
            GlassBridge();
            GlassBridgeTerminal();
            StrayRoom();
            BloodCorridor();
            WeirdRoom();
            PenultimateRoom();
            PenultimateRoomSecret();
            BossRoom();

            AddTitle();
            NewSavePopup();

            // The coroutine runs on NewMovement.Instance, so that singleton must exist when Patch
            // runs. Patch returns at once, and the pits are recolored only after the delay in
            // RecolorPitsDelayed.
            NewMovement.Instance.StartCoroutine(RecolorPitsDelayed());
        }

        public static void NewSavePopup() {
            // The object has no parent. The HUD message text and flag are handed to
            // ObjectActivatorFuncs, which attaches them to this object.
            GameObject hudMsgObj = GeneralFuncs.MakeEmpty(null, "NemesisNewSavePopup");
            ObjectActivatorFuncs.AddHudMessage(hudMsgObj, "If you're playing on a new save, go back to your normal one", true);
        }

        public static void AddTitle() {
            // The title Image may be inactive when this runs, which is why FindInactive is used to
            // reach it.
            Transform title = GeneralFuncs.FindInactive("Canvas/HurtScreen/Title Sound/Image");

            GameObject subtitleObj = new GameObject("NemesisSubtitle");
            // SetParent keeps the world transform by default, so the anchor and offset values set
            // below are what actually place the subtitle inside the title.
            subtitleObj.transform.SetParent(title);
            Image img = subtitleObj.AddComponent<Image>();
            // The sprite takes the rectangle that starts at (0, 0) and is 2048 by 329 pixels from
            // the Logo texture, so that texture must be at least that large. preserveAspect keeps
            // the roughly 6.2 to 1 shape instead of stretching it to the parent's box.
            img.sprite = Sprite.Create(LevelAssets.Textures["Logo"], new Rect(0, 0, 2048, 329), new Vector2(0.5f, 0.5f));
            img.preserveAspect = true;

            RectTransform t = subtitleObj.GetComponent<RectTransform>();
            // Corner anchors with zero offsets and zero size delta make the rect cover the whole
            // title image, and the logo is then fitted inside that area.
            t.offsetMin = Vector2.zero;
            t.offsetMax = Vector2.zero;
            t.anchorMin = Vector2.zero;
            t.anchorMax = Vector2.one;
            t.anchoredPosition = Vector2.zero;
            t.sizeDelta = Vector2.zero;
            t.pivot = new Vector2(0.5f, 0.25f);
        }

        public static void AddTitleOld() {
            // This is a text-based subtitle. It borrows the font from the LevelStats kills label
            // so the lettering matches the stats panel, and it needs at least one LevelStats in
            // the scene.
            LevelStats stats = UnityEngine.Object.FindObjectsByType<LevelStats>(FindObjectsSortMode.None).FirstOrDefault();
            TMP_FontAsset font = stats.kills.font;

            Transform title = GeneralFuncs.FindInactive("Canvas/HurtScreen/Title Sound/Image");

            GameObject textObj = new GameObject("NemesisSubtitle");
            textObj.transform.SetParent(title);
            TextMeshProUGUI text = textObj.AddComponent<TextMeshProUGUI>();
            text.font = font;
            text.fontSize = 92;
            text.horizontalAlignment = HorizontalAlignmentOptions.Center;
            text.enableWordWrapping = false;
            text.text = "<color=#ff00af>BILLION NEMESIS</color>";
            text.outlineColor = new Color(1.0f, 0.686f, 0.686f, 1.0f);
            // Reading fontMaterial gives this text its own material instance, so the outline width
            // set here does not change other texts that share the font's material.
            text.fontMaterial.SetFloat("_OutlineWidth", 0.16f);

            RectTransform t = textObj.GetComponent<RectTransform>();
            t.anchorMin = new Vector2(0.5f, 0.5f);
            t.anchorMax = new Vector2(0.5f, 0.325f);
            t.pivot = new Vector2(0.5f, 0.5f);
            t.anchoredPosition = Vector2.zero;
            t.sizeDelta = Vector2.zero;
        }

        public static IEnumerator RecolorPitsDelayed() {
            // WaitForSeconds counts scaled time, so with a time scale of zero the recolor would
            // not happen until time runs again.
            yield return new WaitForSeconds(0.1f);
            RecolorPits();
        }

        public static void RecolorPits() {
            // The path has two spaces after the dash and must match the scene object's name
            // exactly.
            Transform pitParent = GeneralFuncs.FindInactive("1Alt -  Short Starting Room/Pit (4)");
            // The true argument includes inactive children. GetComponentsInChildren also returns a
            // renderer on the pit object itself if it has one.
            MeshRenderer[] pitRends = pitParent.GetComponentsInChildren<MeshRenderer>(true);

            foreach (MeshRenderer rend in pitRends) {
                // Renderer.materials returns a copy of the array. The recolored result only takes
                // effect when assigned back, and each renderer then holds its own material
                // instances.
                rend.materials = LevelPatching.RecolorRoomMaterials(rend.materials);
            }
        }

        public static void GunRoomExample() {
            // Builds a three-wave gun room. Wave 1 gets two enemies, wave 2 a single Schism given
            // radiance, and a new wave 3 a Virtue. The doors read from wave 2's activation are
            // handed to the HP-based activation and to wave 3.
            Transform enemyParent = GeneralFuncs.FindInactive("3 - Gun Room/Enemies");

            Transform firstWave = enemyParent.Find("Wave 1");
            ActivateNextWave firstWaveActivation = firstWave.GetComponent<ActivateNextWave>();

            Transform secondWave = enemyParent.Find("Wave 2");
            ActivateNextWave secondWaveActivation = secondWave.GetComponent<ActivateNextWave>();
            // The door references are read up front from wave 2's activation and reused by the
            // activations created below.
            Door[] doors = secondWaveActivation.doors;
            Door doorForward = secondWaveActivation.doorForward;

            WaveFuncs.ClearWave(firstWave, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["MaliciousFace"], new Vector3(48, -1.5f, 401), GeneralFuncs.Quat_225, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Stray"], new Vector3(31.5f, -1.3f, 401.5f), GeneralFuncs.Quat_135, new ActivateNextWave[] { firstWaveActivation });

            WaveFuncs.ClearWaveNoTrigger(secondWave, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            // The list is saved, emptied on wave 2 and given to wave 3's activation. Without the
            // swap, wave 2's activation would still switch these objects on.
            GameObject[] toReactivate = secondWaveActivation.toActivate;
            secondWaveActivation.toActivate = new GameObject[] { };
            // lastWave is cleared because wave 3 now follows this wave.
            secondWaveActivation.lastWave = false;
            NemesisEnemy schism = EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Schism"], new Vector3(40f, -2f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.ApplyRadiance(schism);
            // The HP activation is built on the Schism with the value 4.6. The Virtue below
            // receives it in its last array argument.
            ActivateNextWaveHP secondToThirdWaveHP = WaveFuncs.AddActivationHP(secondWave, 4.6f, schism, doors, doorForward);

            Transform thirdWave = GeneralFuncs.MakeEmpty(enemyParent, "Wave 3").transform;
            // Wave 3 is a new empty object. The death marker links it to wave 2's activation.
            WaveFuncs.AddDeathMarker(thirdWave, secondWaveActivation);
            ActivateNextWave thirdToDeath = WaveFuncs.AddActivation(thirdWave, doors, doorForward, true, 0, toReactivate);
            EnemyFuncs.AddEnemyNoTrigger(thirdWave, LevelAssets.Enemies["Virtue"], new Vector3(40f, 4f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[] { thirdToDeath }, null, new ActivateNextWaveHP[] { secondToThirdWaveHP });
        }

        public static void GunRoom() {
            // Refills wave 1 with six enemies tied to the room's Trigger arena and wave 2 with
            // eight. The Idol is made to rise when wave 2's activation list is switched on.
            Transform enemyParent = GeneralFuncs.FindInactive("3 - Gun Room/Enemies");

            Transform firstWave = enemyParent.Find("Wave 1");
            ActivateArena firstWaveArena = ArenaFuncs.GetArena(enemyParent, "Trigger");
            ActivateNextWave firstWaveActivation = firstWave.GetComponent<ActivateNextWave>();

            Transform secondWave = enemyParent.Find("Wave 2");
            ActivateNextWave secondWaveActivation = secondWave.GetComponent<ActivateNextWave>();

            WaveFuncs.ClearWave(firstWave, new ActivateNextWave[] { firstWaveActivation }, new ActivateArena[] { firstWaveArena });
            // The Idol and the Providence get an empty ActivateNextWave array, so unlike the other
            // four enemies of this wave they are passed only the arena, not firstWaveActivation.
            NemesisEnemy idol = EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Idol"], new Vector3(40f, -12.5f, 393f), Quaternion.identity, new ActivateNextWave[] { }, new ActivateArena[] { firstWaveArena });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Providence"], new Vector3(40f, 60f, 393f), Quaternion.Euler(90f, 180f, 0f), new ActivateNextWave[] { }, new ActivateArena[] { firstWaveArena });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Schism"], new Vector3(40f, -1.3f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[] { firstWaveActivation }, new ActivateArena[] { firstWaveArena });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Drone"], new Vector3(40, 20f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[] { firstWaveActivation }, new ActivateArena[] { firstWaveArena });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Filth"], new Vector3(32.5f, -1.3f, 404f), GeneralFuncs.Quat_180, new ActivateNextWave[] { firstWaveActivation }, new ActivateArena[] { firstWaveArena });
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Filth"], new Vector3(47.5f, -1.3f, 404f), GeneralFuncs.Quat_180, new ActivateNextWave[] { firstWaveActivation }, new ActivateArena[] { firstWaveArena });

            GameObject idolMoverObj = GeneralFuncs.MakeEmpty(firstWave, "IdolMover");
            // The mover lives on its own object, created inactive so it does nothing until
            // something enables it.
            idolMoverObj.SetActive(false);
            // Only Y moves, to -2.5. The Idol, spawned at y -12.5, therefore travels 10 units up
            // and keeps x 40 and z 393.
            EnemyFuncs.AddMover(idolMoverObj, idol.transform, 20).MoveXYZ(false, true, false).TargetXYZ(0, -2.5f, 0);
            // Appending to wave 2's toActivate makes the mover switch on along with the rest of
            // that list.
            Util.ArrayAdd(ref secondWaveActivation.toActivate, idolMoverObj);

            // Wave 2 forms two mirrored columns. At x 27.5 there is a Soldier at z 385.5, then
            // Filth at 390.5, 395.5 and 400.5. At x 52.5 there is a Soldier at z 400.5, then Filth
            // at 395.5, 390.5 and 385.5, so the Soldiers stand at opposite corners. Each enemy
            // gets wave 2's activation in the first array and wave 1's in the second.
            WaveFuncs.ClearWaveNoTrigger(secondWave, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Soldier"], new Vector3(27.5f, -1.3f, 385.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(27.5f, -1.7f, 390.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(27.5f, -1.7f, 395.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(27.5f, -1.3f, 400.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Soldier"], new Vector3(52.5f, -1.3f, 400.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(52.5f, -1.7f, 395.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(52.5f, -1.7f, 390.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
            EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Filth"], new Vector3(52.5f, -1.3f, 385.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { secondWaveActivation }, new ActivateNextWave[] { firstWaveActivation });
        }

        public static void TwistingCorridor() {
            // Both waves are emptied, but only wave 2 is refilled, with two Soldiers and four
            // Eyes. The first trigger's wave stays empty. No ActivateNextWave is passed (null), so
            // these enemies are bound only to their arena.
            Transform enemyParent = GeneralFuncs.FindInactive("4 - Hallway/4 Stuff/Enemy");

            Transform firstWave = enemyParent.Find("Wave 1");
            ActivateArena firstWaveArena = ArenaFuncs.GetArena(enemyParent, "Trigger 1");
            Transform secondWave = enemyParent.Find("Wave 2");
            ActivateArena secondWaveArena = ArenaFuncs.GetArena(enemyParent, "Trigger 2");

            CheckPoint midCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (3)");

            WaveFuncs.ClearWave(firstWave, null, new ActivateArena[] { firstWaveArena });
            WaveFuncs.ClearWave(secondWave, null, new ActivateArena[] { secondWaveArena });

            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Soldier"], new Vector3(40f, -1.7f, 462f), GeneralFuncs.Quat_180, null, new ActivateArena[] { secondWaveArena });
            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Eye"], new Vector3(52f, 1.5f, 456.5f), GeneralFuncs.Quat_90, null, new ActivateArena[] { secondWaveArena });
            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Eye"], new Vector3(40f, 1.5f, 452f), GeneralFuncs.Quat_90, null, new ActivateArena[] { secondWaveArena });
            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Soldier"], new Vector3(53.5f, -1.7f, 424f), GeneralFuncs.Quat_90, null, new ActivateArena[] { secondWaveArena });
            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Eye"], new Vector3(62f, 1.5f, 447f), GeneralFuncs.Quat_0, null, new ActivateArena[] { secondWaveArena });
            EnemyFuncs.AddEnemy(secondWave, LevelAssets.Enemies["Eye"], new Vector3(57f, 1.5f, 437f), GeneralFuncs.Quat_0, null, new ActivateArena[] { secondWaveArena });

            // The room given to Checkpoint (3) is the parent of the Enemy object, the "4 Stuff"
            // group, not the enemy group itself.
            CheckpointFuncs.UpdateRoomInCheckpoint(enemyParent.parent, midCheckpoint);
        }

        public static void GlassCorridor() {
            // Closes the hallway between its two large doors. The arena and the checkpoint both
            // receive the doors, four enemies are spawned, and an activation is created with 4,
            // the same number as the enemies added.
            Transform roomParent = GeneralFuncs.FindInactive("6 - Glass Hallway/6 Content/Enemies");
            Transform enemyParent = roomParent;

            ActivateArena mainArena = ArenaFuncs.GetArena(roomParent, "Trigger");

            // Door (3) here is the same scene door that GlassBridge uses as its front door.
            Door frontDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (1)/Door (Large)");
            Door backDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (3)/Door (Large)");
            Door[] doors = new Door[] { frontDoor, backDoor };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

            mainArena.doors = doors;
            // ArrayAdd takes the field by ref because a C# array cannot grow. Adding the doors
            // means a new array is stored in doorsToUnlock.
            Util.ArrayAdd(ref checkpoint.doorsToUnlock, doors);

            WaveFuncs.ClearWave(enemyParent, null, new ActivateArena[] { mainArena });

            // AddStopper wraps the Virtue returned by AddEnemy. It is the only enemy in this room
            // given one.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Virtue"], new Vector3(40, 1f, 474f), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena }));
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Drone"], new Vector3(40f, -3f, 536f), GeneralFuncs.Quat_180, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Stray"], new Vector3(40f, -12f, 547f), GeneralFuncs.Quat_180, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Stray"], new Vector3(40f, -12f, 494f), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena });

            // Created after the four spawns, on the same object, with both doors and with backDoor
            // as the forward door.
            WaveFuncs.AddActivation(enemyParent, doors, backDoor, true, 4);

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, checkpoint);
        }

        public static void GlassBridge() {
            // Refills the fan room with seven enemies around its Cube arena. The malicious eye is
            // pointed at the Idol through SetIdolTarget, and the Idol slides forward when the
            // room's new activation list is switched on.
            Transform roomParent = GeneralFuncs.FindInactive("7 - Fan Room/7 Content/Enemies");
            Transform enemyParent = roomParent;

            ActivateArena mainArena = ArenaFuncs.GetArena(roomParent, "Cube");

            // Door (3) is GlassCorridor's back door, used here as the front door. The checkpoint
            // named Checkpoint is the same one GlassCorridor registers with.
            Door frontDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (3)/Door (Large)");
            Door backDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (4)/Door (Large)");
            Door[] doors = new Door[] { frontDoor, backDoor };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");

            mainArena.doors = doors;

            WaveFuncs.ClearWave(enemyParent, null, new ActivateArena[] { mainArena });

            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["EyeYellow"], new Vector3(40f, 30f, 586f), GeneralFuncs.Quat_180, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(58.5f, -7f, 567), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(58.5f, -2f, 586), GeneralFuncs.Quat_270, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(21.5f, 8f, 586), GeneralFuncs.Quat_90, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Schism"], new Vector3(40f, 8f, 622), GeneralFuncs.Quat_180, null, new ActivateArena[] { mainArena });

            // The Idol and the eye are kept in variables because they can only be linked after
            // both exist.
            NemesisEnemy idol = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Idol"], new Vector3(40f, 8f, 632f), GeneralFuncs.Quat_180, null, new ActivateArena[] { mainArena });
            NemesisEnemy maliciousFace = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["EyeMalicious"], new Vector3(21.5f, 15f, 576f), GeneralFuncs.Quat_90, null, new ActivateArena[] { mainArena });

            EnemyFuncs.SetIdolTarget(maliciousFace, idol);

            ActivateNextWave thirdToDoor = WaveFuncs.AddActivation(enemyParent, doors, backDoor, true, 5);
            GameObject idolMoverObj = GeneralFuncs.MakeEmpty(enemyParent, "IdolMover");
            idolMoverObj.SetActive(false);
            // Only Z moves, from 632 to 622. That leaves the Idol at (40, 8, 622), the spot given
            // to the fourth Schism.
            EnemyFuncs.AddMover(idolMoverObj, idol.transform, 20).MoveXYZ(false, false, true).TargetXYZ(0, 0, 622);
            // The mover joins the list of the activation created with 5, so it is enabled together
            // with that list.
            Util.ArrayAdd(ref thirdToDoor.toActivate, idolMoverObj);

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, checkpoint);
        }

        public static void GlassBridgeTerminal() {
            // Places a commentary terminal in the fan room's non-enemy group. The text uses
            // TextMesh Pro rich-text tags for alignment and color, and \r\n pairs for line and
            // paragraph breaks.
            Transform roomParent = GeneralFuncs.FindInactive("7 - Fan Room/7 Nonstuff");

            string commentary = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 1:</color>\r\n" +
                                "<align=\"justified\">Some encounters can try to bait you into using specific weapons\r\n\r\n" +
                                "Like trying to get you to use a Railcannon charge right before a Virtue, or making you choose between shooting a cannonball at a Cerberus or a Providence\r\n\r\n" +
                                "Experiment with different strategies and see what you like the most";
            ObjectFuncs.PlaceTerminalTestament(roomParent, commentary, new Vector3(39.3f, 121.5f, 597), Quaternion.Euler(0, 90, 180));
        }

        public static void StrayRoom() {
            // Splits the projectile arena into three stages: the projectile wave, the main wave
            // and a new Towers group. The main wave keeps its original activation, but its doors
            // and forward door are taken over by the tower activation.
            Transform roomParent = GeneralFuncs.FindInactive("9 - Projectile Arena/9 Content/Enemies");
            Transform enemyParent = roomParent;

            Transform projWave = enemyParent.Find("Projectile Wave");
            ActivateArena projWaveArena = ArenaFuncs.GetArena(roomParent, "Cube");
            ActivateNextWave projActivate = projWave.GetComponent<ActivateNextWave>();

            Transform mainWave = enemyParent.Find("New Wave");
            ActivateNextWave secondToThird = mainWave.GetComponent<ActivateNextWave>();
            // Captured before secondToThird's door fields are emptied below, so the Towers
            // activation can receive them.
            Door[] doors = secondToThird.doors;
            Door doorForward = secondToThird.doorForward;

            CheckPoint midCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (4)");

            // The projectile wave is refilled with a Guttertank and two malicious faces. All three
            // are tied to both the wave's activation and the Cube arena.
            WaveFuncs.ClearWave(projWave, new ActivateNextWave[] { projActivate }, new ActivateArena[] { projWaveArena });

            EnemyFuncs.AddEnemy(projWave, LevelAssets.Enemies["Guttertank"], new Vector3(139f, 28.2f, 640), GeneralFuncs.Quat_270, new ActivateNextWave[] { projActivate }, new ActivateArena[] { projWaveArena });
            // These ones obviously will attack only on mainWave
            EnemyFuncs.AddEnemy(projWave, LevelAssets.Enemies["MaliciousFace"], new Vector3(101, 20.5f, 657), GeneralFuncs.Quat_180, new ActivateNextWave[] { projActivate }, new ActivateArena[] { projWaveArena });
            EnemyFuncs.AddEnemy(projWave, LevelAssets.Enemies["MaliciousFace"], new Vector3(101, 20.5f, 623), GeneralFuncs.Quat_0, new ActivateNextWave[] { projActivate }, new ActivateArena[] { projWaveArena });

            WaveFuncs.ClearWaveNoTrigger(mainWave, new ActivateNextWave[] { secondToThird }, new ActivateNextWave[] { projActivate });

            // Main wave enemies get an empty first array and the projectile wave's activation in
            // the second. The Towers use the same pattern with secondToThird.
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Providence"], new Vector3(87, 43, 640), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Mannequin"], new Vector3(88.5f, 28f, 617.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Mannequin"], new Vector3(88.5f, 28f, 662.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Streetcleaner"], new Vector3(128.5f, 28, 622.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Streetcleaner"], new Vector3(128.5f, 28, 657.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });
            EnemyFuncs.AddEnemyNoTrigger(mainWave, LevelAssets.Enemies["Streetcleaner"], new Vector3(140.5f, 28.2f, 640.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { }, new ActivateNextWave[] { projActivate });

            // Used to be the last wave in the room but we put the towers as an extra batch in order to bring back the doors closing
            secondToThird.lastWave = false;
            secondToThird.enemyCount = 3;
            secondToThird.doors = Array.Empty<Door>();
            secondToThird.doorForward = null;
            // A second, door-less activation on the main wave, created with 6, which equals the
            // number of enemies added to this wave above.
            ActivateNextWave thirdToDeath = WaveFuncs.AddActivation(mainWave, Array.Empty<Door>(), null, false, 6);

            // A new empty Towers object holds two Towers. Their activation carries the room's
            // original doors and forward door. Its death marker points at thirdToDeath and lists
            // towerActivation.
            Transform towerParent = GeneralFuncs.MakeEmpty(enemyParent, "Towers").transform;
            ActivateNextWave towerActivation = WaveFuncs.AddActivation(towerParent, doors, doorForward, true);
            WaveFuncs.AddDeathMarker(towerParent, thirdToDeath, new ActivateNextWave[] { towerActivation });
            EnemyFuncs.AddEnemyNoTrigger(towerParent, LevelAssets.Enemies["Tower"], new Vector3(93.5f, 18f, 623), GeneralFuncs.Quat_90, new ActivateNextWave[] { towerActivation }, new ActivateNextWave[] { secondToThird });
            EnemyFuncs.AddEnemyNoTrigger(towerParent, LevelAssets.Enemies["Tower"], new Vector3(93.5f, 18f, 657), GeneralFuncs.Quat_90, new ActivateNextWave[] { towerActivation }, new ActivateNextWave[] { secondToThird });

            // The room is registered with Checkpoint (4); only this routine uses that checkpoint.
            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, midCheckpoint);
        }

        public static void BloodCorridor() {
            // Fills the first trigger's wave with three enemies between doors (6) and (7) and
            // registers both doors with Checkpoint (1). The second wave is cleared and not
            // refilled.
            Transform roomParent = GeneralFuncs.FindInactive("10 - Combo Hallway/10 Content/Enemies");
            Transform enemyParent = roomParent;

            Transform firstWave = enemyParent.Find("Wave 1");
            ActivateArena firstWaveArena = ArenaFuncs.GetArena(roomParent, "Trigger 1");
            Transform secondWave = enemyParent.Find("Wave 2");
            ActivateArena secondWaveArena = ArenaFuncs.GetArena(roomParent, "Trigger 2");

            // Door (7) is also WeirdRoom's middle door, and Checkpoint (1) is shared with
            // WeirdRoom.
            Door middleDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (6)/Door (Large)");
            Door backDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (7)/Door (Large)");
            Door[] doors = new Door[] { middleDoor, backDoor };
            CheckPoint midCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");

            firstWaveArena.doors = doors;
            Util.ArrayAdd(ref midCheckpoint.doorsToUnlock, doors);

            WaveFuncs.ClearWave(firstWave, null, new ActivateArena[] { firstWaveArena });

            // Delay the stalker grab, so the player sees both before the stalker teleport
            ArenaFuncs.SetArenaDelay(firstWaveArena, 0f);

            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Stalker"], new Vector3(192, 28f, 600), GeneralFuncs.Quat_0, null, new ActivateArena[] { firstWaveArena });
            // The Gutterman is shrunk to 90 % of its spawned scale on every axis right after
            // AddEnemy returns it.
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Gutterman"], new Vector3(192, 28f, 610), GeneralFuncs.Quat_0, null, new ActivateArena[] { firstWaveArena }).transform.localScale *= 0.9f;
            
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Swordsmachine"], new Vector3(195, 28, 640), GeneralFuncs.Quat_180, null, new ActivateArena[] { firstWaveArena });

            // Created with 3, the number of enemies spawned in wave 1.
            WaveFuncs.AddActivation(firstWave, doors, backDoor, true, 3);

            WaveFuncs.ClearWave(secondWave, null, new ActivateArena[] { secondWaveArena });

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, midCheckpoint);
        }

        public static void WeirdRoom() {
            // One wave is bound to three triggers, 1A, 1B and 2, which are linked together and
            // share both doors. The whole arena array is passed to ClearWave and to every spawn,
            // so each enemy is tied to all three triggers.
            Transform roomParent = GeneralFuncs.FindInactive("11 - Projectile Zombies Room/11 Content/Enemies");
            Transform enemyParent = roomParent;

            Transform firstWave = enemyParent.Find("Wave 1");
            // Extra zombies that are supposed to activate below in an extra trigger
            Transform subFilth = firstWave.Find("Filth");

            Door middleDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (7)/Door (Large)");
            Door backDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (8)/Door (Large)");
            Door[] doors = new Door[] { middleDoor, backDoor };
            CheckPoint midCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");

            ActivateArena firstArena = ArenaFuncs.GetArena(roomParent, "Trigger 1A");
            ActivateArena secondArena = ArenaFuncs.GetArena(roomParent, "Trigger 1B");
            ActivateArena thirdArena = ArenaFuncs.GetArena(roomParent, "Trigger 2");
            ActivateArena[] arenas = new ActivateArena[] { firstArena, secondArena, thirdArena };
            ArenaFuncs.AddArenaLink(roomParent, arenas, false);
            foreach (ActivateArena arena in arenas) {
                arena.doors = doors;
                // Delay the zombies so the player sees them before reaching the trigger
                ArenaFuncs.SetArenaDelay(arena, 0.75f);
            }

            // The flag is set on the Filth sub-group's ObjectActivator before ClearWave empties
            // that group. That ClearWave call gets no activation or arena arrays.
            subFilth.GetComponent<ObjectActivator>().dontActivateOnEnable = true;
            WaveFuncs.ClearWave(firstWave, null, arenas);
            WaveFuncs.ClearWave(subFilth);

            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["RocketLauncher"], new Vector3(180.5f, 48, 537.5f), GeneralFuncs.Quat_315, null, arenas);
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Mannequin"], new Vector3(182, 48.2f, 579), GeneralFuncs.Quat_180, null, arenas);
            EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Mannequin"], new Vector3(202, 53, 564), GeneralFuncs.Quat_270, null, arenas);

            // The Virtue is wrapped in AddStopper, as in GlassCorridor.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(firstWave, LevelAssets.Enemies["Virtue"], new Vector3(202, 59, 599), GeneralFuncs.Quat_180, null, arenas));

            // Created with 4, matching the four enemies added above, with both doors and backDoor.
            WaveFuncs.AddActivation(firstWave, doors, backDoor, true, 4);

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, midCheckpoint);
        }

        public static void PenultimateRoom() {
            // A two-stage fight. Four enemies are bound to the Cube arena, then a new Wave 2 of a
            // Cerberus and four Eyes follows. Both doors go to the arena and to Checkpoint (5).
            Transform roomParent = GeneralFuncs.FindInactive("12 - Boss Hallway/12 Content/Enemies");
            Transform enemyParent = roomParent;

            ActivateArena mainArena = ArenaFuncs.GetArena(enemyParent, "Cube");

            Door frontDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (8)/Door (Large)");
            Door backDoor = GeneralFuncs.FindDoor("Door (Large) With Controllers (10)/Door (Large)");
            Door[] doors = new Door[] { frontDoor, backDoor };
            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (5)");

            Util.ArrayAdd(ref checkpoint.doorsToUnlock, doors);
            mainArena.doors = doors;

            WaveFuncs.ClearWave(enemyParent, null, new ActivateArena[] { mainArena });

            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mortar"], new Vector3(168.5f, 55f, 486), GeneralFuncs.Quat_90, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mortar"], new Vector3(168.5f, 55f, 508), GeneralFuncs.Quat_270, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mindflayer"], new Vector3(202, 58.5f, 482), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena });
            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Deathcatcher"], new Vector3(202, 53, 445), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena });

            // Two door-less activations on the first stage, created with 1 and 3, link the stages.
            // The Wave 2 enemies name cerberusActivation in their second array. The death marker
            // links deathMarkerActivation to secondActivation, the only one of the three that
            // holds the doors.
            ActivateNextWave cerberusActivation = WaveFuncs.AddActivation(enemyParent, Array.Empty<Door>(), null, false, 1);
            ActivateNextWave deathMarkerActivation = WaveFuncs.AddActivation(enemyParent, Array.Empty<Door>(), null, false, 3);
            Transform secondWave = GeneralFuncs.MakeEmpty(roomParent, "Wave 2").transform;
            ActivateNextWave secondActivation = WaveFuncs.AddActivation(secondWave, doors, backDoor, true);
            WaveFuncs.AddDeathMarker(secondWave, deathMarkerActivation, new ActivateNextWave[] { secondActivation });
            // This AddStopper call passes three extra flags, unlike the single-argument calls in
            // other rooms.
            EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Cerberus"], new Vector3(202, 53.1f, 529), GeneralFuncs.Quat_180, new ActivateNextWave[] { secondActivation }, new ActivateNextWave[] { cerberusActivation }), true, false, true);
            // The four Eyes are placed at y 87.5 on four sides of the room: (202, 463), (168,
            // 497), (202, 531) and (234, 497). Each gets AddDontCatch below.
            NemesisEnemy redEye1 = EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Eye"], new Vector3(202, 87.5f, 463), GeneralFuncs.Quat_0, new ActivateNextWave[] { secondActivation }, new ActivateNextWave[] { cerberusActivation });
            NemesisEnemy redEye2 = EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Eye"], new Vector3(168, 87.5f, 497), GeneralFuncs.Quat_90, new ActivateNextWave[] { secondActivation }, new ActivateNextWave[] { cerberusActivation });
            NemesisEnemy redEye3 = EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Eye"], new Vector3(202, 87.5f, 531), GeneralFuncs.Quat_180, new ActivateNextWave[] { secondActivation }, new ActivateNextWave[] { cerberusActivation });
            NemesisEnemy redEye4 = EnemyFuncs.AddEnemyNoTrigger(secondWave, LevelAssets.Enemies["Eye"], new Vector3(234, 87.5f, 497), GeneralFuncs.Quat_270, new ActivateNextWave[] { secondActivation }, new ActivateNextWave[] { cerberusActivation });
            EnemyFuncs.AddDontCatch(redEye1);
            EnemyFuncs.AddDontCatch(redEye2);
            EnemyFuncs.AddDontCatch(redEye3);
            EnemyFuncs.AddDontCatch(redEye4);

            Transform fan = GeneralFuncs.FindInactive("12 - Boss Hallway/12 Nonstuff/Fan");
            // Only the fan's Y changes, to 158.25. X and z are copied from its current world
            // position.
            fan.position = new Vector3(fan.position.x, 158.25f, fan.position.z);

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, checkpoint);
        }

        public static void PenultimateRoomSecret() {
            // Puts a Ferryman in the secret area and changes the bonus fan's DeathZone settings.
            // The area is registered with Checkpoint (5), the checkpoint PenultimateRoom also
            // uses.
            Transform roomParent = GeneralFuncs.FindInactive("12 - Boss Hallway/12 Content/Secret Area");
            Transform enemyParent = roomParent;

            ActivateArena mainArena = ArenaFuncs.GetArena(enemyParent, "Cube (2)");

            CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (5)");

            WaveFuncs.ClearWave(enemyParent, null, new ActivateArena[] { mainArena });

            EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Ferryman"], new Vector3(202, 38.2f, 545), GeneralFuncs.Quat_0, null, new ActivateArena[] { mainArena });

            Transform secondFanParent = GeneralFuncs.FindInactive("12 - Boss Hallway/12 Nonstuff/Bonus Area/Fan (1)");
            // GetComponent returns null if Fan (1) has no DeathZone, and the field assignments
            // below would then throw.
            DeathZone secondFan = secondFanParent.GetComponent<DeathZone>();
            secondFan.enemyAffected = false;
            secondFan.enemiesCanDodge = true;
            // The zone is set to player only, enemyAffected is turned off, enemies may dodge, and
            // Ferryman is listed as the one unaffected enemy type.
            secondFan.affected = AffectedSubjects.PlayerOnly;
            secondFan.unaffectedEnemyTypes = new EnemyType[] { EnemyType.Ferryman };

            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, checkpoint);
        }

        public static void BossRoom() {
            // Adds three Idols and three Mannequins to the boss wave. All are tied to the room's
            // Trigger arena and the existing firstWave activation, and each Idol then gets a fixed
            // target.
            Transform roomParent = GeneralFuncs.FindInactive("13 - Malicious Face Arena/13 Content");
            Transform enemyParent = roomParent.Find("Boss");

            ActivateArena mainArena = ArenaFuncs.GetArena(roomParent, "Trigger");
            ActivateNextWave firstWave = enemyParent.GetComponent<ActivateNextWave>();

            CheckPoint bossCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");

            // Don't activate the idols right away, only a portion of them
            ActivateNextWave threeFirstActivations = WaveFuncs.AddActivation(enemyParent, Array.Empty<Door>(), null, false, 1, null, false, true);
            // The three door-less activations are created with 1, 3 and 5. The loop below gives
            // each one exactly one Idol's mover, so each Idol rises with a different activation.
            ActivateNextWave threeSecondActivations = WaveFuncs.AddActivation(enemyParent, Array.Empty<Door>(), null, false, 3, null, false, true);
            ActivateNextWave threeThirdActivations = WaveFuncs.AddActivation(enemyParent, Array.Empty<Door>(), null, false, 5, null, false, true);
            ActivateNextWave[] threeActivations = new ActivateNextWave[] { threeFirstActivations, threeSecondActivations, threeThirdActivations };
            Idol[] bossIdols = new Idol[] { };
            // Each pass spawns an Idol at (202, 42.5, 416) and appends its Idol component to
            // bossIdols, so index i matches threeActivations[i]. It also adds an inactive mover
            // that lifts the Idol's Y to 52.5, 10 units up. The spawned enemy must carry an Idol,
            // or bossIdols gets a null entry.
            for (int i = 0; i < 3; i++) {
                ActivateNextWave threeActivation = threeActivations[i];
                NemesisEnemy tempIdol = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Idol"], new Vector3(202, 42.5f, 416), GeneralFuncs.Quat_0, new ActivateNextWave[] { firstWave }, new ActivateArena[] { mainArena });
                Util.ArrayAdd(ref bossIdols, tempIdol.eid.idol);
                GameObject idolMoverObj = GeneralFuncs.MakeEmpty(enemyParent, "IdolMover");
                idolMoverObj.SetActive(false);
                EnemyFuncs.AddMover(idolMoverObj, tempIdol.transform, 20).MoveXYZ(false, true, false).TargetXYZ(0, 52.5f, 0);
                Util.ArrayAdd(ref threeActivation.toActivate, idolMoverObj);
            }

            ArenaFuncs.SetArenaDelay(mainArena, 0);

            // The main Mannequin stands at x 202, z 408.5. The left and right ones sit 7.5 units
            // to either side on x (209.5 and 194.5) and 4.5 units further along z, at 413.
            NemesisEnemy mainBoss = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mannequin"], new Vector3(202, 53.2f, 408.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { firstWave }, new ActivateArena[] { mainArena });
            NemesisEnemy leftBoss = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mannequin"], new Vector3(209.5f, 53.2f, 413f), GeneralFuncs.Quat_0, new ActivateNextWave[] { firstWave }, new ActivateArena[] { mainArena });
            NemesisEnemy rightBoss = EnemyFuncs.AddEnemy(enemyParent, LevelAssets.Enemies["Mannequin"], new Vector3(194.5f, 53.2f, 413f), GeneralFuncs.Quat_0, new ActivateNextWave[] { firstWave }, new ActivateArena[] { mainArena });

            // Targets can only be set once the Mannequins exist. Idol 0, moved by the activation
            // created with 1, is pointed at leftBoss, and Idol 1 at mainBoss. Idol 2 is pointed at
            // the existing Spider/Body enemy, which must have an EnemyIdentifier or the line
            // throws.
            bossIdols[0].overrideTarget = leftBoss.eid;
            bossIdols[1].overrideTarget = mainBoss.eid;
            bossIdols[2].overrideTarget = enemyParent.Find("Spider/Body").GetComponent<EnemyIdentifier>();
            
            // The boss room's parent is registered with Checkpoint (2).
            CheckpointFuncs.UpdateRoomInCheckpoint(roomParent.parent, bossCheckpoint);
        }

        /// <summary>
        /// Four thresholds per category. Kill and style thresholds rise from the first entry to the
        /// last, while time thresholds fall, from 420 to 230.
        /// </summary>
        public static int[] killRanks = new int[] { 24, 31, 45, 65 };
        public static int[] styleRanks = new int[] { 8500, 12500, 16000, 18500 };
        public static int[] timeRanks = new int[] { 420, 340, 280, 230 };
    }
}
