/*
 * Holds a delay value and an ActivateNextWave target, and runs no logic itself.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class WaveDelay : MonoBehaviour
    {
        public float delay = 1f;
        public ActivateNextWave target = null;
    }
}
