/*
 * On Awake, passes this arena status to a sibling ActivateArena component, but only when that
 * component has none assigned, so an existing status is kept.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class ArenaStatusNotInParent : MonoBehaviour
    {
        public ArenaStatus astat = null;
        public void Awake()
        {
            ActivateArena activateArena = GetComponent<ActivateArena>();
            if (activateArena != null && activateArena.astat == null)
                activateArena.astat = astat;
        }
    }
}
