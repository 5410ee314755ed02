/*
 * Replaces Deathcatcher's death tracking and adjusts puppets when caught enemies come back.
 * EnemyDeathPrefix records a CaughtEnemy for each eligible death. Later, UpdatePuppetPrefix runs
 * before CaughtEnemy.UpdatePuppet, lifts the puppet out of its case object and calls
 * ReaddComponents. ReaddComponents copies settings from named marker objects in the original's
 * activateOnDeath onto the puppet and tags each consumed marker "TO_DELETE"; DeleteObjects then
 * destroys those markers and removes them. The original's activateOnDeath array is the state these
 * steps share, and they consume it in this order.
 */
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
//Most Code is taken from Deathcatcher, fixes and improvements are made where needed
[HarmonyPatch]
public static class DeadcaughtEnemyPatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Deathcatcher), "EnemyDeath")]
    public static bool EnemyDeathPrefix(EnemyIdentifier eid, Deathcatcher __instance)
    {
        // While patched, every path below returns false, so the original EnemyDeath never runs; a
        // null identifier also suppresses it.
        if (!Util.IsPatched)
            return true;

        if (eid == null)
        {
            Debug.LogWarning("EnemyIdentifier is null. Cannot track death.");
            return false;
        }

        // Check if the enemy has the DontCatch component
        DontCatch dontCatch = eid.GetComponent<DontCatch>();
        if (dontCatch != null)
        {
            // Skip tracking for this enemy
            return false;
        }

        // Also skips enemies whose direct parent has DontCatch; an enemy with no parent has none.
        DontCatch pDontCatch = eid.transform.parent?.GetComponent<DontCatch>();
        if (pDontCatch != null)
        {
            // Skip tracking for this enemy
            return false;
        }

        Debug.Log("EnemyDeath called for " + eid.name);
        if (!__instance.canRespawnIdols && eid.enemyType == EnemyType.Idol)
        {
            return false;
        }
        EnemyTracker etracker = MonoSingleton<EnemyTracker>.Instance;
        if (etracker == null)
        {
            Debug.LogWarning("EnemyTracker instance not found. Cannot track enemy death.");
            return false;
        }
        // Only enemies that EnemyTracker registered under their instance ID can be caught, because
        // the CaughtEnemy is built from that spawn record.
        if (!etracker.spawnedEnemies.TryGetValue(eid.GetInstanceID(), out var spawnedEnemy))
        {
            Debug.LogWarning("Enemy " + eid.name + " not found in spawned enemies. Cannot track death.");
            return false;
        }

        TeleportOnCondition teleportOnConditionComponent = null;

        // Every activateOnDeath entry is scanned, so if several are named TeleportOnCondition, the
        // last one's component is used.
        foreach (GameObject go in eid.activateOnDeath)
        {
            if (go.name != "TeleportOnCondition")
            {
                continue;
            }

            teleportOnConditionComponent = go.GetComponent<TeleportOnCondition>();
        }

        CaughtEnemy caughtEnemy = new CaughtEnemy(eid, spawnedEnemy);
        // An entry the list already considers equal is not added again, so a repeated death call
        // adds no second record.
        if (!__instance.deadCaughtEnemies.Contains(caughtEnemy))
        {
            Debug.Log($"Tracking death of enemy {eid} at position {caughtEnemy.position} with rotation {caughtEnemy.rotation}");
            __instance.deadCaughtEnemies.Add(caughtEnemy);

            // The stored position goes through the marker's conditions only when onDeadcaught is
            // set; otherwise the death position is kept.
            if (teleportOnConditionComponent != null && teleportOnConditionComponent.onDeadcaught)
                caughtEnemy.position = TeleportOnCondition.CheckConditions(caughtEnemy.position, teleportOnConditionComponent.conditions, teleportOnConditionComponent.returnOnFirstSuccess);
        }
        return false;
    }

	/// <summary>
	/// This is a void prefix, so the original UpdatePuppet always runs afterwards.
	/// </summary>
	[HarmonyPrefix]
	[HarmonyPatch(typeof(CaughtEnemy), nameof(CaughtEnemy.UpdatePuppet))]
	public static void UpdatePuppetPrefix(GameObject newPuppet, CaughtEnemy __instance)
	{
        if (!Util.IsPatched)
            return;

        // The ?. chain yields an empty name when the puppet or its parent is missing.
        string originalParent = newPuppet?.transform.parent?.name ?? "";
		// A puppet spawned inside a DeathcatcherCase or PuppeteerCase object moves up to that
		// object's parent, if it has one. ReaddComponents' ParentPuppetTo search then starts from
		// this new parent.
		if (originalParent.Contains("DeathcatcherCase") || originalParent.Contains("PuppeteerCase"))
        {
			if (newPuppet.transform.parent.parent != null)
				newPuppet.transform.SetParent(newPuppet.transform.parent.parent);
		}

        ReaddComponents(newPuppet, __instance.original, __instance);
        if (newPuppet.name.Contains("Very Cancerous Rodent"))
        {
            newPuppet.GetComponentInChildren<ScreenDistortionField>(true)?.gameObject.SetActive(false);
            Rigidbody rigidbody = newPuppet.GetComponent<Rigidbody>();
            if (!(rigidbody is null))
                rigidbody.isKinematic = true;
        }
	}

    public static void ReaddComponents(GameObject puppet, EnemyIdentifier original, CaughtEnemy __instance)
    {
		foreach (var saved in original.activateOnDeath)
        {
            switch (saved.name)
            {
                case "ParentPuppetTo":
                    {
                        ParentPuppetTo s = saved.GetComponent<ParentPuppetTo>();
                        ParentPuppetTo p = puppet.GetOrAddComponent<ParentPuppetTo>();

                        p.objectName = s.objectName;

                        // An empty objectName leaves the puppet where it is. Otherwise the child
                        // with that name under the puppet's current parent becomes its parent; if
                        // no such child exists, the puppet stays put.
                        if (p.objectName != "")
                        {
                            // SetParent keeps the world scale, which changes localScale under a
                            // differently scaled parent; restoring the saved value keeps the
                            // puppet's local scale unchanged.
                            Vector3 scale = puppet.transform.localScale;
                            Transform parent = puppet.transform.parent.Find(p.objectName);
                            if (parent != null)
                                puppet.transform.SetParent(parent);

                            puppet.transform.localScale = scale;
                        }

						// Renaming only marks the marker for DeleteObjects after the loop, which
						// avoids changing the array while it is being iterated.
						saved.name = "TO_DELETE";
					}
                    break;
                case "StopEnemyMovement":
                    {
                        StopEnemyMovement s = saved.GetComponent<StopEnemyMovement>();
                        StopEnemyMovement m = puppet.GetOrAddComponent<StopEnemyMovement>();

                        s.CopyValuesTo(m);

						saved.name = "TO_DELETE";
					}
					break;
                case "MoveTo":
                    {
                        MoveTo s = saved.GetComponent<MoveTo>();
                        MoveTo m = puppet.GetOrAddComponent<MoveTo>();

                        s.CopyValuesTo(m);

						saved.name = "TO_DELETE";
					}
					break;
                case "TeleportOnCondition":
					{
						TeleportOnCondition t = saved.GetComponent<TeleportOnCondition>();
						TeleportOnCondition p = puppet.GetOrAddComponent<TeleportOnCondition>();

						t.CopyValuesTo(p);

						// Conditions are first retargeted to the puppet and then applied to the
						// stored position. The puppet is moved to that position even when
						// onDeadcaught is off.
						if (p.onDeadcaught)
						{
							TeleportOnCondition.ChangeAxisTargetsToPuppet(p.conditions, puppet.transform);
							__instance.position = TeleportOnCondition.CheckConditions(__instance.position, p.conditions, p.returnOnFirstSuccess);
						}

						puppet.transform.position = __instance.position;

						saved.name = "TO_DELETE";
					}
					break;
			}
		}

        // deletion
        DeleteObjects(original);

        // if all else fails
        if (original != null && (original.activateOnDeath == null || original.activateOnDeath.Length == 0))
            return;

        EnemyIdentifier puppetEnemyIdentifier = puppet.GetComponentInChildren<EnemyIdentifier>();
        if (__instance.original == null && puppetEnemyIdentifier != null)
            __instance.original = puppetEnemyIdentifier;
    }

	/// <summary>
	/// Destroy finishes later in the frame, but each entry leaves the array at once. After a
	/// removal, i steps back so the shifted element is checked: for [A, TO_DELETE, B], i=1 removes
	/// the marker, the array becomes [A, B], and i returns to 1 to check B.
	/// </summary>
	public static void DeleteObjects(EnemyIdentifier original)
    {
        // removes component if named "TO_DELETE"
        for (int i = 0; i < original.activateOnDeath.Length; i++)
        {
            GameObject saved = original.activateOnDeath[i];

            if (saved == null || saved?.name != "TO_DELETE")
                continue;

            GameObject.Destroy(saved);
            List<GameObject> tempList = original.activateOnDeath.ToList();
			tempList.RemoveAt(i);
			original.activateOnDeath = tempList.ToArray();
			i--;
		}
    }
}
}
