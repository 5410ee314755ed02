/*
 * Two Harmony prefixes take over wave progression whenever Util.IsPatched is set.
 * FixedUpdatePrefix waits until deadEnemies reaches enemyCount. For the last wave it schedules
 * EndWaves; otherwise it activates objects, unlocks and opens altar doors, and schedules
 * SpawnEnemy. EndWavesPrefix advances one step per call. The first call activates toActivate, then
 * each call unlocks one door and reschedules itself. The final call ends arena music, completes a
 * kill challenge and destroys the component.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis;

[HarmonyPatch(typeof(ActivateNextWave))]
public static class ActivateNextWavePatch
{
	[HarmonyPrefix]
	[HarmonyPatch(typeof(ActivateNextWave), "FixedUpdate")]
	public static bool FixedUpdatePrefix(ActivateNextWave __instance)
	{
		if (!Util.IsPatched) return true;

		// A negative kill count is clamped to zero before being compared with enemyCount.
		if (__instance.deadEnemies < 0) __instance.deadEnemies = 0;

		if (__instance.activated || __instance.deadEnemies < __instance.enemyCount) return false;

		float delayValue = -1f;
		WaveDelay[] delays = __instance.GetComponents<WaveDelay>();
		foreach (WaveDelay delay in delays)
		{
			if (delay.target != __instance)
				continue;

			delayValue = delay.delay;

			break;
		}

		// Set before anything is scheduled, so later FixedUpdate calls return early and the wave
		// advances only once.
		__instance.activated = true;

		if (__instance.lastWave)
		{
			// Without a matching WaveDelay, noActivationDelay picks a 0 or 1 second wait.
			if (delayValue < 0f) __instance.Invoke("EndWaves", __instance.noActivationDelay ? 0 : 1);
			else __instance.Invoke("EndWaves", delayValue);

			if (!__instance.forEnemies) MonoSingleton<TimeController>.Instance.SlowDown(0.15f);

			return false;
		}

		if (__instance.toActivate.Length > 0)
		{
			foreach (GameObject go in __instance.toActivate)
			{
				if (go == null)
					continue;

				go.SetActive(true);
			}
		}

		if (__instance.doors.Length > 0)
		{
			foreach (Door door in __instance.doors)
			{
				if (door != null)
				{
					DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
					if (altarHelper) altarHelper.playerInArena = false;

					door.Unlock();

					// The only door opened here is the one the altar helper references; other
					// doors are unlocked but left as they are.
					if (altarHelper) altarHelper.door?.Open();
				}
			}
		}

		if (delayValue < 0f) __instance.Invoke("SpawnEnemy", __instance.noActivationDelay ? 0 : 1);
		else __instance.Invoke("SpawnEnemy", delayValue);

		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(ActivateNextWave), "EndWaves")]
	public static bool EndWavesPrefix(ActivateNextWave __instance)
	{
		if (!Util.IsPatched) return true;

		if (__instance.toActivate.Length > 0 && !__instance.objectsActivated)
		{
			foreach (GameObject go in __instance.toActivate)
			{
				if (go == null)
					continue;

				go.SetActive(true);
			}

			__instance.objectsActivated = true;
			// Calling EndWaves goes back through this prefix with objectsActivated now true, so
			// that call falls through to the door branch.
			__instance.EndWaves();
		}
		else if (__instance.currentDoor < __instance.doors.Length)
		{
			Door door = __instance.doors[__instance.currentDoor];

			if (door != null)
			{
				DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
				if (altarHelper) altarHelper.playerInArena = false;

				door.Unlock();
				// Only doorForward, or a door that its own altar helper points back to, is opened.
				if (door == __instance.doorForward && __instance.doorForward != null) door.Open();
				else if (altarHelper?.door == door) door.Open();
			}

			// Example: with 3 doors, calls at currentDoor 0, 1 and 2 handle one door each, 0.1
			// seconds apart. The fourth call reaches the final branch.
			++__instance.currentDoor;
			__instance.Invoke("EndWaves", 0.1f);
		}
		else
		{
			if (!__instance.forEnemies)
			{
				MonoSingleton<MusicManager>.Instance.ArenaMusicEnd();
				__instance.slowDown = 1f;
			}

			if (__instance.killChallenge)
				MonoSingleton<ChallengeManager>.Instance.ChallengeDone();

			Object.Destroy(__instance);
		}

		return false;
	}
}
