/*
 * Locks the assigned door again on every physics tick while enabled, and unlocks it when disabled
 * unless unlockOnDisable is false.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class DoorConstantLocker : MonoBehaviour
    {
        public Door door;
        public bool unlockOnDisable = true;

        public void FixedUpdate()
        {
            if (door == null)
                return;
            if (!door.locked)
            {
                door.Lock();
            }
        }

        public void OnDisable()
        {
            if (door == null)
                return;
            if (!unlockOnDisable)
                return;
            door.Unlock();
        }
    }
}
