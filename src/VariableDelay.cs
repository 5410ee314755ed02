/*
 * Named delays live in one static dictionary. ActivateAll finds every VariableDelay whose name
 * matches, inactive ones included, and copies that delay into its target, which may be an
 * ArenaDelay or an ObjectActivator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BillionNemesis
{
    public class VariableDelay : MonoBehaviour
    {
        public Component targetComponent = null;
        public string delayName = "";

        public static Dictionary<string, float> AllDelays = [];

        public void Activate()
        {
            // Other component types and null are left untouched. A name missing from AllDelays
            // throws KeyNotFoundException.
            switch (targetComponent)
            {
                case ArenaDelay arenaDelay:
                    arenaDelay.delay = AllDelays[delayName];
                    break;
                case ObjectActivator oa:
                    oa.delay = AllDelays[delayName];
                    break;
            }
        }

        public static void ActivateAll(string delayName)
        {
            var all = FindObjectsByType<VariableDelay>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var variableDealy in all)
            {
                if (variableDealy.delayName != delayName) continue;

                variableDealy.Activate();
            }
        }
    }
}
