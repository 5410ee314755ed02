/*
 * Keeps a breakable flagged as broken while any linked enemy blocker is still enabled and alive,
 * and clears the flag once none remain. Missing, disabled or dead blockers are destroyed and
 * pruned from the list on each physics tick.
 */
using System.Collections.Generic;
using BepInEx;
using BillionNemesis.Func;
using Configgy;
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
    public class BreakableAllower : MonoBehaviour
    {
        public Breakable breakable = null;
        public List<EnemyBlockBreakables> enemyBlocks = new List<EnemyBlockBreakables>();
        public void FixedUpdate(){
            if (breakable == null)
                return;
            // Removals are collected and applied after the loop because changing the list while
            // iterating it would throw.
            List<EnemyBlockBreakables> toRemove = new List<EnemyBlockBreakables>();
            foreach (EnemyBlockBreakables enemyBlock in enemyBlocks){
                if (enemyBlock == null || !enemyBlock.enabled || enemyBlock.eid == null || enemyBlock.eid.Dead){
                    toRemove.Add(enemyBlock);
                    Destroy(enemyBlock);
                } else if (!enemyBlock.eid.Dead){
                    // The first live blocker sets the flag and ends the check, so stale entries
                    // after it are only pruned on later ticks.
                    breakable.broken = true;
                    RemoveEnemyBlocks(toRemove);
                    return;
                }
            }
            breakable.broken = false;
            RemoveEnemyBlocks(toRemove);
        }
        public void RemoveEnemyBlocks(List<EnemyBlockBreakables> toRemove){
            foreach (EnemyBlockBreakables enemyBlock in toRemove){
                enemyBlocks.Remove(enemyBlock);
            }
        }
    }
}
