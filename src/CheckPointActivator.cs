/*
 * When enabled, resets the assigned checkpoint's activated flag, clears its forced-off and
 * invisible states, then activates it.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class CheckPointActivator : MonoBehaviour
    {
        public CheckPoint checkpoint;

        public void OnEnable()
        {
            if (checkpoint == null)
                return;
            checkpoint.activated = false;
            checkpoint.SetForceOff(false);
            checkpoint.SetInvisibility(false);
            checkpoint.ActivateCheckPoint();
        }
    }
}
