/*
 * Empty component with no fields and no logic of its own.
 */
using UnityEngine;

namespace BillionNemesis
{
    public class Marker : MonoBehaviour
    {

    }
}
