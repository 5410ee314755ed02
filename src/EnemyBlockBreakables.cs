using UnityEngine;

namespace BillionNemesis
{
    // Registers this enemy with every BreakableAllower so that the enemy blocks breakables.
    // It uses BreakableAllower's existing identifier ObjectActivator[]s so it can work with ANY activator.
    // This can also be used with maps that have no breakables!
    public class EnemyBlockBreakables : MonoBehaviour
    {
        public EnemyIdentifier eid;

        public void Awake()
        {
            eid = GetComponent<EnemyIdentifier>();
        }

        /// <summary>
        /// Duplicates are not checked, so re-running Start would add this enemy again.
        /// </summary>
        public void Start()
        {
            // Add to all BreakableAllower that this enemy is not an allowed enemy.
            var breakableAllowers = FindObjectsByType<BreakableAllower>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var b in breakableAllowers)
            {
                b.enemyBlocks.Add(this);
            }
        }
    }

}
