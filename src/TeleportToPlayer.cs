/*
 * Read by TeleportToPlayerPatch: onSpawn enables the move, and offset is added to the player
 * position.
 */
using UnityEngine;

namespace BillionNemesis
{
public class TeleportToPlayer : MonoBehaviour
{
    public bool onSpawn = true;
    public Vector3 offset = Vector3.zero;
}
}
