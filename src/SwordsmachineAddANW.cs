/*
 * Add counts one more dead enemy on this object's ActivateNextWave.
 */
using UnityEngine;

namespace BillionNemesis
{
public class SwordsmachineAddANW : MonoBehaviour
{
    public void Add()
    {
        GetComponent<ActivateNextWave>().deadEnemies++;
    }
}
}
