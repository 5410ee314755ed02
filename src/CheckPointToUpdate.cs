/*
 * Stores GameObjects keyed by integer, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BillionNemesis
{
    public class CheckPointToUpdate : MonoBehaviour
    {
        public Dictionary<int, GameObject> rooms = new();
    }
}
