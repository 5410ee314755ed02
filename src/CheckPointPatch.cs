/*
 * Harmony patches that take over checkpoint room handling and respawning while Util.IsPatched is
 * set. After Start, one excluded inherited room is dropped, default rooms are overridden from
 * CheckPointToUpdate, and rooms are refreshed a second later. ActivateCheckPointPrefix saves
 * player, style and challenge state, moves the rooms field into the inherit lists when firstTime
 * is already false, and prunes duplicate inherited rooms. ResetRoomPrefix uses the shared cursor i
 * to rebuild each room recursively, then respawns the player with the gravity saved at activation.
 */
using HarmonyLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ULTRAKILL.Enemy;
using UnityEngine;

namespace BillionNemesis;

[HarmonyPatch(typeof(CheckPoint))]
public static class CheckPointPatch
{
	[HarmonyPostfix]
	[HarmonyPatch(typeof(CheckPoint), "Start")]
	public static void StartPostfix(CheckPoint __instance)
	{
		if (!Util.IsPatched) return;

		// At most one entry is removed: the first exception name found in inheritNames. The same
		// index is removed from all three parallel lists so they stay aligned.
		InheritRoomExceptions exceptions = __instance.GetComponent<InheritRoomExceptions>();
		if (exceptions != null)
		{
			foreach (string name in exceptions.roomNames)
			{
				if (!__instance.inheritNames.Contains(name))
					continue;

				int index = __instance.inheritNames.IndexOf(name);
				__instance.roomsToInherit.RemoveAt(index);
				__instance.inheritNames.RemoveAt(index);
				__instance.inheritParents.RemoveAt(index);

				break;
			}
		}

		CheckPointToUpdate cp2u = __instance.GetComponent<CheckPointToUpdate>();
		if (cp2u == null) return;

		if (__instance.defaultRooms.Count == 0) return;

		// Each key is used as an index into defaultRooms, and the stored value replaces the room
		// at that index.
		foreach (int r in cp2u.rooms.Keys)
		{
			__instance.defaultRooms[r] = cp2u.rooms[r];
		}

		__instance.StartCoroutine(UpdateRooms(__instance));
	}

