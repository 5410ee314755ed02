/*
 * Sets up and clears enemy waves. It adds ActivateNextWave or ActivateNextWaveHP activators to
 * wave objects, attaches delays and inactive death markers, and removes a wave's enemies. Each
 * death marker raises enemyCount by one on the activators passed in, and each removed enemy lowers
 * it by one on the activators passed in. ClearWave prunes removed enemies from ActivateArena enemy
 * lists, while ClearWaveNoTrigger prunes them from the nextEnemies lists of activators instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace BillionNemesis.Func
{
    public static class WaveFuncs
    {
        /// <summary>
        /// Extension that adds a new ActivateNextWave to the wave's GameObject, starting with an
        /// empty nextEnemies and with null arrays replaced by empty ones.
        /// </summary>
        public static ActivateNextWave AddActivation(this Transform waveTransform, Door[] doors = null, Door doorForward = null, bool lastWave = true,
            int enemyCount = 0, GameObject[] toActivate = null, bool noActivationDelay = false, bool forEnemies = false)
        {
            var anw = waveTransform.gameObject.AddComponent<ActivateNextWave>();
            anw.nextEnemies = new GameObject[0];
            anw.doors = doors ?? new Door[0];
            anw.doorForward = doorForward;
            anw.lastWave = lastWave;
            anw.toActivate = toActivate ?? new GameObject[0];
            anw.forEnemies = forEnemies;
            anw.noActivationDelay = noActivationDelay;
            anw.enemyCount = enemyCount;

            // Awake is run again on every ActivateNextWave on this GameObject, including ones
            // added earlier, so each one runs it with its current field values. When the object is
            // active, Unity has already called Awake inside AddComponent, before any of the
            // assignments above.
            foreach (var anwScript in waveTransform.GetComponents<ActivateNextWave>())
                anwScript.Awake();
            return anw;
        }

        /// <summary>
        /// Same setup as AddActivation, but for an ActivateNextWaveHP tied to targetEnemy's eid and
        /// a health value. Unlike AddActivation, lastWave defaults to false, enemyCount and
        /// noActivationDelay are not set, and Awake is not called again.
        /// </summary>
        public static ActivateNextWaveHP AddActivationHP(Transform waveTransform, float health, NemesisEnemy targetEnemy,
            Door[] doors = null, Door doorForward = null, bool lastWave = false, GameObject[] toActivate = null, bool forEnemies = false)
        {
            var anw = waveTransform.gameObject.AddComponent<ActivateNextWaveHP>();
            anw.nextEnemies = new GameObject[0];
            anw.health = health;
            anw.target = targetEnemy.eid;
            anw.doors = doors ?? new Door[0];
            anw.doorForward = doorForward;
            anw.lastWave = lastWave;
            anw.toActivate = toActivate ?? new GameObject[0];
            anw.forEnemies = forEnemies;
            return anw;
        }

        /// <summary>
        /// Gets or adds a WaveDelay on the wave's GameObject and sets its target to that wave and
        /// its delay to the given value.
        /// </summary>
        public static WaveDelay SetWaveDelay(ActivateNextWave wave, float delay)
        {
            var waveDelay = wave.gameObject.GetOrAddComponent<WaveDelay>();
            waveDelay.target = wave;
            waveDelay.delay = delay;
            return waveDelay;
        }

        /// <summary>
        /// Creates a "Deathmarker" child at the wave's position and adds it to the activator's
        /// toActivate array through Util.ArrayAdd. It also raises enemyCount by one on each
        /// activator in anwsToAddEnemyCount, so an enemyCount of 3 becomes 4.
        /// </summary>
        public static DeathMarker AddDeathMarker(Transform targetWave, ActivateNextWave anwActivator, ActivateNextWave[] anwsToAddEnemyCount = null)
        {
            var deathObj = new GameObject("Deathmarker");
            deathObj.transform.SetParent(targetWave);
            // The object is deactivated before the DeathMarker is added, so Unity does not run the
            // marker's Awake until the object is activated.
            deathObj.SetActive(false);
            deathObj.transform.position = targetWave.position;
            Util.ArrayAdd(ref anwActivator.toActivate, deathObj, -1);
            if (anwsToAddEnemyCount == null)
                anwsToAddEnemyCount = new ActivateNextWave[0];
            foreach (var anw in anwsToAddEnemyCount)
            {
                anw.enemyCount++;
            }
            return deathObj.AddComponent<DeathMarker>();
        }

        /// <summary>
        /// Same as the overload above, but the marker goes into the toActivate array of an
        /// ActivateNextWaveHP.
        /// </summary>
        public static DeathMarker AddDeathMarker(Transform targetWave, ActivateNextWaveHP anwhActivator, ActivateNextWave[] anwsToAddEnemyCount = null)
        {
            var deathObj = new GameObject("Deathmarker");
            deathObj.transform.SetParent(targetWave);
            deathObj.SetActive(false);
            deathObj.transform.position = targetWave.position;
            Util.ArrayAdd(ref anwhActivator.toActivate, deathObj, -1);
            if (anwsToAddEnemyCount == null)
                anwsToAddEnemyCount = new ActivateNextWave[0];
            foreach (var anw in anwsToAddEnemyCount)
            {
                anw.enemyCount++;
            }
            return deathObj.AddComponent<DeathMarker>();
        }

        /// <summary>
        /// Extension that passes each direct child of the wave to RemoveEnemy. If no arena list is
        /// given, every ActivateArena on the wave or below it, inactive ones included, is searched.
        /// Object.Destroy takes effect only at the end of the frame, so childCount and the child
        /// indices stay fixed while the loop runs.
        /// </summary>
        public static void ClearWave(this Transform waveTransform, ActivateNextWave[] anwsToSubtract = null, ActivateArena[] arenaSourcesToClear = null)
        {
            if (anwsToSubtract == null)
                anwsToSubtract = new ActivateNextWave[0];
            if (arenaSourcesToClear == null)
                arenaSourcesToClear = waveTransform.GetComponentsInChildren<ActivateArena>(true);
            for (int i = 0; i < waveTransform.childCount; i++)
            {
                RemoveEnemy(waveTransform.GetChild(i).gameObject, anwsToSubtract, arenaSourcesToClear);
                
            }
        }

        /// <summary>
        /// Like ClearWave, but it prunes children from the nextEnemies lists of activators instead
        /// of from arena lists. If both source lists are left null, every child that is not skipped
        /// is destroyed outright.
        /// </summary>
        public static void ClearWaveNoTrigger(Transform waveTransform, ActivateNextWave[] anwsToSubtract = null, 
            ActivateNextWave[] anwSourcesToClear = null, ActivateNextWaveHP[] anwhSourcesToClear = null)
        {
            if (anwsToSubtract == null)
                anwsToSubtract = new ActivateNextWave[0];
            if (anwSourcesToClear == null)
                anwSourcesToClear = new ActivateNextWave[0];
            if (anwhSourcesToClear == null)
                anwhSourcesToClear = new ActivateNextWaveHP[0];
            for (int i = 0; i < waveTransform.childCount; i++)
            {
                RemoveEnemyNoTrigger(waveTransform.GetChild(i).gameObject, anwsToSubtract, anwSourcesToClear, anwhSourcesToClear);

            }
        }

        /// <summary>
        /// Objects carrying ActivateArena or ObjectActivator are skipped, so they are neither
        /// counted nor destroyed. Any other object lowers enemyCount by one on every activator in
        /// anwsToSubtract, even if it is not destroyed afterwards.
        /// </summary>
        public static void RemoveEnemy(GameObject enemyObject, ActivateNextWave[] anwsToSubtract, ActivateArena[] arenaSourcesToClear)
        {
            bool isArenaExit = enemyObject.GetComponent<ActivateArena>() != null;
            bool isObjActivator = enemyObject.GetComponent<ObjectActivator>() != null;
            if (isArenaExit || isObjActivator)
                return;
            foreach (var anw in anwsToSubtract)
                anw.enemyCount -= 1;
            // An enemy is destroyed when an arena's enemies array holds it, and that array is
            // rebuilt without it. If arena sources were given but none of them lists the object,
            // it stays in the scene. With an empty arena list, the object is destroyed without any
            // condition.
            foreach (var arena in arenaSourcesToClear)
            {
                var newArray = arena.enemies.ToList();
                if (newArray.Remove(enemyObject))
                {
                    arena.enemies = newArray.ToArray();
                    Object.Destroy(enemyObject);
                }
            }
            if (arenaSourcesToClear.Length == 0)
                Object.Destroy(enemyObject);
        }

        /// <summary>
        /// Same rules as RemoveEnemy, matched against the nextEnemies lists of the ActivateNextWave
        /// and ActivateNextWaveHP sources. The object is destroyed without any condition only when
        /// both source lists are empty.
        /// </summary>
        public static void RemoveEnemyNoTrigger(GameObject enemyObject, ActivateNextWave[] anwsToSubtract,
            ActivateNextWave[] anwSourcesToClear, ActivateNextWaveHP[] anwhSourcesToClear)
        {
            bool isArenaExit = enemyObject.GetComponent<ActivateArena>() != null;
            bool isObjActivator = enemyObject.GetComponent<ObjectActivator>() != null;
            if (isArenaExit || isObjActivator)
                return;
            foreach (var anw in anwsToSubtract)
                anw.enemyCount -= 1;
            foreach (var anw in anwSourcesToClear)
            {
                var newArray = anw.nextEnemies.ToList();
                if (newArray.Remove(enemyObject))
                {
                    anw.nextEnemies = newArray.ToArray();
                    Object.Destroy(enemyObject);
                }
            }
            foreach (var anwh in anwhSourcesToClear)
            {
                var newArray = anwh.nextEnemies.ToList();
                if (newArray.Remove(enemyObject))
                {
                    anwh.nextEnemies = newArray.ToArray();
                    Object.Destroy(enemyObject);
                }
            }
            if (anwSourcesToClear.Length == 0 && anwhSourcesToClear.Length == 0)
                Object.Destroy(enemyObject);
        }
    }
}
