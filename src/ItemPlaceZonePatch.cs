/*
 * While Util.IsPatched is set, this prefix replaces ItemPlaceZone.CheckItem. It reacts to the
 * ItemIdentifier found under the zone. A matching item applies the success state, a wrong item
 * only activates failure objects, and no item reverses the success state. Doors that carry a
 * DoorAltarHelper are never opened or closed here. prelim calls switch objects without playing
 * effects, firing instantiators or changing arena status counts.
 */
using HarmonyLib;
using System;
using ULTRAKILL.Portal;
using UnityEngine;
using Logic;

namespace BillionNemesis
{
	[HarmonyPatch(typeof(ItemPlaceZone))]
	public static class ItemPlaceZonePatch
	{
		[HarmonyPrefix]
		[HarmonyPatch(typeof(ItemPlaceZone), "CheckItem")]
		public static bool CheckItemPrefix(bool prelim, ItemPlaceZone __instance)
		{
			if (!Util.IsPatched) return true;

			ItemIdentifier objectInPlace = __instance.GetComponentInChildren<ItemIdentifier>();
			if (objectInPlace != null)
			{
				if (objectInPlace.itemType == __instance.acceptedItemType)
				{

					// Effects and sound play only on a real placement into a zone that did not
					// already hold the accepted item.
					if (!prelim && !__instance.hideEffects && !__instance.acceptedItemPlaced)
					{
						if (__instance.elementChangeEffect)
							__instance.elementChangeEffect.Play();

						if (__instance.soundOnActivated)
							UnityEngine.Object.Instantiate(__instance.soundOnActivated, __instance.transform.position, Quaternion.identity);
					}

					__instance.acceptedItemPlaced = true;
					objectInPlace.ipz = __instance;

					if (!__instance.hideEffects)
						objectInPlace.SendMessage("OnCorrectUse", SendMessageOptions.DontRequireReceiver);

					foreach (GameObject go in __instance.activateOnSuccess)
					{
						go.SetActive(true);
					}

					foreach (GameObject go in __instance.deactivateOnSuccess)
					{
						go.SetActive(false);
					}

					// Doors with a DoorAltarHelper are skipped here and in the other door loops.
					foreach (Door door in __instance.doors)
					{
						DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
						if (altarHelper == null) door.Open();
					}

					foreach (Door door in __instance.reverseDoors)
					{
						DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
						if (altarHelper == null) door.Close();
					}

					if (!__instance.hideEffects)
					{
						foreach (InstantiateObject instantiator in __instance.altarElements)
						{
							instantiator.gameObject.SetActive(true);
							if (!prelim && instantiator.gameObject.activeInHierarchy)
							{
								instantiator.Instantiate();
							}
						}
					}

					// Placement adds one to each arenaStatuses counter and subtracts one from each
					// reverseArenaStatuses counter. The removal branch undoes both.
					if (!prelim)
					{
						foreach (ArenaStatus status in __instance.arenaStatuses)
						{
							++status.currentStatus;
						}

						foreach (ArenaStatus status in __instance.reverseArenaStatuses)
						{
							--status.currentStatus;
						}
					}
				}
				else
				{
					foreach (GameObject go in __instance.activateOnFailure)
					{
						go.SetActive(true);
					}
				}

				// The collider is disabled while any item sits in the zone, matching or not, and
				// re-enabled once the zone is empty.
				if (__instance.col)
				{
					__instance.col.enabled = false;
				}

				return false;
			}
			else
			{
				if (__instance.col)
					__instance.col.enabled = true;

				// A real check on an empty zone that never held the accepted item stops here. This
				// way the arena counters only drop after a matching increase.
				if (!prelim && !__instance.acceptedItemPlaced)
					return false;

				foreach (GameObject go in __instance.activateOnSuccess)
					go.SetActive(false);

				foreach (GameObject go in __instance.activateOnFailure)
					go.SetActive(false);

				foreach (GameObject go in __instance.deactivateOnSuccess)
					go.SetActive(true);

				foreach (Door door in __instance.doors)
				{
					DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
					if (altarHelper == null)
					{
						// A Normal door already at closedPos is not closed again; any other door
						// type always receives Close.
						if (door.doorType != DoorType.Normal || door.transform.localPosition != door.closedPos)
							door.Close();
					}
				}

				foreach (Door door in __instance.reverseDoors)
				{
					DoorAltarHelper altarHelper = door.GetComponentInChildren<DoorAltarHelper>();
					if (altarHelper == null)
					{
						// The open position is taken as closedPos + openPos; a Normal door already
						// there is left alone.
						if (door.doorType != DoorType.Normal || door.transform.localPosition != door.closedPos + door.openPos)
							door.Open();
					}
				}

				if (!prelim)
				{
					__instance.acceptedItemPlaced = false;
					if (!__instance.hideEffects)
					{
						if (__instance.elementChangeEffect)
							__instance.elementChangeEffect.Play();

						if (__instance.soundOnDeactivated)
							UnityEngine.Object.Instantiate(__instance.soundOnDeactivated, __instance.transform.position, Quaternion.identity);
					}

					foreach (ArenaStatus status in __instance.arenaStatuses)
					{
						--status.currentStatus;
					}

					foreach (ArenaStatus status in __instance.reverseArenaStatuses)
					{
						++status.currentStatus;
					}
				}

				foreach (InstantiateObject instantiator in __instance.altarElements)
				{
					instantiator.gameObject.SetActive(false);
				}

				return false;
			}
		}
	}
}
