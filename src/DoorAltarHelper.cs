using UnityEngine;

namespace BillionNemesis
{
    public class DoorAltarHelper : MonoBehaviour{
        // door is the door to be locked / unlocked by the altars
        public Door door = null;
        // itemPlaceZones[] are the list of altars to be checked
        public ItemPlaceZone[] itemPlaceZones = System.Array.Empty<ItemPlaceZone>();
        // If reversed, the door locking is reversed, and the altars must be empty to unlock
        public bool reversed = false;
        // to make sure player isn't still in an arena
        public bool playerInArena = false;
        /// <summary>
        /// When set, altars whose objects are inactive in the hierarchy are left out of the check.
        /// </summary>
        public bool ignoreInactiveZones = false;
        public void Update(){
            if (playerInArena || door == null)
                return;
            ProcessDoor(CheckShouldUnlock());
        }
        /// <summary>
        /// Unlock only when every counted altar agrees. With no altars counted, uniform stays true
        /// and the door unlocks.
        /// </summary>
        public bool CheckShouldUnlock(){
            bool first = true, uniform = true;
            foreach (ItemPlaceZone itemPlaceZone in itemPlaceZones){
                if (ignoreInactiveZones && !itemPlaceZone.gameObject.activeInHierarchy)
                    continue;
                // Reversed turns this into an "altar empty" test.
                bool itemPlaced = (itemPlaceZone.acceptedItemPlaced && !reversed)
                    || (!itemPlaceZone.acceptedItemPlaced && reversed);
                if (first){
                    uniform = itemPlaced;
                    first = false;
                } else if (itemPlaced != uniform) {
                    // Mixed altars yield the reversed value: locked normally, unlocked when
                    // reversed.
                    uniform = reversed;
                    break;
                }
            }
            return uniform;
        }
        /// <summary>
        /// Acts only on a state change, so calling every frame does not reopen or reclose the door.
        /// </summary>
        public void ProcessDoor(bool shouldUnlock){
            if (shouldUnlock && door.locked){
                door.Unlock();
                door.Open(false, true);
            } else if (!shouldUnlock && !door.locked){
                door.Lock();
                door.Close(false);
            }
        }
    }
}