	/// <summary>
	/// Waits one second, rewinds the shared cursor i to the first room, and then runs UpdateRooms
	/// from there.
	/// </summary>
	public static IEnumerator UpdateRooms(CheckPoint __instance)
	{
		yield return new WaitForSeconds(1f);
		__instance.i = 0;
		__instance.UpdateRooms();
		yield return new WaitForSeconds(0.1f);
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(CheckPoint), "ResetRoom")]
	public static bool ResetRoomPrefix(CheckPoint __instance)
	{
		if (!Util.IsPatched) return true;

		// A room with either copy missing is skipped but still counted, so the recursion still
		// reaches the end of the list.
		if (__instance.newRooms[__instance.i] != null && __instance.defaultRooms[__instance.i] != null)
		{
			Vector3 pos = __instance.newRooms[__instance.i].transform.position;
			// The old copy is deactivated first because Destroy only takes effect at the end of
			// the frame. The new copy takes the old copy's position, but the default's rotation
			// and parent.
			__instance.newRooms[__instance.i].SetActive(false);
			UnityEngine.Object.Destroy(__instance.newRooms[__instance.i]);
			__instance.newRooms[__instance.i] = UnityEngine.Object.Instantiate(__instance.defaultRooms[__instance.i], pos, __instance.defaultRooms[__instance.i].transform.rotation, __instance.defaultRooms[__instance.i].transform.parent);
			__instance.newRooms[__instance.i].SetActive(true);

			Bonus[] bonuses = __instance.newRooms[__instance.i].GetComponentsInChildren<Bonus>(true);
			if (bonuses != null && bonuses.Length != 0)
			{
				for (int j = 0; j < bonuses.Length; j++)
				{
					// Bonuses in the fresh copy, including inactive ones, refresh their stats
					// manager reference.
					bonuses[j].UpdateStatsManagerReference();
				}
			}
		}

		// Each call handles room i and then re-enters this prefix with i + 1. Example: with 3
		// rooms, calls run at i = 0, 1 and 2, and only the i = 2 call reaches the respawn branch.
		// i is not rewound here.
		if (__instance.i + 1 < __instance.defaultRooms.Count)
		{
			++__instance.i;
			__instance.ResetRoom();
		}
		else
		{
			if (__instance.toActivate)
			{
				__instance.toActivate.SetActive(true);
			}

			__instance.onRestart?.Invoke();
			if (!__instance.activated)
			{
				__instance.activated = true;
				if (__instance.graphic)
				{
					__instance.graphic.SetActive(false);
				}
			}

			// The player is placed 1.25 units along the checkpoint's up axis; the rigidbody
			// position is set to the same point below.
			__instance.player.transform.position = __instance.transform.position + __instance.transform.up * 1.25f;
			Rigidbody rb = __instance.player.GetComponent<Rigidbody>();
			rb.velocity = Vector3.zero;
			if (__instance.nm == null)
			{
				__instance.nm = MonoSingleton<NewMovement>.Instance;
			}

			CameraController cc = __instance.nm.cc;

			// Custom gravity is off while the camera's rotation state is reset to identity and
			// world gravity. It is then switched back on with the gravity vector stored by
			// ActivateCheckPointPrefix.
			__instance.nm.rb.SetCustomGravityMode(false);

			cc.gravityRotation = Quaternion.identity;
			cc.gravityVec = Physics.gravity.normalized;
			cc.rotationOffset = Quaternion.identity;
			cc.transitionRotationZ = 0f;
			cc.transitionRotationZSmooth = 0f;
			cc.tiltRotationZ = 0f;
			cc.tiltRotationZSmooth = 0f;
			// Example: a checkpoint at 90 degrees with no additional rotation gives a yaw of
			// 90.01. When the player's parent is tagged Moving, the parent's yaw is subtracted, so
			// the yaw is relative to that parent.
			float yaw = __instance.transform.rotation.eulerAngles.y + 0.01f + __instance.additionalSpawnRotation;
			if (__instance.player && __instance.player.transform.parent && __instance.player.transform.parent.gameObject.CompareTag("Moving"))
			{
				yaw -= __instance.player.transform.parent.rotation.eulerAngles.y;
			}

			if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.FPS)
			{
				cc.ResetCamera(yaw, 0f);
			}
			else
			{
				MonoSingleton<PlatformerMovement>.Instance.ResetCamera(yaw, 0f);
			}

			cc.ApplyRotations(applyToCamera: false);

			__instance.nm.rb.SetCustomGravity(__instance.gravity);
			__instance.nm.rb.SetCustomGravityMode(true);

			__instance.nm.gc.heavyFall = false;
			cc.Transform(Matrix4x4.identity, __instance.gravity);
			MonoSingleton<CameraController>.Instance.activated = true;
			rb.position = __instance.transform.position + __instance.transform.up * 1.25f;
			if (!__instance.nm.enabled)
			{
				__instance.nm.enabled = true;
			}

			__instance.nm.Respawn();
			__instance.nm.GetHealth(0, silent: true);
			__instance.nm.cc.StopShake();
			__instance.nm.ActivatePlayer();
			if (MonoSingleton<PlayerTracker>.Instance.playerType == PlayerType.Platformer)
			{
				MonoSingleton<PlatformerMovement>.Instance.transform.position = __instance.transform.position;
				MonoSingleton<PlatformerMovement>.Instance.rb.velocity = Vector3.zero;
				MonoSingleton<PlatformerMovement>.Instance.playerModel.rotation = __instance.transform.rotation;
				if (__instance.additionalSpawnRotation != 0f)
				{
					MonoSingleton<PlatformerMovement>.Instance.playerModel.Rotate(Vector3.up, __instance.additionalSpawnRotation);
				}

				MonoSingleton<PlatformerMovement>.Instance.gameObject.SetActive(value: true);
				MonoSingleton<PlatformerMovement>.Instance.SnapCamera();
				MonoSingleton<PlatformerMovement>.Instance.Respawn();
				MonoSingleton<CrateCounter>.Instance.ResetUnsavedStuff();
			}
		}

		return false;
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(CheckPoint), "UpdateRooms")]
	public static void UpdateRoomsPrefix(CheckPoint __instance)
	{
		// This prefix does not check Util.IsPatched. Being void, it lets the original UpdateRooms
		// run afterwards with i as left here. A room without a GoreZone makes it advance i and
		// recurse; after the last index it wraps i to 0.
		if (__instance.defaultRooms[__instance.i].GetComponent<GoreZone>() != null) return;

		if (__instance.i + 1 < __instance.defaultRooms.Count)
		{
			++__instance.i;
			__instance.UpdateRooms();
		}
		else
		{
			__instance.i = 0;
		}
	}

	[HarmonyPrefix]
	[HarmonyPatch(typeof(CheckPoint), "ActivateCheckPoint")]
	public static bool ActivateCheckPointPrefix(CheckPoint __instance)
	{
		if (!Util.IsPatched) return true;

		__instance.sm = MonoSingleton<StatsManager>.Instance;
		__instance.inDuringResetSafety = false;
		// Moving to a different checkpoint resets the same-checkpoint restart count. It also
		// reactivates the old checkpoint if that one asks for it.
		if (__instance.sm.currentCheckPoint && __instance.sm.currentCheckPoint != __instance)
		{
			MonoSingleton<NewMovement>.Instance.sameCheckpointRestarts = 0;
			if (__instance.sm.currentCheckPoint.resetOnGetOtherCheckpoint)
			{
				__instance.sm.currentCheckPoint.ReactivateCheckpoint();
			}
		}

		// This gravity vector is what ResetRoomPrefix restores when the player respawns here.
		__instance.gravity = MonoSingleton<NewMovement>.Instance.rb.GetGravityVector();
		__instance.sm.currentCheckPoint = __instance;
		__instance.activated = true;
		if (!__instance.invisible && __instance.activateEffect.RuntimeKeyIsValid())
		{
			UnityEngine.Object.Instantiate(__instance.activateEffect.ToAsset(), MonoSingleton<PlayerTracker>.Instance.GetPlayer().position, Quaternion.identity);
		}

		if (__instance.graphic)
		{
			__instance.graphic.SetActive(value: false);
		}

		if (MonoSingleton<PlatformerMovement>.Instance)
		{
			MonoSingleton<CrateCounter>.Instance.SaveStuff();
		}

		if (MonoSingleton<Logic.MapVarManager>.Instance)
		{
			MonoSingleton<Logic.MapVarManager>.Instance.StashStore();
		}

		__instance.stylePoints = __instance.sm.stylePoints;
		__instance.restartKills = 0;
		if (MonoSingleton<ChallengeManager>.Instance)
		{
			__instance.challengeAlreadyFailed = MonoSingleton<ChallengeManager>.Instance.challengeFailed;
		}

		if (MonoSingleton<ChallengeManager>.Instance)
		{
			__instance.challengeAlreadyDone = MonoSingleton<ChallengeManager>.Instance.challengeDone;
		}

		// Runs only when firstTime is already false. It empties both room lists and moves every
		// entry of rooms into the inherit lists, leaving rooms empty so they are added once.
		if (!__instance.firstTime)
		{
			__instance.defaultRooms.Clear();
			__instance.newRooms.Clear();
			if (__instance.rooms.Length != 0)
			{
				foreach (GameObject go in __instance.rooms)
				{
					__instance.roomsToInherit.Add(go);
					__instance.inheritNames.Add(go.name);
					__instance.inheritParents.Add(go.transform.parent);
				}

				__instance.rooms = Array.Empty<GameObject>();
			}
		}

		if (__instance.shud == null)
		{
			__instance.shud = MonoSingleton<StyleHUD>.Instance;
		}

		InheritCheckpointRooms(__instance);

		MonoSingleton<BloodsplatterManager>.Instance.SaveBloodstains();
		__instance.firstTime = false;

		return false;

	}

	/// <summary>
	/// For each inherited room, finds the children of the recorded parent whose names match once
	/// "(Clone)" is ignored. One match is kept and the rest are destroyed. The kept child is
	/// inherited only if it has a GoreZone. Entries whose parent is null are skipped.
	/// </summary>
	public static void InheritCheckpointRooms(CheckPoint __instance)
	{
		if (__instance.roomsToInherit.Count > 0)
		{
			for (int i = 0; i < __instance.roomsToInherit.Count; ++i)
			{
				string name = __instance.inheritNames[i];
				name = name.Replace("(Clone)", "");

				GameObject kept = null;
				if (__instance.inheritParents[i] == null)
					continue;

				// The search runs from the last child, so the kept match is the one with the
				// highest sibling index.
				for (int j = __instance.inheritParents[i].childCount - 1; j >= 0; --j)
				{
					GameObject child = __instance.inheritParents[i].GetChild(j).gameObject;
					if (child.name.Replace("(Clone)", "") != name)
						continue;

					if (kept == null)
					{
						kept = child;
						continue;
					}

					UnityEngine.Object.Destroy(child);
				}

				if (kept != null && kept.GetComponent<GoreZone>() != null)
				{
					__instance.InheritRoom(kept);
				}
			}
		}
	}
}
