/*
 * Starts the shared cyan recolor coroutine, disables chandeliers and updates checkpoint rooms; the
 * coroutine waits 0.1 seconds, so the checkpoint update runs before the recolor.
 */
using BillionNemesis.Func;
using HarmonyLib;
using SpawnerArmExtras;
using System;
using UnityEngine;
using static UnityEngine.Object;

namespace BillionNemesis.LevelPatches {
    public static class PatchLevel6_2 {
        public static void Patch() {
            NewMovement.Instance.StartCoroutine(PatchLevel6_1.RecolorAllCyanDelayed());
            GeneralFuncs.DisableChandeliers();

            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }
    }
}
