/*
 * On each physics tick, forces the assigned checkpoint off, invisible and unteleportable, and
 * skips this once its forced-off flag is already set.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class CheckPointConstantOff : MonoBehaviour
    {
        public CheckPoint checkpoint;

        public void FixedUpdate()
        {
            if (checkpoint == null || checkpoint.forceOff)
                return;
            checkpoint.SetForceOff(true);
            checkpoint.SetInvisibility(true);
            checkpoint.unteleportable = true;
        }
    }
}
