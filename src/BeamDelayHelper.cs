using UnityEngine;

namespace BillionNemesis
{
    /// <summary>
    /// Shortens an ObjectActivator delay by a set time, only once.
    /// </summary>
    public class BeamDelayHelper : MonoBehaviour
    {
        // Self explanatory, whatever duration this is,
        // it will subtract the ExplosionWaveKnockBeam's charge up time by this
        public float chargeUpTimeToSubtract = 0f;
        // To make sure the delay isn't subtracted twice
        public bool subtracted = false;
        // The object activator to infect
        public ObjectActivator objectActivator = null;
        public void Subtract(){
            if (subtracted)
                return;
            // The delay can drop below zero if the subtracted time exceeds it.
            objectActivator.delay -= chargeUpTimeToSubtract;
            subtracted = true;
        }
    }
}
