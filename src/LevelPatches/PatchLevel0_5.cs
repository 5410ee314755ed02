/*
 * Rebuilds level 0-5's Cerberus arena with extra enemies and places two terminals in the Lava
 * Foundry, all on objects found by scene path even when inactive. Patch runs the three steps in
 * turn. BossRoom creates a "Nemesis Enemies" holder with its own activation, which each added
 * enemy names as its source. A death marker ties that activation to the arena's existing enemy
 * wave. Object activators under the two Cerberus statues switch on the added enemies and the idol
 * movers. The three public rank arrays are static fields.
 */
using System;
using UnityEngine;
using BepInEx;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using TMPro;

using static BillionNemesis.Func.ObjectFuncs;
using static BillionNemesis.Func.ObjectActivatorFuncs;
using static BillionNemesis.Func.WaveFuncs;
using static BillionNemesis.Func.EnemyFuncs;
using static BillionNemesis.Func.GeneralFuncs;

namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel0_5
    {
        /// <summary>
        /// The three steps look up separate scene paths and share no state, so their order only
        /// sets which objects are built first.
        /// </summary>
        public static void Patch() {
            BossRoom();
            LongPathTerminal();
            TheKilnTerminal();
        }

        /// <summary>
        /// Only runs correctly if the arena, its Enemies child and both StatueFake Cerberus objects
        /// exist at these paths, since none of the lookups is null-checked.
        /// </summary>
        public static void BossRoom()
        {
            Transform contents = FindInactive("4 - Cerberus Arena/4 Contents");
            Transform prehistoricParent = FindInactive("4 - Cerberus Arena/4 Contents/Enemies/StatueFake/Cerberus");
            Transform presentParent = FindInactive("4 - Cerberus Arena/4 Contents/Enemies/StatueFake (1)/Cerberus");

            // Every added enemy, mover and activation goes under this holder, so it is kept apart
            // from the arena's own Enemies child.
            Transform parent = MakeEmpty(contents, "Nemesis Enemies").transform;
            Transform avEnemies = contents.Find("Enemies");
            // Every ActivateNextWave on the existing wave is collected so the death marker can
            // link each one to the new spawner activation.
            ActivateNextWave[] bossEnemiesActivators = avEnemies.GetComponents<ActivateNextWave>();


            // This activation has no doors, no forward door and is not the last wave. It only
            // gates the enemies below, which all name it as their activator.
            ActivateNextWave spawner = Func.WaveFuncs.AddActivation(
                parent,
                doors: new Door[] { },
                doorForward: null,
                lastWave: false
            );

            // AV activation marker for Nemesis enemies
            AddDeathMarker(
                targetWave: avEnemies,
                anwActivator: spawner,
                bossEnemiesActivators
            );


            // Cast all basic shots
            NemesisEnemy mindflayerIdol = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["Idol"],
                new Vector3(194.5f, -16.5f, 384.5f),
                Quat_270,
                anwSources: new[] { spawner }
            );
            // Set above its idol on the same X (Y 1.0 over the idol's -16.5) and only Z differs by
            // 2.5, so the idol sits under it.
            NemesisEnemy mindflayer = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["Mindflayer"],
                new Vector3(194.5f, 1.0f, 382.0f),
                Quat_270,
                anwSources: new[] {spawner}
            );

            // Placed at Z 379.5, mirroring the Mindflayer idol at 384.5 on the other side of Z
            // 382.
            NemesisEnemy providenceIdol = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["Idol"],
                new Vector3(194.5f, -16.5f, 379.5f),
                Quat_270,
                anwSources: new[] {spawner}
            );
            NemesisEnemy providence = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["Providence"],
                new Vector3(194.5f, 30.0f, 382.0f),
                Quat_270,
                anwSources: new[] {spawner}
            );

            // The Providence gets stoppers for dashing, walking and teleporting, and is then
            // tipped 90 degrees on X, so it faces down at the idol beneath it.
            Func.EnemyFuncs.AddStopper(providence, stopDashing: true, stopWalking: true, stopTeleporting: true);
            // Set after the stoppers, replacing the Quat_270 it was spawned with by a pitch of 90
            // on X with the same 270 yaw.
            providence.transform.rotation = Quaternion.Euler(90, 270, 0);
            Func.EnemyFuncs.SetIdolTarget(mindflayer, mindflayerIdol);
            Func.EnemyFuncs.SetIdolTarget(providence, providenceIdol);
            // A speed of 9999 toward Providence's own spawn point, on all three axes, pins it
            // there, since the stoppers alone leave it free to drift.
            AddMover(providence.gameObject, providence.transform, 9999f)
                .MoveXYZ(true, true, true).TargetXYZ(194.5f, 30.0f, 382.0f);


            // Movers start inactive so the idols stay at Y -16.5 until something turns them on.
            GameObject mindflayerIdolMover = MakeEmpty(parent, "IdolMoverMindflayer");
            mindflayerIdolMover.SetActive(false);
            // Only Y is flagged, so the idol rises from -16.5 to -6.5, a lift of 10 units; the 0
            // targets for X and Z go with unflagged axes.
            AddMover(mindflayerIdolMover, mindflayerIdol.transform, 20f)
                .MoveXYZ(false, true, false).TargetXYZ(0f, -6.5f, 0f);

            GameObject providenceIdolMover = MakeEmpty(parent, "IdolMoverProvidence");
            providenceIdolMover.SetActive(false);
            AddMover(providenceIdolMover, providenceIdol.transform, 20f)
                .MoveXYZ(false, true, false).TargetXYZ(0f, -6.5f, 0f);

            NemesisEnemy eyeMaliciousIdol = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["Idol"],
                new Vector3(194.5f, -16.5f, 382f),
                Quat_270,
                anwSources: new[] {spawner}
            );
            // The third boss sits in the middle at Z 382, between the other two idol columns.
            NemesisEnemy eyeMalicious = Func.EnemyFuncs.AddEnemyNoTrigger(parent,
                LevelAssets.Enemies["EyeMalicious"],
                new Vector3(194.5f, 11.0f, 382.0f),
                Quat_270,
                anwSources: new[] { spawner }
            );

            Func.EnemyFuncs.SetIdolTarget(eyeMalicious, eyeMaliciousIdol);
            GameObject eyeMaliciousIdolMover = MakeEmpty(parent, "IdolMoverEyeMalicious");
            eyeMaliciousIdolMover.SetActive(false);
            AddMover(eyeMaliciousIdolMover, eyeMaliciousIdol.transform, 20f)
                .MoveXYZ(false, true, false).TargetXYZ(0f, -6.5f, 0f);

            // Adds a second activation to the existing wave that lists the Malicious Face idol
            // mover among its objects, so that idol can be lifted by this wave as well as by the
            // second statue's activator.
            Func.WaveFuncs.AddActivation(
                avEnemies,
                new Door[] { },
                null,
                false,
                2,
                new[] { eyeMaliciousIdolMover }
            );

            // BILLIONS
            GameObject spawner1 = MakeEmpty(prehistoricParent, "EnemySpawner");

            // Under the first statue's Cerberus, this activator brings in the Mindflayer and
            // Providence together with their idols, with no delay.
            Func.ObjectActivatorFuncs.AddObjectActivator(spawner1, MakeUltrakillEvent(
                    new GameObject[] {
                        mindflayer.gameObject,
                        mindflayerIdol.gameObject,
                        providence.gameObject,
                        providenceIdol.gameObject,
                    }
                ),
                delay: 0f
            );

            // The second statue lifts the two earlier idols by activating their movers and brings
            // in the Malicious Face with its idol.
            GameObject spawner2 = MakeEmpty(presentParent, "EnemySpawner");

            Func.ObjectActivatorFuncs.AddObjectActivator(spawner2, MakeUltrakillEvent(
                    new GameObject[] {
                        mindflayerIdolMover,
                        providenceIdolMover,
                        eyeMalicious.gameObject,
                        eyeMaliciousIdol.gameObject
                    }
                ),
                delay: 0f
            );
        }

        public static void LongPathTerminal() {
            Transform dangerPath = FindInactive("2 - Lava Foundry/DangerPath");

            // The message is rich text for TextMeshPro, using align, color, size, bold and italic
            // tags, so the text is shown formatted.
            string message = $@"<align=""center""><color=#ff00af>NEMESIS COMMENTARY 5:</color>
<align=""justified"">One of the reasons I started making this mod is because I felt a lack of levels that try to experiment with encounters. This also applies to the main campaign, since it has to be created with new players in mind and that places limits on what the devs can do

Even with some really good custom levels and the 2 encores currently released, I just felt the game needs more levels like that. And since making full custom levels would require a lot more effort and time, I decided that I'll just make the encounters without having to make the levels";

            // The X and Z rotations of 180 flip the terminal, and the Y rotation of 180 turns it
            // around.
            PlaceTerminalTestament(dangerPath, message, new Vector3(84f, -5, 435.5f), Quaternion.Euler(0, 180, 180));
        }

        public static void TheKilnTerminal() {
            Transform lavaFoundry = FindInactive("2 - Lava Foundry");

            string message = $@"The final boss of the <b>Prelude</b> in <i>ULTRAKILL</i> is:
<size=200%>Gabriel (First appearance)</size>

—————————————————
<size=150%><b>Where it happens</b></size>
• Level: <b>0-5 — The Kiln</b>
• This is the end of the Prelude and your first ""major boss moment""";

            // This terminal is placed on the Lava Foundry root rather than on the DangerPath
            // child, with a yaw of 270.
            PlaceTerminalPrime(lavaFoundry, message, new Vector3(132f, -6, 389.5f), Quaternion.Euler(0, 270, 180));
        }

        /// <summary>
        /// Each rank array holds four thresholds: kills and style rise from left to right, while
        /// time falls from 370 to 100.
        /// </summary>
        public static int[] killRanks = new int[] { 2, 4, 6, 8 };
        public static int[] styleRanks = new int[] { 3200, 5200, 6800, 8000 };
        public static int[] timeRanks = new int[] { 370, 250, 160, 100 };
    }
}
