/*
 * Fires the configured event each time the object is enabled. In one-time mode it fires only on
 * the first enable; otherwise it fires and then switches its own object off, so a later re-enable
 * fires it again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BillionNemesis
{
    public class ActionOnEnable : MonoBehaviour
    {
        public UnityEvent enableEvent = new UnityEvent();
        public bool activated = false;
        public bool oneTime = true;
        public void OnEnable()
        {
            if (oneTime && activated)
            {
                return;
            }
            enableEvent?.Invoke();
            activated = true;
            if (!oneTime)
            {
                gameObject.SetActive(value: false);
            }
        }
    }
}
