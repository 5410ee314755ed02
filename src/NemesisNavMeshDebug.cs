/*
 * Shows or hides every renderer on this object and its children, inactive ones included, without
 * changing whether any object is active.
 */
using UnityEngine;
using UnityEngine.AI;
using BepInEx;

namespace BillionNemesis
{
    public class NemesisNavMeshDebug : MonoBehaviour
    {
        public void ShowRenderers()
        {
            var renderers = GetComponentsInChildren<Renderer>(true);
            foreach (var render in renderers) { render.enabled = true; };
        }

        public void HideRenderers()
        {
            var renderers = GetComponentsInChildren<Renderer>(true);
            foreach (var render in renderers) { render.enabled = false; };
        }
    }
}
