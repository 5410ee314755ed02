/*
 * Holds a light reference. Light dimming skips a light that carries this component, enabled and
 * pointing at that same light.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class DontManipulateLight : MonoBehaviour
    {
        public Light targetLight;
    }
}
