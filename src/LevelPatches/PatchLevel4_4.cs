using BillionNemesis.Func;
using HarmonyLib;
using System;
using UnityEngine;
using BepInEx;
using static ActivateArena;

namespace BillionNemesis.LevelPatches {
    public static class PatchLevel4_4 {
        public static void Patch() {
            BossArenaAndPyramid();
            WhiplashTutorial();
            SisyphusTerminal();
            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }
        public static void BossArenaAndPyramid() {
            //Any triggers we add will be made here
            Transform bossArena = GeneralFuncs.FindInactive("7 - Boss Arena 1/7 Stuff");

            //Gets the first router arm (Their first form with one arm)
            Enemy v2 = GeneralFuncs.FindInactive("7 - Boss Arena 1/7 Stuff/Boss/V2 Green Arm").GetComponent<Enemy>();

            //Just making an empty game object so I don't have to component-hunt
            GameObject hazards = GeneralFuncs.MakeEmpty(bossArena, "Hazards 4-4");
            // Kept inactive so the hazards stay off until the boss activator below switches them
            // on; placing them before activation means they appear already in position.
            hazards.SetActive(false);

            //This is what moves everything to the correct position in the inspector. Quaternions are based experimentation because I can't seem to read the in-game UI
            hazards.transform.position = new Vector3(117.5f, 661f, 262.707f);
            hazards.transform.rotation = GeneralFuncs.Quat_0;

            // The component gets the first V2 so it can follow that fight; the pyramid hazards
            // below get the same reference.
            Hazards4_4 hazardsScript = hazards.AddComponent<Hazards4_4>();
            hazardsScript.v2 = v2;

            //Searching for the object activator in the first boss arena
            Transform firstBoss = bossArena.Find("Boss");

            // Hangs an activator on the boss object that turns the hazard holder on, with a zero
            // delay, so the hazards start with the first fight.
            ObjectActivatorFuncs.AddObjectActivator(firstBoss.gameObject,
                ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { hazards }), 0f, true, true, true);

            //Now this is to remove the hazards from exiting boss 1 (if you manage to beat him that is)
            ObjectActivator removeHazardsFrom1 = bossArena.Find("Wall (Broken)/Checkpoint Activator").GetComponent<ObjectActivator>();

            // The disable list may be null on this activator, and the add below needs an existing
            // array to grow.
            if (removeHazardsFrom1.events.toDisActivateObjects == null) {
                //To disable all objects I make new array when it doesn't exist in ultrakill event
                removeHazardsFrom1.events.toDisActivateObjects = Array.Empty<GameObject>();
            }

            //And here we go
            Util.ArrayAdd(ref removeHazardsFrom1.events.toDisActivateObjects, hazards);


            //Add object inside the pyramid
            GameObject hazardsPyramid = GeneralFuncs.MakeEmpty(bossArena, "Hazards Pyramid 4-4");
            // Inactive for the same reason as the arena hazards: only the second-version activator
            // below should reveal them.
            hazardsPyramid.SetActive(false);

            //This is what moves everything to the correct position in the inspector. Quaternions are based on experimentation because I can't seem to read the in-game UI
            hazardsPyramid.transform.position = new Vector3(180f, 610.875f, 1200f);
            hazardsPyramid.transform.rotation = GeneralFuncs.Quat_0;

            HazardsPyramid4_4 hazardsPyramidScript = hazardsPyramid.AddComponent<HazardsPyramid4_4>();
            hazardsPyramidScript.v2 = v2;

