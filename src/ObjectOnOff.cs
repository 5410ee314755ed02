/*
 * Builds a pair of inactive empty objects under the room, named with the activator name plus On
 * and Off. Each is given an object activator built from the target objects, and neither does
 * anything until something enables it.
 */
using System;
using UnityEngine;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.ObjectActivatorFuncs;

namespace BillionNemesis
{
    public class ObjectOnOff
    {
        public GameObject[] toActivate;
        public GameObject on;
        public GameObject off;

        public ObjectOnOff(Transform roomTransform, string activatorName, params GameObject[] toActivate)
        {
            this.toActivate = toActivate;
            on = CreateOnObject(roomTransform, activatorName, toActivate);
            off = CreateOffObject(roomTransform, activatorName, toActivate);
        }

        public static GameObject CreateOnObject(Transform roomTransform, string activatorName, GameObject[] toActivate)
        {
            var go = MakeEmpty(roomTransform, activatorName + " On");
            go.SetActive(false);

            // The On event takes the targets in its first list and only itself in the second.
            go.AddObjectActivator(MakeUltrakillEvent(toActivate, [go]), 0f, false, true, true);
            return go;
        }

        public static GameObject CreateOffObject(Transform roomTransform, string activatorName, GameObject[] toActivate)
        {
            var go = MakeEmpty(roomTransform, activatorName + " Off");
            go.SetActive(false);

            // The Off event has no first list. The spread puts every target and then the Off
            // object itself into the second list.
            go.AddObjectActivator(MakeUltrakillEvent(null, [.. toActivate, go]), 0f, false, true, true);
            return go;
        }
    }
}
