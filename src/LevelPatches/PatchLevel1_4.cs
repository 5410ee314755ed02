/*
 * Rebuilds the V2 arena encounter and places a commentary terminal, then refreshes checkpoint room
 * data. BossRoom adds three waves and five enemies, and chains them through activators: the
 * existing door trigger enables the first Idol, and a second activator on that trigger enables
 * VITTU, a second Idol, a Virtue and a delay changer. VITTU is registered with idolWave and
 * ultraVirtueWave. Those waves enable movers that lift the Idols and an enrager object that runs
 * OnVittuDeath.
 */
using BillionNemesis.Func;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace BillionNemesis.LevelPatches
{
    public static class PatchLevel1_4
    {
        /// <summary>
        /// Each array holds four thresholds. Kill and style values rise from one entry to the next,
        /// while time values fall.
        /// </summary>
        public static int[] killRanks = new[] { 1, 2, 3, 4 };
        public static int[] styleRanks = new[] { 800, 1300, 1700, 2000 };
        public static int[] timeRanks = new[] { 400, 280, 190, 130 };

        public static void Patch()
        {
            BossRoom();
            SlabTerminal();
            // Runs after both patches, so the checkpoint update includes the objects they added.
            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }

        public static void BossRoom()
        {
            Transform bossFightParent = GeneralFuncs.FindInactive("V2 - Arena/V2 Stuff");
            Transform bossFightDoorTrigger = GeneralFuncs.FindInactive("V2 - Arena/V2 Stuff/Door/Cube");

            ActivateNextWave idolWave = WaveFuncs.AddActivation(bossFightParent, new Door[] { }, null, false, 0, null, false, true);
            ActivateNextWave ultraVirtueWave = WaveFuncs.AddActivation(bossFightParent, new Door[] { }, null, false, 1, null, false, true);
            ActivateNextWave killWave = WaveFuncs.AddActivation(bossFightParent, new Door[] { }, null, true, 5, null, false, false);

            // This Idol and bossFightIdol2 spawn at the same point, and each is later raised by
            // its own mover.
            NemesisEnemy bossFightIdol1 = EnemyFuncs.AddEnemy(bossFightParent, LevelAssets.Enemies["Idol"], new Vector3(0, -32, 612), GeneralFuncs.Quat_180, new[] { ultraVirtueWave }, new ActivateArena[] { }, true, false);
            // Wraps the arena's existing V2 child instead of spawning a new enemy.
            NemesisEnemy bossFightV2 = new NemesisEnemy(bossFightParent.Find("V2"));
            bossFightV2.gameObject.AddComponent<CommonBoss>().bossVersion = true;
            EnemyFuncs.AddDontEnrage(bossFightV2);

            NemesisEnemy bossFightVittu = EnemyFuncs.AddEnemy(bossFightParent, LevelAssets.Enemies["V2"], new Vector3(0, -19, 640), GeneralFuncs.Quat_180, new[] { idolWave, ultraVirtueWave }, new ActivateArena[] { }, true, true);
            EnemyFuncs.SetEnemyName(bossFightVittu, "VITTU");

            NemesisEnemy bossFightIdol2 = EnemyFuncs.AddEnemy(bossFightParent, LevelAssets.Enemies["Idol"], new Vector3(0, -32, 612), GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { }, true, false);
            NemesisEnemy bossFightVirtue3 = EnemyFuncs.AddEnemy(bossFightParent, LevelAssets.Enemies["Virtue"], new Vector3(0, 7, 642), GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { }, true, false);
            EnemyFuncs.AddDontEnrage(bossFightVirtue3);

            // Each Idol is bound to one target: the first to the arena's V2 and the second to the
            // Virtue.
            EnemyFuncs.SetIdolTarget(bossFightV2, bossFightIdol1, true);
            EnemyFuncs.SetIdolTarget(bossFightVirtue3, bossFightIdol2, true);

            EnemyFuncs.AddStopper(bossFightVirtue3, true, true, true);

            GameObject bossFightIdolMover = GeneralFuncs.MakeEmpty(bossFightParent, "IdolV2Mover");
            bossFightIdolMover.SetActive(false);
            // Only the Y flag is set, so the Idol moves straight up from y -32 toward -22, a rise
            // of 10 units.
            EnemyFuncs.AddMover(bossFightIdolMover, bossFightIdol1.transform, 20).MoveXYZ(false, true, false).TargetXYZ(0, -22, 0);

            GameObject vittuEnrager = GeneralFuncs.MakeEmpty(bossFightParent.root, "VirtueEnrager");
            vittuEnrager.SetActive(false);
            var action = vittuEnrager.AddComponent<ActionOnEnable>();
            // With oneTime off, the listener can fire again if the object is re-enabled.
            action.oneTime = false;
            action.enableEvent.AddListener(OnVittuDeath);

            // When idolWave fires, enabling vittuEnrager triggers ActionOnEnable, which calls
            // OnVittuDeath.
            Util.ArrayAdd(ref idolWave.toActivate, new[] { bossFightIdolMover, vittuEnrager });

            GameObject bossFightVirtueMover = GeneralFuncs.MakeEmpty(bossFightParent, "IdolVirtueMover");
            bossFightVirtueMover.SetActive(false);
            EnemyFuncs.AddMover(bossFightVirtueMover, bossFightIdol2.transform, 20).MoveXYZ(false, true, false).TargetXYZ(0, -22, 0);

            Util.ArrayAdd(ref ultraVirtueWave.toActivate, bossFightVirtueMover);

            var doorTriggerActivator = bossFightDoorTrigger.GetComponent<ObjectActivator>();
            // Appends to the trigger's existing activator, so entering the door also spawns the
            // first Idol.
            Util.ArrayAdd(ref doorTriggerActivator.events.toActivateObjects, bossFightIdol1.gameObject);

            GameObject delayChanger = GeneralFuncs.MakeEmpty(bossFightParent.root, "DelayChanger");
            delayChanger.SetActive(false);
            var delayAction = delayChanger.AddComponent<ActionOnEnable>();
            // The delay changer starts every VariableDelay tagged "V2Delay" once bossTrigger
            // enables it.
            delayAction.enableEvent.AddListener(() => VariableDelay.ActivateAll("V2Delay"));

            ObjectActivator bossTrigger = ObjectActivatorFuncs.AddObjectActivator(bossFightDoorTrigger.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(new[] { bossFightVittu.gameObject, bossFightIdol2.gameObject, bossFightVirtue3.gameObject, delayChanger }), 7f, true, false, false, null);
            // Registers bossTrigger under "V2Delay" with 1.25 seconds, the key the delay changer
            // activates.
            GeneralFuncs.AddVariableDelay(bossTrigger, "V2Delay", 1.25f);
        }

        public static void OnVittuDeath()
        {
            // Inactive objects are excluded, so only DontEnrage components on active enemies are
            // found.
            var dontEnrages = UnityEngine.Object.FindObjectsByType<DontEnrage>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
            foreach (var dontEnrage in dontEnrages)
            {
                dontEnrage.enabled = false;
                // Every match has its DontEnrage disabled, but only objects with a Drone component
                // get an explicit Enrage call.
                dontEnrage.GetComponent<Drone>()?.Enrage();
            }
        }

        public static void SlabTerminal()
        {
            Transform super = GeneralFuncs.FindInactive("3DL - Super Door/3DL Nonstuff");
            string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 9:</color>\r\n<align=\"justified\">Enemies sometimes have small behavioural changes. The most common one is preventing the enemy from moving or dashing, but there are rarer ones like making enemies teleport when they go past a certain point in space, or forcing a Power to stay within a specific distance of you\r\n\r\nThis level also has another enemy change that hasn't appeared up until now";
            // The z coordinate works out to 610 − 126.25 = 483.75.
            ObjectFuncs.PlaceTerminalTestament(super, text, new Vector3(-53.75f, 0, 610f - 126.25f), Quaternion.Euler(0, 20, 180), false, 0.02f, 1, TextAlignmentOptions.Center);
        }
    }
}
