/*
 * Holds a list of room names, empty by default, with no behaviour of its own.
 */
using System;
using UnityEngine;

namespace BillionNemesis
{
    public class InheritRoomExceptions : MonoBehaviour
    {
        public string[] roomNames = Array.Empty<string>();
    }
}
