/*
 * After an initial delay, pins the parent portal's height each frame to the player's height plus
 * an offset, and slides that offset from startHeightOffset to endHeightOffset. The objects fire
 * once as the offset passes zero, and the portal is blocked once the end offset is reached.
 */
using ULTRAKILL.Portal;
using UnityEngine;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.PortalFuncs;

namespace BillionNemesis
{
    public class PortalSweep : MonoBehaviour
    {
        public Portal portal;

        public float delay = 1f;
        public float delayCurrent = 0f;
        public float speed = 30f;
        public float startHeightOffset = 30f;
        public float endHeightOffset = -30f;
        public float heightOffsetCurrent = 0f;

        public GameObject[] activateOnTravel = [];

        public bool activated = false;

        public void Start()
        {
            heightOffsetCurrent = startHeightOffset;
            portal = transform.parent.GetComponent<Portal>();
        }

        public void Update()
        {
            delayCurrent += Time.deltaTime;
            if (delayCurrent < delay) return;

            portal.transform.position = new(portal.transform.position.x, MonoSingleton<NewMovement>.Instance.transform.position.y + heightOffsetCurrent, portal.transform.position.z);
            // With the defaults the offset covers 60 units at 30 units per second, reaching zero
            // after 1 s and the end after 2 s. MoveTowards returns the target exactly, so the
            // equality test below holds.
            heightOffsetCurrent = Mathf.MoveTowards(heightOffsetCurrent, endHeightOffset, speed * Time.deltaTime);

            // On the frame the objects fire, the block branch is skipped. Blocking then repeats
            // every frame while the offset sits at its end.
            if (heightOffsetCurrent <= 0f && !activated)
            {
                ActivateObjects();
            }
            else if (heightOffsetCurrent == endHeightOffset)
            {
                BlockPortal(portal);
            }
        }

        /// <summary>
        /// Restarts the sweep with no wait, because delayCurrent is set to delay. activated stays
        /// true, so the objects do not fire again.
        /// </summary>
        public void Reset()
        {
            heightOffsetCurrent = startHeightOffset;
            delayCurrent = delay;
        }

        public void ActivateObjects()
        {
            foreach (var toActivate in activateOnTravel) toActivate.SetActive(true);
            activated = true;
        }
    }
}
