/*
 * Glides a target transform toward fixed world coordinates on chosen axes, after an optional
 * delay. It is set up through the chained MoveXYZ and TargetXYZ calls. On Start it stores a
 * disabled copy of its settings in the enemy's activateOnDeath list. A prefix on
 * EnemyIdentifier.ProcessDeath removes the mover when removeOnDeath is set.
 */
using BillionNemesis.Func;
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class MoveTo : MonoBehaviour
    {
        public float speed = 20;
        public Transform targetTransform = null;
        public bool removeOnDeath = true;
        /// <summary>
        /// Seconds to wait before moving. The default -1 means no wait, since delayProgress starts
        /// at 0 and 0 &lt; -1 is false.
        /// </summary>
        public float delay = -1;
        public float delayProgress = 0;
        public bool moveX = true;
        public bool moveY = true;
        public bool moveZ = true;
        public float targetX = 0;
        public float targetY = 0;
        public float targetZ = 0;


        public MoveTo MoveXYZ(bool moveX = true, bool moveY = true, bool moveZ = true)
        {
            this.moveX = moveX;
            this.moveY = moveY;
            this.moveZ = moveZ;
            return this;
        }


        public MoveTo TargetXYZ(float targetX = 0, float targetY = 0, float targetZ = 0)
        {
            this.targetX = targetX;
            this.targetY = targetY;
            this.targetZ = targetZ;
            return this;
        }
            

        public void Update()
        {
            if (targetTransform == null) return;

            // wait
            if (delayProgress < delay)
            {
                delayProgress += Time.deltaTime;
                return;
            }

            Vector3 currentVector = targetTransform.position;

            // Each enabled axis steps toward its target by at most speed * deltaTime, without
            // overshooting. For example, speed 20 at 0.02 s per frame moves up to 0.4 units per
            // frame, so a 10-unit gap closes in 25 frames.
            targetTransform.position = new Vector3(
                moveX ? Mathf.MoveTowards(currentVector.x, targetX, (speed * Time.deltaTime)) : currentVector.x,
                moveY ? Mathf.MoveTowards(currentVector.y, targetY, (speed * Time.deltaTime)) : currentVector.y,
                moveZ ? Mathf.MoveTowards(currentVector.z, targetZ, (speed * Time.deltaTime)) : currentVector.z
                );
        }

        public void Start()
        {
            SaveForPuppet();
        }

        public void SaveForPuppet()
        {
            EnemyIdentifier eid = GetComponentInChildren<EnemyIdentifier>();

            if (eid == null) return;

            // If an object named MoveTo is already in activateOnDeath, no second copy is added for
            // the same enemy.
            foreach (GameObject go in eid.activateOnDeath) if (go.name == "MoveTo") return;

            GameObject newGo = new GameObject("MoveTo");
            var mover = newGo.AddComponent<MoveTo>();
            // The copy only holds the values; disabled, it never moves the target itself.
            mover.enabled = false;
            CopyValuesTo(mover);

            Util.ArrayAdd(ref eid.activateOnDeath, newGo);
        }


        public void CopyValuesTo(MoveTo newMover)
        {
            // The delay and delayProgress values are not copied, so the copy starts with no wait.
            newMover.speed = speed;
            newMover.targetTransform = targetTransform;
            newMover.removeOnDeath = removeOnDeath;
            newMover.MoveXYZ(moveX, moveY, moveZ);
            newMover.TargetXYZ(targetX, targetY, targetZ);
        }
    }


    // Remove on death
    [HarmonyPatch(typeof(EnemyIdentifier), "ProcessDeath")]
    public static class DeathPatch
    {
        public static void Prefix(EnemyIdentifier __instance)
        {
            // Only a MoveTo on the EnemyIdentifier's own object is removed here.
            MoveTo mover = __instance.GetComponent<MoveTo>();
            if (mover != null && mover.removeOnDeath)
            {
                Object.Destroy(mover);
            }
        }
    }
}
