/*
 * Ties a checkpoint's availability to this component. Enabling it clears the forced-off state and
 * resets activation, and disabling it forces the checkpoint off again.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class CheckPointTurnOn : MonoBehaviour
    {
        public CheckPoint checkpoint;

        public void OnEnable()
        {
            if (checkpoint == null)
                return;
            checkpoint.activated = false;
            checkpoint.SetForceOff(false);
        }

        public void OnDisable()
        {
            if (checkpoint == null)
                return;
            checkpoint.SetForceOff(true);
        }
    }
}
