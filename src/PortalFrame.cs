/*
 * Plain holder for four entry objects and four exit objects, one per side. The setters replace a
 * whole side at once. EntryAll and ExitAll build a new array on every read in up, down, left,
 * right order, with any unset slot left as null.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class PortalFrame
    {
        public GameObject entryUp;
        public GameObject entryDown;
        public GameObject entryLeft;
        public GameObject entryRight;

        public GameObject exitUp;
        public GameObject exitDown;
        public GameObject exitLeft;
        public GameObject exitRight;

        public GameObject[] EntryAll => [entryUp, entryDown, entryLeft, entryRight];
        public GameObject[] ExitAll => [exitUp, exitDown, exitLeft, exitRight];

        public void SetEntry(GameObject entryUp, GameObject entryDown, GameObject entryLeft, GameObject entryRight)
        {
            this.entryUp = entryUp;
            this.entryDown = entryDown;
            this.entryLeft = entryLeft;
            this.entryRight = entryRight;
        }

        public void SetExit(GameObject exitUp, GameObject exitDown, GameObject exitLeft, GameObject exitRight)
        {
            this.exitUp = exitUp;
            this.exitDown = exitDown;
            this.exitLeft = exitLeft;
            this.exitRight = exitRight;
        }
    }
}
