/*
 * When Util.IsPatched is set, this Harmony prefix runs its own arena activation and returns false
 * so the original is skipped. It marks the arena activated and starts arena music. It locks every
 * door, marking any DoorAltarHelper that the player is in the arena. It then runs or schedules
 * SpawnEnemy, or destroys the component when there are no enemies.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis;

[HarmonyPatch(typeof(ActivateArena), nameof(ActivateArena.Activate))]
public static class ActivateArenaPatch
{
	public static bool Prefix(ActivateArena __instance)
	{
		if (!Util.IsPatched) return true;

		if (ULTRAKILL.Cheats.DisableEnemySpawns.DisableArenaTriggers || __instance.activated) return false;

		__instance.activated = true;

		if (!__instance.onlyWave && !__instance.forEnemy)
		{
			MonoSingleton<MusicManager>.Instance.ArenaMusicStart(true);
		}

		// -1 means no ArenaDelay on this object targets this arena. With doors, spawning then
		// waits 1 second; without doors it spawns immediately.
		float delayValue = -1f;
		ArenaDelay[] delays = __instance.GetComponents<ArenaDelay>();
		foreach (ArenaDelay delay in delays)
		{
			if (delay.target != __instance)
				continue;

			delayValue = delay.delay;

			break;
		}

		if (__instance.doors.Length > 0)
		{
			foreach (Door door in __instance.doors)
			{
				if (door == null)
					continue;

				if (!door.gameObject.activeSelf)
					door.gameObject.SetActive(true);

				DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
				if (altarHelper) altarHelper.playerInArena = true;

				door.Lock();
			}

			if (__instance.enemies.Length > 0)
			{
				if (delayValue < 0f) __instance.Invoke("SpawnEnemy", 1f);
				else __instance.Invoke("SpawnEnemy", delayValue);
			}
			else
			{
				Object.Destroy(__instance);
			}
		}
		else if (__instance.enemies.Length > 0)
		{
			if (delayValue < 0f)
				__instance.SpawnEnemy();
			else
				__instance.Invoke("SpawnEnemy", delayValue);
		}
		else
		{
			Object.Destroy(__instance);
		}

		return false;
	}
}
