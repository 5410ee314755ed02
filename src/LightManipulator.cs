using UnityEngine;

namespace BillionNemesis
{
    /// <summary>
    /// Each enable dims all lights and the fog by multiplier and inverts their colors. Example:
    /// intensity 2 becomes 0.25; reversed divides it back.
    /// </summary>
    public class LightManipulator : MonoBehaviour
    {
        public float multiplier = 0.125f;
        public int dimmedCounter = 0;
        public bool invertColors = true;
        public bool ignoreEnemies = true;
        public void OnEnable()
        {
            DimLights();
        }
        public void DimLights(bool reversed = false)
        {
            Light[] lights = FindObjectsByType<Light>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (Light light in lights)
            {
                // Lights on or under an enemy are left alone when ignoreEnemies is set.
                bool enemyLight = ignoreEnemies
                    && (light.GetComponentInChildren<EnemyIdentifier>() != null
                    || light.GetComponentInParent<EnemyIdentifier>() != null);
                if (enemyLight)
                    continue;
                DontManipulateLight dontManipulate = light.GetComponent<DontManipulateLight>();
                if (dontManipulate != null && dontManipulate.enabled && dontManipulate.targetLight == light)
                    continue;
                light.intensity *= !reversed ? multiplier : 1f / multiplier;
                if (invertColors)
                    // For future references,
                    // this *can* be simplified to light.color *= -1,
                    // but I think this is more in the lore of the game
                    // as I want to do RGB inversion rather than just negative values.
                    // If negative value light is cool though then let me know.
                    light.color = new Color(1 - light.color.r, 1 - light.color.g, 1 - light.color.b);
            }
            // Net dim count: each plain call adds one and each reversed call subtracts one.
            dimmedCounter += !reversed ? 1 : -1;
            // Inverting fog twice restores it, so reversing undoes this.
            if (invertColors)
            {
                Color fog = RenderSettings.fogColor;
                RenderSettings.fogColor = new Color(1 - fog.r, 1 - fog.g, 1 - fog.b);
            }
        }
        public LightManipulator Configure(float multiplier = 0.125f, bool invertColors = true, bool ignoreEnemies = true)
        {
            this.multiplier = multiplier;
            this.invertColors = invertColors;
            this.ignoreEnemies = ignoreEnemies;
            return this;
        }
    }
}
