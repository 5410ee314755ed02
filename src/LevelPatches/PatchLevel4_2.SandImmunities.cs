using BillionNemesis.Func;
using UnityEngine;

namespace BillionNemesis.LevelPatches
{
    public static partial class PatchLevel4_2
    {
        /// <summary>
        /// The level's enemies that are already sand are passed over by the Sanders: they get
        /// DontIdol, which idol-like enemies respect.
        /// </summary>
        public static void SetSandImmunities()
        {
            foreach (var eid in Object.FindObjectsByType<EnemyIdentifier>(FindObjectsInactive.Include, FindObjectsSortMode.None))
                if (eid.sandified) EnemyFuncs.DontIdol(new NemesisEnemy(eid.transform));
        }
    }
}
