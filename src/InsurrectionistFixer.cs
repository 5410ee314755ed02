/*
 * Raises the Sisyphus start pose 7.5 units while its attack type is SlamBoulder and lowers it by
 * the same amount afterwards. The postfix on Sisyphus.Start attaches the fixer only while
 * Util.IsPatched is true.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class InsurrectionistFixer : MonoBehaviour
    {
        public Sisyphus sisyphus;

        /// <summary>
        /// The two flags make each move happen once per slam, so the pose never drifts: it is
        /// raised once on entering SlamBoulder and lowered once after leaving it.
        /// </summary>
        public bool movedBoulderUp = false;
        public bool movedBoulderDown = false;


        public void Awake()
        {
            sisyphus = GetComponent<Sisyphus>();
        }

        public void Update()
        {
            if (sisyphus == null) return;

            if (sisyphus.m_AttackType == Sisyphus.AttackType.SlamBoulder)
            {
                if (movedBoulderUp) return;

                sisyphus.m_StartPose.position += 7.5f * Vector3.up;
                movedBoulderUp = true;
                movedBoulderDown = false;
                return;
            }
            
            // Lowering needs a prior raise, so a fixer that never saw a slam leaves the pose
            // alone.
            if (movedBoulderDown || !movedBoulderUp) return;
        
            sisyphus.m_StartPose.position -= 7.5f * Vector3.up;
            movedBoulderUp = false;
            movedBoulderDown = true;
        }
    }


    [HarmonyPatch(typeof(Sisyphus), "Start")]
    public static class InsurrectionistFixerPatch
    {
        public static void Postfix(Sisyphus __instance)
        {
            if (!Util.IsPatched) return;

            __instance.GetOrAddComponent<InsurrectionistFixer>();
        }
    }
}
