/*
 * Creates and edits checkpoints and the room lists they restore. MakeCheckpoint instantiates a
 * checkpoint prefab and resets its settings through ConfigureCheckpoint. The add, update and
 * remove helpers keep checkpoint.rooms in step with the index-keyed dictionary in
 * CheckPointToUpdate: adding or updating stores the room under its array index, and removing
 * rebuilds that dictionary through MatchUpCheckPointToUpdate so its keys follow the shifted
 * indices. The scene-wide helpers walk every CheckPoint, inactive ones included, to refresh or
 * clear their room lists.
 */
using System.Linq;
using FindObjectsInactive = UnityEngine.FindObjectsInactive;
using FindObjectsSortMode = UnityEngine.FindObjectsSortMode;
using GameObject = UnityEngine.GameObject;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace BillionNemesis.Func
{
    public static class CheckpointFuncs
    {
        // Makes a checkpoint manually. If "onRestart" is null, the checkpoint gets a new one.
        // "forceOff" makes the checkpoint start off.
        public static CheckPoint MakeCheckpoint(string name, Vector3 position, Quaternion rotation, GameObject toActivate, Door[] doorsToUnlock = null, GameObject[] rooms = null, System.Collections.Generic.List<GameObject> roomsToInherit = null, bool reusable = false, bool inheritAllRooms = false, bool forceOff = false, bool invisible = false, UnityEvent onRestart = null)
        {
            // The reusable flag only picks which prefab is cloned.
            var original = reusable ? LevelAssets.Objects["CheckpointReusable"] : LevelAssets.Objects["Checkpoint"];
            var checkpoint = Object.Instantiate(original, position, rotation).GetComponent<CheckPoint>();
            checkpoint.name = "CheckpointNemesis " + name;
            checkpoint.toActivate = toActivate;
            checkpoint.doorsToUnlock = doorsToUnlock ?? new Door[0];
            checkpoint.rooms = rooms ?? new GameObject[0];
            checkpoint.roomsToInherit = roomsToInherit ?? new System.Collections.Generic.List<GameObject>();
            checkpoint.inheritAllRooms = inheritAllRooms;
            checkpoint.startOff = forceOff;
            checkpoint.invisible = invisible;
            // A given event replaces the prefab's; otherwise the prefab's event is kept, and a new
            // empty one is made only if that is null.
            if (onRestart != null) checkpoint.onRestart = onRestart;
            checkpoint.onRestart ??= new UnityEvent();

            // Redundant but makes sure everything is properly set
            ConfigureCheckpoint(checkpoint);

            return checkpoint;
        }

        public static CheckPoint ConfigureCheckpoint(CheckPoint checkpoint,
            bool disableDuringCombat = false, bool unlockAllDoors = false, Door[] doorsToIgnore = null)
        {
            checkpoint.disableDuringCombat = disableDuringCombat;
            checkpoint.unlockAllDoors = unlockAllDoors;
            checkpoint.doorsToIgnore = doorsToIgnore ?? new Door[0];
            return checkpoint;
        }

        public static GameObject AddRoomToCheckpoint(Transform targetRoom, CheckPoint checkpoint)
        {
            // The length before the add is the key the room gets in CheckPointToUpdate, so with
            // three rooms the new room is stored under key 3.
            var arraylength = checkpoint.rooms.Length;
            Util.ArrayAdd(ref checkpoint.rooms, targetRoom.gameObject, arraylength);

            var roomUpdater = checkpoint.GetOrAddComponent<CheckPointToUpdate>();
            roomUpdater.rooms[arraylength] = targetRoom.gameObject;

            return targetRoom.gameObject;
        }

        public static GameObject AddInheritedRoomToCheckpoint(Transform targetRoom, CheckPoint checkpoint)
        {
            checkpoint.roomsToInherit.Add(targetRoom.gameObject);
            return targetRoom.gameObject;
        }

        public static void RemoveRoomFromCheckpoint(string roomName, CheckPoint checkpoint)
        {
            // arraypos ends as the index of the first room whose name, with "(Clone)" removed,
            // matches; if none matches it equals rooms.Length.
            var arraypos = 0;
            foreach (var room in checkpoint.rooms)
            {
                if (room.name.Replace("(Clone)", "") == roomName)
                {
                    Util.ArrayRemove(ref checkpoint.rooms, room);
                    break;
                }

                arraypos++;
            }

            // defaultRooms and newRooms are only trimmed when the entry at that same index also
            // has the name, so an entry at another index stays.
            if (checkpoint.defaultRooms.Count > arraypos &&
                checkpoint.defaultRooms[arraypos].name.Replace("(Clone)", "") == roomName)
            {
                checkpoint.defaultRooms.RemoveAt(arraypos);
            }

            if (checkpoint.newRooms.Count > arraypos &&
                checkpoint.newRooms[arraypos].name.Replace("(Clone)", "") == roomName)
            {
                checkpoint.newRooms.RemoveAt(arraypos);
            }

            // Removing a room shifts later indices, so the update dictionary has to be re-keyed.
            MatchUpCheckPointToUpdate(checkpoint);
        }

        /// <summary>
        /// Re-assign arraypositions in the checkpoint's rooms, with the new ones from CheckPointToUpdate.rooms
        /// </summary>
        /// <param name="checkpoint"></param>
        private static void MatchUpCheckPointToUpdate(CheckPoint checkpoint)
        {
            var checkpointToUpdate = checkpoint.GetComponent<CheckPointToUpdate>();
            if (checkpointToUpdate == null) return;

            var newDictionary = new System.Collections.Generic.Dictionary<int, GameObject>();

            // Each tracked room is matched by name, ignoring "(Clone)", to the first checkpoint
            // room with that name and keyed by that room's current index. With rooms [A,C] after B
            // is removed, C moves from key 2 to key 1, and tracked rooms no longer in rooms are
            // dropped.
            foreach (var updatedRoom in checkpointToUpdate.rooms.Values)
            {
                foreach (var checkpointRoom in checkpoint.rooms)
                {
                    if (checkpointRoom.name.Replace("(Clone)", "")
                        != updatedRoom.name.Replace("(Clone)", "")) continue;
                    
                    var newId = System.Array.IndexOf(checkpoint.rooms, checkpointRoom);
                    newDictionary[newId] = updatedRoom;
                    break;
                }
            }

            checkpointToUpdate.rooms = newDictionary;
        }

        /// <summary>
        /// Use this method if the room that you want to attach the checkpoint is different from the one that it's
        /// been attached by default.
        /// </summary>
        public static CheckPoint FindCheckpointByRoom(string checkpointName, Transform room)
        {
            // Root objects are their own root, so this matches root objects by name and keeps the
            // first whose child checkpoint activates the given room; First throws if none match.
            var checkpoint = SceneManager.GetActiveScene().GetRootGameObjects()
                .Where(root =>
                    root.transform.root.name == checkpointName &&
                    root.GetComponentInChildren<CheckPoint>().toActivate == room.gameObject).
                First().GetComponentInChildren<CheckPoint>();

            return checkpoint;
        }

        public static CheckPoint FindCheckpoint(string path) => GeneralFuncs.FindInactive(path).GetComponent<CheckPoint>();

        /// <summary>
        /// Adds the InheritRoomExceptions component to a checkpoint, if it doesn't already exists there. 
        /// </summary>
        /// <param name="checkpoint"></param>
        /// <param name="roomNames"></param>
        public static InheritRoomExceptions AddInheritRoomExceptions(
            CheckPoint checkpoint, string[] roomNames = null)
        {
            // A null checkpoint returns null and adds nothing.
            roomNames ??= new string[0];

            if (checkpoint == null) return null;

            var exceptions = checkpoint.GetOrAddComponent<InheritRoomExceptions>();
            Util.ArrayAdd(ref exceptions.roomNames, roomNames);
            return exceptions;
        }

        /// <summary>
        /// Updates a room inside checkpoint.rooms list,
        /// so that it's the most recent version of a room.
        /// </summary>
        /// <param name="targetRoom"></param>
        /// <param name="checkpoint"></param>
        public static GameObject UpdateRoomInCheckpoint(Transform targetRoom, CheckPoint checkpoint)
        {
            for (int i = 0; i < checkpoint.rooms.Length; i++)
            {
                var currentRoom = checkpoint.rooms[i];

                // Names are compared exactly, "(Clone)" included, and only the first match is
                // replaced.
                if (currentRoom.name != targetRoom.name)  
                {
                    continue;  
                }

                // The matched index is written to checkpoint.i and the room is recorded under that
                // same index in CheckPointToUpdate.
                checkpoint.i = i;
                checkpoint.rooms[i] = targetRoom.gameObject;

                var roomUpdater = checkpoint.GetOrAddComponent<CheckPointToUpdate>();
                roomUpdater.rooms[i] = targetRoom.gameObject;

                return targetRoom.gameObject;
            }

            // Null means no room had that name and nothing changed.
            return null;  
        }

        public static GameObject UpdateInheritedRoomInCheckpoint(Transform targetRoom, CheckPoint checkpoint)
        {
            for (int i = 0; i < checkpoint.roomsToInherit.Count; i++)
            {
                var currentRoom = checkpoint.roomsToInherit[i];

                if (currentRoom.name != targetRoom.name)  
                {
                    continue;  
                }

                // Unlike UpdateRoomInCheckpoint, nothing is recorded in CheckPointToUpdate for
                // inherited rooms.
                checkpoint.i = i;
                checkpoint.roomsToInherit[i] = targetRoom.gameObject;

                return targetRoom.gameObject;
            }

            return null;  
        }

        /// <summary>
        /// Loops through all active checkpoints in the scene and executes UpdateRoomInCheckpoint() on every room.
        /// </summary>
        public static void UpdateAllRoomsInCheckpoints()
        {
            // Inactive checkpoints are included.
            var checkpoints = Object.FindObjectsByType
                <CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var checkpoint in checkpoints)
            {
                foreach (var room in checkpoint.rooms)
                {
                    // Each room is looked up again by its own hierarchy path, so the entry is
                    // replaced by whatever object now lives at that path.
                    UpdateRoomInCheckpoint(GeneralFuncs.FindInactive(GeneralFuncs.GetPath(room)).transform, checkpoint);
                }
            }
        }

        public static CheckPointConstantOff AddCheckpointConstantOff(GameObject obj, CheckPoint checkpoint)
        {
            // The checkpoint is set to start off before the component is attached to the other
            // object.
            checkpoint.startOff = true;
            var constantOff = obj.AddComponent<CheckPointConstantOff>();
            constantOff.checkpoint = checkpoint;
            return constantOff;
        }

        public static void ClearAndInheritAllRooms()
        {
            var checkpoints = Object.FindObjectsByType
                <CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (var checkpoint in checkpoints)
            {
                // Every checkpoint, inactive ones too, loses its explicit room lists and inherits
                // all rooms instead.
                checkpoint.rooms = new GameObject[0];
                checkpoint.roomsToInherit = new System.Collections.Generic.List<GameObject>();
                checkpoint.inheritAllRooms = true;
            }
        }
    }
}
