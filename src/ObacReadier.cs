/*
 * On enable, sets the linked check's readyToActivate to makeReady. If undoOnDisable is set,
 * disabling writes the opposite value instead of restoring the earlier one. A missing link is
 * ignored.
 */
using UnityEngine;
using HarmonyLib;

namespace BillionNemesis
{
    public class ObacReadier : MonoBehaviour
    {
        public ObjectActivationCheck obac;
        public bool makeReady = true;
        public bool undoOnDisable = false;

        public void OnEnable()
        {
            if (obac == null) return;
            obac.readyToActivate = makeReady;
        }

        public void OnDisable()
        {
            if (undoOnDisable)
            {
                if (obac == null) return;
                obac.readyToActivate = !makeReady;
            }
        }
    }
}
