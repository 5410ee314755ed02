/*
 * Watches a group of arenas each frame and, once any one of them reports activated, either
 * destroys or activates all the others, then stops checking.
 */
using System;
using UnityEngine;

namespace BillionNemesis
{
    public class ArenaLink : MonoBehaviour
    {
        public ActivateArena[] linkedArenas = Array.Empty<ActivateArena>();
        public bool deleteWhenActivated = true;

        public bool activated = false;
        public void Update(){
            if (activated)
                return;
            // Only the first activated arena found is handled; the break keeps a second one from
            // being handled in the same frame.
            foreach (ActivateArena arena in linkedArenas){
                if (arena != null && arena.activated){
                    OnArenaActivated(arena);
                    break;
                }
            }
        }
        public void OnArenaActivated(ActivateArena arenaActivated = null){
            foreach (ActivateArena arena in linkedArenas){
                // With a null argument nothing is skipped, so every non-null arena in the list is
                // destroyed or activated.
                bool isActivated = arenaActivated != null && arena == arenaActivated;
                if (arena == null || isActivated)
                    continue;
                if (deleteWhenActivated){
                    // This destroys the ActivateArena component only, leaving its GameObject in
                    // place.
                    Destroy(arena);
                } else {
                    arena.Activate();
                }
            }
            activated = true;
        }
    }
}
