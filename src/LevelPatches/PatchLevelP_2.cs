/*
 * Places a text terminal in the first room and deactivates thin objects high in the intro. It then
 * reuses the 6-1 cyan recolor, disables chandeliers and updates checkpoint rooms.
 */
using BillionNemesis.Func;
using HarmonyLib;
using SpawnerArmExtras;
using System;
using TMPro;
using UnityEngine;
using static UnityEngine.Object;

namespace BillionNemesis.LevelPatches {
    public static class PatchLevelP_2 {
        public static void Patch() {
            TerminalWarning();
            RemoveSkyWindows();

            NewMovement.Instance.StartCoroutine(PatchLevel6_1.RecolorAllCyanDelayed());
            GeneralFuncs.DisableChandeliers();

            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }
        public static void TerminalWarning() {
            Transform locationOfFirstTerminal = GeneralFuncs.FindInactive("Prime FirstRoom/Room");

            string message = "This level is an homage to Pain Atrophy by Quenwick, the Reprise levels by Harlow & Tessen, and Novakaizo by Dravelle. They've definitely influenced Billion Nemesis along the way, and I might not have started making this mod in the first place if it weren't for those levels.\r\n\r\nThey've given me an experience not many other levels have done, and they deserve to be recognized for that";

            ObjectFuncs.PlaceTerminalPrime(locationOfFirstTerminal, message, new Vector3(-9, -2, -40.5f), Quaternion.Euler(0, 90, 180));
        }
        public static void RemoveSkyWindows() {
            Transform intro = GeneralFuncs.FindInactive("Intro");
            // Passing true includes inactive children as well as the intro transform itself.
            Transform[] candidates = intro.GetComponentsInChildren<Transform>(true);
            foreach (Transform candidate in candidates) {
                // Only transforms at height 137.75 or above are considered; lower ones are left
                // alone.
                if (candidate.position.y < 137.75f) continue;
                // Hidden only when x scale is exactly 1 and y and z are both below 1. For example,
                // scale (1, 0.5, 0.5) at height 140 is hidden, while (1, 1, 0.5) stays active.
                if (candidate.localScale.x == 1 && candidate.localScale.y < 1 && candidate.localScale.z < 1) candidate.gameObject.SetActive(false);
            }
            // This top piece is hidden by its path, whatever its height or scale.
            GeneralFuncs.FindInactive("Intro/1 - Opening Street/Decorations/SoulTube/Top").gameObject.SetActive(false);
        }


    }
}
