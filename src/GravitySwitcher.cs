/*
 * When enabled, has the player's movement switch gravity to direction, unless a one-time switcher
 * already ran. A repeatable switcher disables its own object afterwards, so the next enable fires
 * again.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class GravitySwitcher : MonoBehaviour
    {
        public Vector3 direction = new(0f, -40f, 0f);
        public bool instant = false;
        public bool transformCamera = true;
        public bool oneTime = true;

        public bool activated = false;
        
        public void OnEnable()
        {
            if (activated && oneTime) return;

            MonoSingleton<NewMovement>.Instance?.SwitchGravity(direction, instant, transformCamera);

            activated = true;
            if (!oneTime) gameObject.SetActive(false);
        }
    }
}
