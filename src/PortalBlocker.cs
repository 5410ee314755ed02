/*
 * On enable, looks up a portal by path and sets its entry and exit sides, as chosen by the flags,
 * to the unblock value. An unblock value of false blocks them.
 */
using BillionNemesis.Func;
using ULTRAKILL.Portal;
using UnityEngine;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.PortalFuncs;

namespace BillionNemesis
{
    public class PortalBlocker : MonoBehaviour
    {
        public bool unblock = false;

        public string portalPath = "Portal In";
        public bool entry = true;
        public bool exit = true;

        public void OnEnable()
        {
            Block(unblock);
        }

        public void Block(bool unblock = false)
        {
            // If the path finds nothing or the object has no Portal, null is passed on to the
            // setters.
            var portal = FindInactive(portalPath)?.GetComponent<Portal>();
            if (entry) SetPortalEntry(portal, unblock, unblock, true, true, true, true, true);
            if (exit) SetPortalExit(portal, unblock, unblock, true, true, true, true, true);
        }
    }
}
