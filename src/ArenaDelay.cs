/*
 * Holds a delay value and a target arena, with no behaviour of its own.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class ArenaDelay : MonoBehaviour
    {
        public float delay = 1f;
        public ActivateArena target = null;
    }
}
