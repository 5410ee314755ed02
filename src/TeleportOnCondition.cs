/*
 * Moves an enemy's object when one of its conditions holds, checked every physics step while
 * processPassively is set. Each TeleportCondition is an AND of axis checks, which may have to hold
 * for some seconds in a row, plus a move vector. The vector is used as an offset, as an absolute
 * position, or as an absolute position on its nonzero axes only. Conditions added under a global
 * key are also filed in a static per-scene list, and a cloned enemy rebuilds copies of them in
 * Awake and retargets them onto itself.
 */
using BillionNemesis.Func;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BillionNemesis
{
    //   TELEPORT ON CONDITION CLASS   \\
    public class TeleportOnCondition : MonoBehaviour
    {
        public bool processPassively = false;
        public bool processIfEnemyDead = false;
        public bool onDeadcaught = true;
        /// <summary>
        /// When true, the first condition that passes decides the position, and later conditions
        /// aren't checked that step.
        /// </summary>
        public bool returnOnFirstSuccess = true;

        public TeleportCondition[] conditions = [];
        public EnemyIdentifier eid = null;
        public Enemy enemy = null;

        /// <summary>
        /// Conditions under a global key are shared by every instance with that key for the current
        /// scene, so clones receive copies of them in Awake.
        /// </summary>
        public int globalConditionKey = -1; // -1 = not global, every other int = enemy type

        /// <summary>
        /// Plugin.ResetSceneVariables clears this on every active scene change. The lists hold the
        /// very TeleportCondition objects that their instances added.
        /// </summary>
        public static Dictionary<int, List<TeleportCondition>> GlobalConditions = [];


        public void Configure(bool processPassively = true, bool processIfEnemyDead = false, bool onDeadcaught = true, bool returnOnFirstSuccess = true)
        {
            this.processPassively = processPassively;
            this.processIfEnemyDead = processIfEnemyDead;
            this.onDeadcaught = onDeadcaught;
            this.returnOnFirstSuccess = returnOnFirstSuccess;
        }

        public TeleportCondition AddCondition(Vector3 moveVector, bool isMoveVectorAbsolute = true, bool ignoreAbsoluteMoveVectorZeroAxes = false, float continuousTimeRequired = 0f)
        {
            var condition = new TeleportCondition(moveVector, isMoveVectorAbsolute, ignoreAbsoluteMoveVectorZeroAxes, continuousTimeRequired);
            Util.ArrayAdd(ref this.conditions, condition, -1);

            // With a global key, the same object also goes into the shared list, so axes added
            // later to the returned condition show up there as well.
            if (globalConditionKey != -1)
            {
                if (!GlobalConditions.ContainsKey(globalConditionKey)) GlobalConditions[globalConditionKey] = [];
                GlobalConditions[globalConditionKey].Add(condition);
            }

            return condition;
        }

        public void Awake()
        {
            eid = GetComponentInChildren<EnemyIdentifier>();
            enemy = GetComponentInChildren<Enemy>();

            // After AddComponent, globalConditionKey is still -1 during Awake, so nothing is
            // rebuilt. The rebuild matters for a cloned object, whose key field is already set
            // when Awake runs.
            ReaddConditionsToClonedEnemy();
        }

        public void ReaddConditionsToClonedEnemy()
        {
            bool canAdd = GlobalConditions.TryGetValue(globalConditionKey, out var list) && list != null && globalConditionKey != -1;
            if (!canAdd) return;

            // The clone gets its own copies, so retargeting them leaves the original's axes alone.
            foreach (var shared in list)
            {
                var condition = new TeleportCondition(shared.moveVector, shared.isMoveVectorAbsolute, shared.ignoreAbsoluteMoveVectorZeroAxes, shared.continuousTimeRequired);
                foreach (var tcA in shared.conditionAxes)
                    condition.AddAxis(tcA.checkTarget, tcA.axis, tcA.value, tcA.greater, tcA.orEqual, tcA.onlyIfStuck, tcA.onlyIfTerminalVelocity, tcA.useLastTargetPositionIfNull, tcA.canChangeTargetToPuppet);
                Util.ArrayAdd(ref this.conditions, condition, -1);
            }
            // Every axis in the array that allows it now checks this object, including axes on
            // conditions it already had.
            ChangeAxisTargetsToPuppet(this.conditions, this.transform);
        }

        public void Start()
        {
            SaveForPuppet();
        }

        /// <summary>
        /// Stores a disabled copy for the puppet form; the copy shares the same conditions array
        /// and eid, and never checks them itself.
        /// </summary>
        public void SaveForPuppet()
        {
            if (eid == null) return;

            // A holder named TeleportOnCondition already in activateOnDeath stops a second one
            // from being added.
            foreach (GameObject go in eid.activateOnDeath) if (go.name == "TeleportOnCondition") return;

            GameObject newGo = new GameObject("TeleportOnCondition");
            var teleport = newGo.AddComponent<TeleportOnCondition>();
            teleport.enabled = false;
            CopyValuesTo(teleport);

            Util.ArrayAdd(ref eid.activateOnDeath, newGo);
        }

        public void FixedUpdate()
        {
            // With processIfEnemyDead off, a missing or dead enemy stops all checks. With it on,
            // the conditions run whatever state the enemy is in.
            var skipCondition = !processIfEnemyDead && (eid == null || eid.dead);
            if (!processPassively || skipCondition) return;
            
            var moveTargetPosition = CheckConditions(this.transform.position, conditions, returnOnFirstSuccess);
            // An unchanged position means no condition moved the object, so the terminal velocity
            // timer is left as it is.
            if (this.transform.position == moveTargetPosition) return;

            this.transform.position = moveTargetPosition;

            if (enemy != null) enemy.terminalVelocityTimer = 0;
        }


        public static Vector3 CheckConditions(Vector3 moveTargetPosition, TeleportCondition[] conditions, bool returnOnFirstSuccess = true)
        {
            // CheckCondition updates timing state on every call. With returnOnFirstSuccess on,
            // conditions after the first success are not called that step and keep their old
            // timing. With it off, each success builds on the previous result, so two relative (0,
            // 5, 0) conditions raise the position by 10.
            foreach (var condition in conditions) if (condition != null && condition.CheckCondition())
            {
                moveTargetPosition = Teleport(condition, moveTargetPosition);
                if(returnOnFirstSuccess) return moveTargetPosition;
            }
            return moveTargetPosition;
        }

        public static Vector3 Teleport(TeleportCondition condition, Vector3 moveTargetPosition)
        {
            Vector3 moveVector = condition.moveVector;

            // Take moveVector (0, -10, 5) applied to position (3, 2, 1). Relative gives (3, -8,
            // 6). Absolute gives (0, -10, 5). Absolute with zero axes ignored keeps x and gives
            // (3, -10, 5).
            if (!condition.isMoveVectorAbsolute)
            {
                moveTargetPosition += moveVector;
                return moveTargetPosition;
            }

            if (!condition.ignoreAbsoluteMoveVectorZeroAxes)
            {
                moveTargetPosition = moveVector;
                return moveTargetPosition;
            }

            // In this mode an axis can't be set to exactly 0, because a zero component means keep
            // the current value.
            moveTargetPosition = new Vector3(
                moveVector.x != 0 ? moveVector.x : moveTargetPosition.x,
                moveVector.y != 0 ? moveVector.y : moveTargetPosition.y,
                moveVector.z != 0 ? moveVector.z : moveTargetPosition.z
                );
            return moveTargetPosition;
        }

        public static void ChangeAxisTargetsToPuppet(TeleportCondition[] conditions, Transform puppet)
        {
            foreach (var condition in conditions)
            {
                foreach (var axis in condition.conditionAxes)
                {
                    if (axis.canChangeTargetToPuppet) axis.checkTarget = puppet;
                }
            }
        }

        public void CopyValuesTo(TeleportOnCondition newTeleport)
        {
            newTeleport.Configure(processPassively, processIfEnemyDead, onDeadcaught, returnOnFirstSuccess);
            newTeleport.conditions = conditions;
            // globalConditionKey is not copied, so the stored copy stays at -1 and files nothing
            // in the shared lists.
            newTeleport.eid = eid;
        }
    }






    //   TELEPORT CONDITION CLASSES   \\
    public class TeleportCondition
    {
        /// <summary>
        /// Every non-null axis here must pass; an empty array goes straight to StartSuccess.
        /// </summary>
        public TeleportConditionAxis[] conditionAxes = [];
        public Vector3 moveVector = Vector3.zero;
        public bool isMoveVectorAbsolute = true;
        public bool ignoreAbsoluteMoveVectorZeroAxes = false;
        /// <summary>
        /// Seconds the axes must keep passing before Success is set; a value of 0 or less succeeds
        /// on the first pass.
        /// </summary>
        public float continuousTimeRequired = 0f;

        public bool Success { get; private set; } = false;
        public bool SemiSuccess { get; private set; } = false;
        public float SemiSuccessTime { get; private set; }

        public TeleportCondition(Vector3 moveVector, bool isMoveVectorAbsolute = true, bool ignoreAbsoluteMoveVectorZeroAxes = false, float continuousTimeRequired = 0f)
        {
            Success = false;
            this.moveVector = moveVector;
            this.isMoveVectorAbsolute = isMoveVectorAbsolute;
            this.ignoreAbsoluteMoveVectorZeroAxes = ignoreAbsoluteMoveVectorZeroAxes;
            this.continuousTimeRequired = continuousTimeRequired;
        }


        public TeleportConditionAxis AddAxis(Transform checkTarget, char axis = 'y', float value = -25, bool greater = false, bool orEqual = true, bool onlyIfStuck = false, bool onlyIfTerminalVelocity  = false, bool useLastTargetPositionIfNull = true, bool canChangeTargetToPuppet = true)
        {
            var tcA = new TeleportConditionAxis(checkTarget, axis, value, greater, orEqual, onlyIfStuck, onlyIfTerminalVelocity, useLastTargetPositionIfNull, canChangeTargetToPuppet);
            Util.ArrayAdd(ref conditionAxes, tcA, -1);
            return tcA;
        }

        public bool CheckCondition()
        {
            foreach (var tcA in conditionAxes) if (tcA != null)
            {
                if (!tcA.CheckAxis())
                {
                    // A single failing axis clears both flags, so a continuous run must start over
                    // from the next pass.
                    Success = false;
                    SemiSuccess = false;
                    return Success;
                }
            }
            StartSuccess();
            return Success;
        }

        public bool StartSuccess()
        {
            if (continuousTimeRequired <= 0f)
            {
                Success = true;
                return Success;
            }

            if (!SemiSuccess) SemiSuccessTime = Time.time;
            SemiSuccess = true;
            // A success of an earlier run does not carry over: each run needs its full time.
            Success = false;

            // For example, with 2 s required and a first pass at t = 10, passes at t = 11.5 return
            // false and a pass at t = 12 returns true and clears SemiSuccess. The pass after that
            // starts a new 2 s run.
            if (Time.time - SemiSuccessTime >= continuousTimeRequired)
            {
                Success = true;
                SemiSuccess = false;
            }
            return Success;
        }
    }
}
