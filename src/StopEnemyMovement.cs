/*
 * Lets a marker component turn off three kinds of enemy movement. Walking is stopped by turning
 * off the NavMeshAgent each physics step. Dashing and teleporting are stopped by Harmony prefixes
 * that skip the original method when CheckDash or CheckTeleport returns false. The prefixes use
 * priority 700, which is above Harmony's default, so they run before normal-priority prefixes. On
 * Start, a copy of the three flags is stored in the enemy's activateOnDeath list.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.AI;

namespace BillionNemesis
{
    public class StopEnemyMovement : MonoBehaviour
    {
        public bool stopWalking = true;
        public bool stopDashing = true;
        public bool stopTeleporting = true;

        public NavMeshAgent nma;

        public static bool CheckDash(Component __instance)
        {
            StopEnemyMovement stopper = __instance.GetComponent<StopEnemyMovement>();
            // A missing stopper gives null, and null == true is false, so an enemy without the
            // component moves normally. The same holds when the component is disabled.
            if (stopper?.enabled == true && stopper?.stopDashing == true) return false;
            return true;
        }

        public static bool CheckTeleport(Component __instance)
        {
            StopEnemyMovement stopper = __instance.GetComponent<StopEnemyMovement>();
            if (stopper?.enabled == true && stopper?.stopTeleporting == true) return false;
            return true;
        }


        public void Awake()
        {
            nma = GetComponent<NavMeshAgent>();
        }

        public void Start()
        {
            SaveForPuppet();
        }


        public void SaveForPuppet()
        {
            EnemyIdentifier eid = GetComponent<EnemyIdentifier>();

            if (eid == null) return;
            
            // A holder named StopEnemyMovement already in activateOnDeath means one was stored, so
            // none is added twice.
            foreach (GameObject go in eid.activateOnDeath) if (go.name == "StopEnemyMovement") return;

            GameObject newGo = new GameObject("StopEnemyMovement");
            var stopper = newGo.AddComponent<StopEnemyMovement>();
            CopyValuesTo(stopper);

            Util.ArrayAdd(ref eid.activateOnDeath, newGo);
        }


        public void FixedUpdate()
        {
            // This is checked every physics step, so an agent that something re-enables is turned
            // off again on the next step.
            if (stopWalking && nma != null && nma.enabled) nma.enabled = false;
        }


        public void CopyValuesTo(StopEnemyMovement newStopper)
        {
            newStopper.stopWalking = stopWalking;
            newStopper.stopDashing = stopDashing;
            newStopper.stopTeleporting = stopTeleporting;
        }
    }

    // BASIC ENEMY TYPES

    [HarmonyPatch(typeof(StatueBoss))]
    public static class CerberusMovementPatch
    {
        [HarmonyPatch(typeof(StatueBoss), "Tackle")]
        [HarmonyPriority(700)]
        [HarmonyPrefix]
        public static bool TacklePrefix(StatueBoss __instance)
        {
            bool result = StopEnemyMovement.CheckDash(__instance);           
            // A blocked tackle is replaced by another attack. The boss sets inAction, then throws
            // if its target plane position is at least 9 units away and stomps otherwise; for
            // example, 12 units throws and 5 units stomps. The original Tackle is skipped either
            // way.
            if (!result)
            {
                __instance.inAction = true;
                if (Vector3.Distance(__instance.transform.position, __instance.targetPlanePos) >= 9f)
                {
                    __instance.Throw();
                    return result;
                }
                __instance.Stomp();
            }

            return result;
        }
    }

    [HarmonyPatch(typeof(Drone))]
    public static class DroneMovementPatch
    {
        [HarmonyPatch(typeof(Drone), "Dodge", [typeof(Vector3)])]
        [HarmonyPriority(700)]
        [HarmonyPrefix]
        public static bool DodgePrefix(Drone __instance)
        {
            return StopEnemyMovement.CheckDash(__instance);
        }

        [HarmonyPatch(typeof(Drone), "ProcessTargeting")]
        [HarmonyPriority(700)]
        [HarmonyPrefix]
        public static bool ProcessTargetingPrefix(Drone __instance)
        {
            // ProcessTargeting is also blocked by the dash flag, so stopDashing alone stops the
            // drone's targeting step too.
            return StopEnemyMovement.CheckDash(__instance);
        }
    }

    // DLC ENEMY TYPES:

    [HarmonyPatch(typeof(MirrorReaper))]
    public static class MirrorReaperMovementPatch
    {
        /// <summary>
        /// Both Teleport overloads are patched, so neither the point version nor the parameterless
        /// one gets past stopTeleporting.
        /// </summary>
        [HarmonyPatch(typeof(MirrorReaper), "Teleport", [typeof(Vector3)])]
        [HarmonyPriority(700)]
        [HarmonyPrefix]
        public static bool TeleportVectorPrefix(Vector3 point, MirrorReaper __instance)
        {
            return StopEnemyMovement.CheckTeleport(__instance);
        }

        [HarmonyPatch(typeof(MirrorReaper), "Teleport", [])]
        [HarmonyPriority(700)]
        [HarmonyPrefix]
        public static bool TeleportPrefix(MirrorReaper __instance)
        {
            return StopEnemyMovement.CheckTeleport(__instance);
        }
    }
}
