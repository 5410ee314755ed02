/*
 * On enable, writes a value into a shared arena status, either adding to it or replacing it. In
 * one-time mode this happens once; otherwise the object disables itself after each write, so it
 * must be re-enabled to apply again.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class ArenaStatusUpdater : MonoBehaviour
    {
        public int statusValue = 1;
        public bool isAdditive = false;
        public ArenaStatus arenaStatus = null;
        public bool oneTime = true;
        public bool activated = false;
        public void OnEnable()
        {
            if (arenaStatus == null)
            {
                return;
            }
            if (oneTime && activated)
            {
                return;
            }
            // With currentStatus 2 and statusValue 1, additive mode gives 3 and replacing gives 1.
            if (isAdditive)
                arenaStatus.currentStatus += statusValue;
            else
                arenaStatus.currentStatus = statusValue;
            activated = true;
            if (!oneTime)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
