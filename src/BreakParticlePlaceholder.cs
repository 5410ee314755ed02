/*
 * Destroys its own GameObject as soon as it is enabled, so it never stays active in the scene.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class BreakParticlePlaceholder : MonoBehaviour
    {
        public void OnEnable(){
            Destroy(gameObject);
        }
    }
}