            //And just search for it like the others
            Transform v2Act = GeneralFuncs.FindInactive("7 - Boss Arena 1/7 Stuff/Boss/SecondVersionActivator");
            ObjectActivatorFuncs.AddObjectActivator(v2Act.gameObject,
                ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { hazardsPyramid }), 0f, true, true, true);
        }
        /// <summary>
        /// Empties the platform arena and its starting wave and puts three scripted enemies in
        /// their place, then arranges for the exit to open once that wave ends.
        /// </summary>
        public static void WhiplashTutorial() {
            Transform arena = GeneralFuncs.FindInactive("8 - Outro/8 Stuff/ArenaPlatform/Enemies");
            Transform activateNextWavePoint = arena;

            ActivateArena tutorialActivator = GeneralFuncs.FindInactive("8 - Outro/8 Stuff/ArenaPlatform/Enemies/Activate/TutorialMessage/Activate (1)").GetComponent<ActivateArena>();
            ActivateArena platformActivator = GeneralFuncs.FindInactive("8 - Outro/8 Stuff/ArenaPlatform/Enemies/PlatformerActivator").GetComponent<ActivateArena>();
            ActivateArena[] activators = { tutorialActivator, platformActivator };

            //Delete all enemies from 1st activate arena
            ActivateNextWave startWave = activateNextWavePoint.GetComponent<ActivateNextWave>();

            // Both activators and the wave are cleared so that no stock enemy spawns alongside the
            // new ones. An enemy count of zero, with this marked as the last wave, means the added
            // enemies alone decide when it ends.
            tutorialActivator.enemies = Array.Empty<GameObject>();
            platformActivator.enemies = Array.Empty<GameObject>();
            startWave.enemyCount = 0;
            startWave.nextEnemies = Array.Empty<GameObject>();
            startWave.lastWave = true;

            //And now add tutorial enemies
            EnemyFuncs.AddEnemy(activateNextWavePoint, LevelAssets.Enemies["FuchsiaUp"], new Vector3(1025, 283.5f, 343.2f), Quaternion.Euler(0, 50.5f, 0), new ActivateNextWave[] { startWave }, activators);
            // Each added enemy is registered with the same wave and both activators, so either
            // trigger spawns it and each death counts toward the wave.
            NemesisEnemy idol = EnemyFuncs.AddEnemy(activateNextWavePoint, LevelAssets.Enemies["Idol"], new Vector3(1030f, 278, 347.5f), GeneralFuncs.Quat_45, new ActivateNextWave[] { startWave }, activators);
            NemesisEnemy wt = EnemyFuncs.AddEnemy(activateNextWavePoint, LevelAssets.Enemies["Watchtower"], new Vector3(1019.5f, 278.5f, 333), GeneralFuncs.Quat_0, new ActivateNextWave[] { startWave }, activators);
            // The idol is linked to the watchtower, so the watchtower stays protected until the
            // idol is killed.
            EnemyFuncs.SetIdolTarget(wt, idol);

            //Make an empty
            GameObject raiser = GeneralFuncs.MakeEmpty(arena.root, "Exit Raiser");
            // Kept inactive so its enable handler runs only when the wave's activate list switches
            // it on.
            raiser.SetActive(false);

            //Add components to said empty
            ActionOnEnable raiserEnable = raiser.AddComponent<ActionOnEnable>();
            raiserEnable.enableEvent.AddListener(RaiseExit);
            // Not one-time, so the exit raise can fire again if the raiser is turned off and back
            // on, for example after a checkpoint restart.
            raiserEnable.oneTime = false;

            //Make the spider die even if he isn't active
            GeneralFuncs.FindInactive("8 - Outro/8 Stuff/ArenaPlatform/Enemies/Spider/Body").GetOrAddComponent<Marker>();

            //Now put our raiser in the activate arena
            Util.ArrayAdd(ref startWave.toActivate, raiser.gameObject);
        }
        /// <summary>
        /// Kills every marked enemy under the outro whose grandparent is active in the hierarchy;
        /// marked ones inside inactive groups are left alone. A missing parent or grandparent
        /// counts as inactive.
        /// </summary>
        public static void RaiseExit() {
            //No-one exits until I say so (and also you join the battle)
            Transform tennisCourt = GeneralFuncs.FindInactive("8 - Outro");
            Marker[] enms = tennisCourt.GetComponentsInChildren<Marker>(true);
            foreach (Marker enm in enms) {
                bool isActive = enm.transform.parent?.parent?.gameObject.activeInHierarchy ?? false;
                if (isActive)
                    enm.GetComponent<EnemyIdentifier>().onDeath?.Invoke();
            }
        }


        public static void SisyphusTerminal() {
            //Huh, that was more simple than expected

            //I won't bother making echo terminals, the other levels will do that for me
            Transform firstChambers = GeneralFuncs.FindInactive("1 - First Chambers/1 Nonstuff");

            string message = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 19:</color>\r\n<align=\"justified\">Fuchsias and Shockwave Shufflers both act as environmental hazards. Their attacks being magenta requires you to pay more attention to them in order to stay alive. Despite there not being as many diverse use cases for Fuchsia's lasers, their melee attack provides some interaction and can be used to quickly gain velocity in a specific direction";

            ObjectFuncs.PlaceTerminalTestament(firstChambers, message,
                 new Vector3(1, 381.5f, 604.5f), Quaternion.Euler(0, 180, 180));
        }

        /// <summary>
        /// Rank thresholds in ascending rank order: kills and style go up while the time limits go
        /// down, for example 410 down to 170.
        /// </summary>
        public static int[] killRanks = new int[] { 1, 1, 2, 4 };
        public static int[] styleRanks = new int[] { 550, 1200, 1950, 2500 };
        public static int[] timeRanks = new int[] { 410, 310, 230, 170 };
    }
}
