/*
 * After each FixedUpdate of a Power with this component, the Power is teleported if it is farther
 * from the player than distanceLimit. At the default 22.5, a Power 30 units away teleports and one
 * 20 units away does not.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class PowerStayClose : MonoBehaviour
    {
        public float distanceLimit = 22.5f;
    }
    

    [HarmonyPatch(typeof(Power), "FixedUpdate")]
    public static class PowerStayClosePatch
    {
        public static void Postfix(Power __instance)
        {
            PowerStayClose powerStayClose = __instance.GetComponent<PowerStayClose>();
            if (powerStayClose == null) return;

            if (Vector3.Distance(__instance.transform.position, NewMovement.Instance.transform.position) <= powerStayClose.distanceLimit) return;

            __instance.Teleport(true, false, false, false, false, true);
        }
    }
}
