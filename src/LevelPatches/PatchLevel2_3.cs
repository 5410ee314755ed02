using System;
using System.Linq;
using BillionNemesis.Func;
using SpawnerArmExtras;
using TMPro;
using UnityEngine;

namespace BillionNemesis.LevelPatches;

public static class PatchLevel2_3
{
	/// <summary>
	/// Each rank table lists four thresholds. Kill and style go up, while time goes down because
	/// less time means a better run.
	/// </summary>
	public static int[] killRanks = new int[4] { 23, 46, 55, 64 };

	public static int[] styleRanks = new int[4] { 14000, 19000, 22500, 25000 };

	public static int[] timeRanks = new int[4] { 580, 510, 450, 400 };

	public static void Patch()
	{
		// Rooms are patched in the order the player reaches them. The checkpoint refresh must come
		// last so it picks up every room changed here.
		FirstRoom();
		WaterfallRoom();
		FirstRoomGoBack();
		FactoryRoom();
		FirstRoomGoBack2();
		FinalRoom();
		FinalRoomTerminal();
		CheckpointFuncs.UpdateAllRoomsInCheckpoints();
	}

	public static void FirstRoom()
	{
		Transform transform = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		Transform transform2 = transform.Find("Wave 1");
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger 1A");
		ActivateArena arena2 = ArenaFuncs.GetArena(transform, "Trigger 1B");
		ActivateArena[] array = new ActivateArena[2] { arena, arena2 };
		// Both main hall triggers are linked, so either can start the room. Setting onlyWave to
		// false lets both stay usable rather than behaving as a single one-shot wave.
		ArenaFuncs.AddArenaLink(transform, array, deleteWhenActivated: false);
		Door door = GeneralFuncs.FindDoor("DoorLust");
		Door door2 = GeneralFuncs.FindDoor("DoorLust (6)");
		Door[] doors = new Door[2] { door, door2 };
		ActivateArena[] array2 = array;
		foreach (ActivateArena obj in array2)
		{
			obj.doors = doors;
			obj.onlyWave = false;
		}
		ActivateNextWave activateNextWave = WaveFuncs.AddActivation(transform2, Array.Empty<Door>());
		// The original enemies of Wave 1 are cleared. The new ones below are bound to the two
		// linked triggers.
		WaveFuncs.ClearWave(transform2, Array.Empty<ActivateNextWave>(), array);
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Watchtower"], new Vector3(0f, -7.5f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave }, array);
		ObjectManipulationFuncs.SwitchToOutdoors(nemesisEnemy.transform);
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(17f, 19f, 407f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave }, array);
		EnemyFuncs.SetShockwaveShufflerValues(nemesisEnemy2, 5f, 0f, null, null, 1.5f);
		// For this Shuffler, nonSolid is set to true and includeGibLit to false, unlike the plain
		// calls used on the Watchtowers.
		ObjectManipulationFuncs.SwitchToOutdoors(nemesisEnemy2.transform, nonSolid: true, includeGibLit: false);
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Watchtower"], new Vector3(12f, -7.5f, 387f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave }, array);
		ObjectManipulationFuncs.SwitchToOutdoors(nemesisEnemy3.transform);
		NemesisEnemy nemesisEnemy4 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(0f, -6f, 375f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activateNextWave }, array);
		EnemyFuncs.SetShockwaveShufflerValues(nemesisEnemy4, 5f, 2.5f, null, null, 1.5f);
		Transform transform3 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 2").transform;
		ActivateNextWave nextWave = WaveFuncs.AddActivation(transform3, Array.Empty<Door>());
		// Wave 2 spawns only when activateNextWave finishes, which means all four enemies of wave
		// 1 are dead.
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(10f, 0f, 400f), GeneralFuncs.Quat_45, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { activateNextWave });
		NemesisEnemy nemesisEnemy5 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Schism"], new Vector3(17.5f, 12.5f, 372.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { activateNextWave });
		EnemyFuncs.ApplyRadiance(nemesisEnemy5, isNerf: false, buffSpeed: true, buffHealth: true, buffDamage: false);
		EnemyFuncs.AddStopper(nemesisEnemy5, stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy nemesisEnemy6 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Sentry"], new Vector3(-15f, 17.5f, 415f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { activateNextWave });
		EnemyFuncs.AddStopper(nemesisEnemy6, stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy nemesisEnemy7 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Schism"], new Vector3(-17.5f, 12.5f, 372.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { activateNextWave });
		EnemyFuncs.ApplyRadiance(nemesisEnemy7, isNerf: false, buffSpeed: true, buffHealth: true, buffDamage: false);
		EnemyFuncs.AddStopper(nemesisEnemy7, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Mortar"], new Vector3(0f, -25f, 390f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { activateNextWave });
		Transform transform4 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 3").transform;
		// Wave 3 gets both doors, with door passed as the separate door argument. It passes
		// lastWave as true explicitly, unlike the earlier waves.
		ActivateNextWave activateNextWave2 = WaveFuncs.AddActivation(transform4, doors, door, lastWave: true);
		NemesisEnemy nemesisEnemy8 = EnemyFuncs.AddEnemyNoTrigger(transform4, LevelAssets.Enemies["PowerEffect"], new Vector3(0f, 20f, 400f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { nextWave });
		// Unlike the Schisms, this radiance is a nerf, marked by the blue halo. It takes the extra
		// values 0.75 and 0.5.
		EnemyFuncs.ApplyRadiance(nemesisEnemy8, isNerf: true, buffSpeed: true, buffHealth: true, buffDamage: false, 0.75f, 0.5f);
		GameObject gameObject = GeneralFuncs.MakeEmpty(transform, "RadianceNerfMessage");
		// The message object starts inactive and only appears when wave 2 finishes, since wave 2's
		// toActivate turns it on.
		gameObject.SetActive(value: false);
		ObjectActivatorFuncs.AddHudMessage(gameObject, "Enemies can have <color=#00ffff>reduced health/speed/damage</color>. This is marked by a <color=#00ffff>blue halo</color> and a black-and-white effect", true, 7f, false, true, "", false, false);
		nextWave.toActivate = new GameObject[1] { gameObject };
	}

	public static void WaterfallRoom()
	{
		// Every original enemy group in this arena is hidden and its trigger's enemy list is
		// emptied, so only the waves built below can spawn here.
		Transform transform = GeneralFuncs.FindInactive("2 - Sewer Arena/2 Stuff/Enemies");
		// The names must match the children under "2 - Sewer Arena/2 Stuff/Enemies" exactly;
		// Transform.Find returns null for a missing name, and the SetActive call would then throw.
		string[] array = new string[5] { "Wave 1A", "Wave 1B", "Wave 2A", "Wave 2B", "Deathmarkers" };
		foreach (string name in array)
		{
			transform.Find(name).gameObject.SetActive(value: false);
		}
		Transform transform2 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 1").transform;
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger");
		arena.enemies = Array.Empty<GameObject>();
		Door door = GeneralFuncs.FindDoor("DoorLust (3)");
		Door door2 = GeneralFuncs.FindDoor("DoorLust (4)");
		Door[] doors = new Door[2] { door, door2 };
		ActivateNextWave activateNextWave = WaveFuncs.AddActivation(transform2, doors, door2, lastWave: true);
		ObjectActivatorFuncs.AddHudMessage(arena.gameObject, "<color=#ff0059>PUPPETEER</color>: creates puppets of an enemy until it's broken", true, 4f, false, false, "", false, false);
		ArenaFuncs.SetArenaDelay(arena, 1.5f);
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["IdolCase"], new Vector3(-15f, 2.5f, 516.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["PuppeteerCase"], new Vector3(-10f, 2.5f, 516.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.SetPuppeteerValues(nemesisEnemy2, null, 2f);
		// The Mindflayer is protected by both cases, so it stays shielded until both cases are
		// opened and broken.
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Mindflayer"], new Vector3(-27.5f, 3f, 482f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena }), new NemesisEnemy[2] { nemesisEnemy, nemesisEnemy2 });
		GameObject[] toActivateIfIdolDead = new GameObject[2]
		{
			EnemyFuncs.GetCaseOpener(nemesisEnemy),
			EnemyFuncs.GetCaseOpener(nemesisEnemy2)
		};
		// This second counter tracks only the Strays and Eyes below. It exists so wave 2's enemies
		// can spawn as soon as those six die, while the Mindflayer and the cases may still be
		// alive.
		ActivateNextWave activateNextWave2 = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// Each of these enemies counts toward both the wave-end activation and the early spawn of
		// wave 2.
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Stray"], new Vector3(0f, -2.3f, 464.5f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Stray"], new Vector3(0f, -2.3f, 499.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(nemesisEnemy3, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Eye"], new Vector3(10f, 16f, 497.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Eye"], new Vector3(10f, 16f, 466.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Eye"], new Vector3(-42.5f, 15f, 464.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Eye"], new Vector3(-42.5f, 15f, 499.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { activateNextWave, activateNextWave2 }, new ActivateArena[1] { arena });
		Transform transform3 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 2").transform;
		ActivateNextWave activateNextWave3 = WaveFuncs.AddActivation(transform3, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// Wave 2 spawns when the Strays and Eyes die (activateNextWave2); once it is dead, it opens
		// the two cases from wave 1.
		activateNextWave3.toActivate = toActivateIfIdolDead;
		// Its death marker counts one more death for activateNextWave, so the arena ends once
		// wave 2 and every enemy of wave 1, the idol case and the puppeteer case included, are dead.
		WaveFuncs.AddDeathMarker(transform2, activateNextWave3, new ActivateNextWave[1] { activateNextWave });
		NemesisEnemy nemesisEnemy4 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["FuchsiaDown"], new Vector3(-41f, 16.5f, 482f), Quaternion.Euler(30f, 90f, 0f), new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.SetFuchsiaValues(nemesisEnemy4, null, 90f);
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Swordsmachine"], new Vector3(0f, 1.6f, 482f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Sentry"], new Vector3(-15f, -2.4f, 499f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Sentry"], new Vector3(-15f, -2.4f, 465f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave2 });
	}

	public static void FirstRoomGoBack()
	{
		Transform transform = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		Transform transform2 = transform.Find("Wave 2");
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger 2");
		ActivateNextWave nextWave = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: true);
		arena.onlyWave = false;
		// The trigger is enlarged to 40 × 30 × 80 and recentred at (0, -4, 360), so coming back to
		// the hall sets it off across a wider area.
		arena.transform.localScale = new Vector3(40f, 30f, 80f);
		arena.transform.position = new Vector3(0f, -4f, 360f);
		WaveFuncs.ClearWave(transform2, Array.Empty<ActivateNextWave>(), new ActivateArena[1] { arena });
		NemesisEnemy idol = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Idol"], new Vector3(15f, 12f, 375f), GeneralFuncs.Quat_315, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Virtue"], new Vector3(-23f, 5f, 390f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(nemesisEnemy, stopDashing: true, stopWalking: true, stopTeleporting: true);
		// This Virtue is shielded by the idol spawned just above.
		EnemyFuncs.SetIdolTarget(nemesisEnemy, idol);
		NemesisEnemy cerberus = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Enrager"], new Vector3(31f, -10f, 385f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		// With dontChangeTarget false, the Enrager starts on the MaliciousFace but may move on to
		// another target.
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["MaliciousFace"], new Vector3(10f, 0f, 400f), GeneralFuncs.Quat_225, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena }), cerberus, dontChangeTarget: false);
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Idol"], new Vector3(-11f, -8f, 379f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Enrager"], new Vector3(33.5f, -14.5f, 351.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy4 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Virtue"], new Vector3(33.5f, -9f, 345f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(nemesisEnemy4, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.SetIdolTarget(nemesisEnemy4, new NemesisEnemy[2] { nemesisEnemy2, nemesisEnemy3 });
	}

	public static void FactoryRoom()
	{
		Transform transform = GeneralFuncs.FindInactive("3 - Arena 2/3 Stuff");
		Transform transform2 = transform.Find("Wave 1");
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger");
		ActivateNextWave waveToClear = transform2.GetComponent<ActivateNextWave>();
		Transform transform3 = transform.Find("Wave 2");
		ActivateNextWave activateNextWave2 = transform3.GetComponent<ActivateNextWave>();
		WaveFuncs.ClearWave(transform2, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		ActivateNextWave activateNextWave = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["IdolCase"], new Vector3(53.5f, 0f, 487.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		NemesisEnemy mirrorReaper = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["MirrorReaper"], new Vector3(91f, 0f, 480f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// Radiance is applied with the last two values set to 0.25 and 0.25 / 18.75, which is
		// about 0.0133.
		EnemyFuncs.ApplyRadiance(mirrorReaper, isNerf: true, buffSpeed: true, buffHealth: true, buffDamage: false, 0.25f, 0.25f / 18.75f);
		EnemyFuncs.SetIdolTarget(mirrorReaper, nemesisEnemy);
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Mindflayer"], new Vector3(91f, 19f, 440f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Guttertank"], new Vector3(40f, 21f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(nemesisEnemy2, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Virtue"], new Vector3(41f, 25.5f, 500f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Virtue"], new Vector3(43.5f, 15f, 445f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Drone"], new Vector3(60f, 23f, 477.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Drone"], new Vector3(78.5f, 15f, 452.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Drone"], new Vector3(63.5f, 15f, 452.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, activateNextWave }, new ActivateArena[1] { arena });
		activateNextWave.toActivate = new GameObject[1] { EnemyFuncs.GetCaseOpener(nemesisEnemy) };
		// Wave 2 keeps its original ActivateNextWave, but its original enemies are cleared. The
		// new enemies spawn only when waveToClear finishes, instead of from an arena trigger.
		WaveFuncs.ClearWaveNoTrigger(transform3, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear }, null);
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Ferryman"], new Vector3(58f, 20f, 485f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy nemesisEnemy4 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Enrager"], new Vector3(51f, -4.5f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy nemesisEnemy5 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Cerberus"], new Vector3(41f, 21f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		EnemyFuncs.SetIdolTarget(nemesisEnemy5, nemesisEnemy4);
		NemesisEnemy nemesisEnemy6 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Enrager"], new Vector3(51f, 19.5f, 500f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy nemesisEnemy7 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Cerberus"], new Vector3(91f, 10f, 485f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		EnemyFuncs.SetIdolTarget(nemesisEnemy7, nemesisEnemy6);
		NemesisEnemy nemesisEnemy8 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Enrager"], new Vector3(91f, -0.5f, 485f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy nemesisEnemy9 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Cerberus"], new Vector3(91f, 0f, 465f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave2 }, new ActivateNextWave[1] { waveToClear });
		EnemyFuncs.SetIdolTarget(nemesisEnemy9, nemesisEnemy8);
		// The Ferryman teleports once its x, y and z checks all hold: x against 45.5, y against
		// -1, and z against 475.5 with the greater comparison on z. Its destination is (46, 0,
		// 480).
		TeleportCondition teleportCondition = EnemyFuncs.AddTeleportOnCondition(nemesisEnemy3).AddCondition(new Vector3(46f, 0f, 480f));
		teleportCondition.AddAxis(nemesisEnemy3.transform, 'x', 45.5f);
		teleportCondition.AddAxis(nemesisEnemy3.transform, 'y', -1f);
		teleportCondition.AddAxis(nemesisEnemy3.transform, 'z', 475.5f, greater: true);
		NemesisEnemy[] array = new NemesisEnemy[3] { nemesisEnemy5, nemesisEnemy7, nemesisEnemy9 };
		foreach (NemesisEnemy obj in array)
		{
			// Each Cerberus is moved up by 5 units once its y check against 0 holds. The value 3
			// is passed as the fourth argument to AddCondition.
			EnemyFuncs.AddTeleportOnCondition(obj).AddCondition(new Vector3(0f, 5f, 0f), isMoveVectorAbsolute: false, ignoreAbsoluteMoveVectorZeroAxes: false, 3f).AddAxis(obj.transform, 'y', 0f, true, true, true, false, true, true);
		}
		Transform gameObject = GeneralFuncs.FindInactive("3 - Arena 2/3 Nonstuff/Obstacles");
		DeathZone[] componentsInChildren = gameObject.GetComponentsInChildren<DeathZone>(includeInactive: true);
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// MirrorReaper is excluded from every death zone under the obstacles, including
			// inactive ones.
			Util.ArrayAdd(ref componentsInChildren[i].unaffectedEnemyTypes, EnemyType.MirrorReaper);
			// Death zones whose parent's name contains "Piston" are changed to hurt the player
			// only, and enemies can dodge them.
			if (componentsInChildren[i].transform.parent.name.Contains("Piston"))
			{
				componentsInChildren[i].affected = AffectedSubjects.PlayerOnly;
				componentsInChildren[i].enemiesCanDodge = true;
				componentsInChildren[i].enemyAffected = false;
			}
		}
	}

	public static void FirstRoomGoBack2()
	{
		Transform transform = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		Transform transform2 = transform.Find("Wave 3");
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger 3");
		ActivateNextWave waveToClear = transform2.GetComponent<ActivateNextWave>();
		WaveFuncs.ClearWave(transform2, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// Two counters are set with the values 1 and 2 in the same argument position. The drone
		// and the cases are tied to the first, and the four Mannequins to the second.
		ActivateNextWave activateNextWave = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		ActivateNextWave activateNextWave2 = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 2, null, noActivationDelay: false, forEnemies: true);
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Providence"], new Vector3(12f, 18.5f, 390f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// The MirrorReaper is added without a spawn effect but still counts toward waveToClear.
		EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["MirrorReaper"], new Vector3(-15f, -7.4f, 385f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena }, spawnEffect: false);
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["IdolCase"], new Vector3(-2.5f, -25f, 350f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave });
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["PuppeteerCase"], new Vector3(2.5f, -25f, 392.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave });
		EnemyFuncs.SetPuppeteerValues(nemesisEnemy2, killPuppetsOnDeath: false, .5f);
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Drone"], new Vector3(0f, -7.5f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave });
		// The drone is immune to friendly fire. Because it is shielded by both cases, other
		// enemies' attacks alone cannot clear it.
		nemesisEnemy3.eid.immuneToFriendlyFire = true;
		EnemyFuncs.SetIdolTarget(nemesisEnemy3, new NemesisEnemy[2] { nemesisEnemy, nemesisEnemy2 });
		EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Mannequin"], new Vector3(2f, -24.9f, 358f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Mannequin"], new Vector3(-2f, -24.9f, 358f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Mannequin"], new Vector3(-22.5f, -17.4f, 392.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Mannequin"], new Vector3(-22.5f, -17.4f, 387.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { activateNextWave2 });
		// Killing all four Mannequins opens the idol case and the puppeteer case that shield the
		// drone.
		activateNextWave2.toActivate = new GameObject[2]
		{
			EnemyFuncs.GetCaseOpener(nemesisEnemy),
			EnemyFuncs.GetCaseOpener(nemesisEnemy2)
		};
	}

	public static void FinalRoom()
	{
		Transform transform = GeneralFuncs.FindInactive("5 - Final Arena/5 Stuff");
		// As in the waterfall room, every original group is hidden here, including "DeathMarkers",
		// so the old completion logic cannot fire alongside the new waves.
		string[] array = new string[5] { "Main Wave", "Wave 1", "Wave 2", "Wave 3", "DeathMarkers" };
		foreach (string name in array)
		{
			transform.Find(name).gameObject.SetActive(value: false);
		}
		Transform transform2 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 1").transform;
		ActivateArena arena = ArenaFuncs.GetArena(transform, "Trigger");
		ActivateNextWave activateNextWave = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// The trigger's enemy list is cleared and handed only the enemies spawned below through
		// the arena argument.
		arena.enemies = Array.Empty<GameObject>();
		EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Gutterman"], new Vector3(-74f, 17.5f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena }), stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy nemesisEnemy = EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Puppeteer"], new Vector3(-69.5f, 17f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.SetPuppeteerValues(nemesisEnemy, killPuppetsOnDeath: false);
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(transform2, LevelAssets.Enemies["Guttertank"], new Vector3(-121f, 0f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave }, new ActivateArena[1] { arena }), nemesisEnemy);
		ActivateNextWave activateNextWave2 = WaveFuncs.AddActivation(transform2, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(-73f, 9f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave }, new ActivateNextWave[1] { activateNextWave2 });
		NemesisEnemy nemesisEnemy2 = EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Puppeteer"], new Vector3(-127f, 4.5f, 357.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.SetPuppeteerValues(nemesisEnemy2, killPuppetsOnDeath: false);
		NemesisEnemy nemesisEnemy3 = EnemyFuncs.AddEnemyNoTrigger(transform2, LevelAssets.Enemies["Providence"], new Vector3(-107.5f, 20f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave }, new ActivateNextWave[1] { activateNextWave2 });
		EnemyFuncs.SetIdolTarget(nemesisEnemy3, nemesisEnemy2);
		Transform transform3 = GeneralFuncs.MakeEmpty(transform, "Nemesis Wave 2").transform;
		// The final wave is built with the arena's own doors and is marked as the last wave.
		// Clearing it activates the final door opener.
		ActivateNextWave activateNextWave3 = WaveFuncs.AddActivation(transform3, arena.doors, null, lastWave: true);
		activateNextWave3.toActivate = new GameObject[1] { GeneralFuncs.FindInactive("5 - Final Arena/5 Stuff/FinalRoom/FinalDoor/FinalDoorOpener").gameObject };
		// PowerEffect is immune to friendly fire, so other enemies in the wave cannot remove it.
		EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["PowerEffect"], new Vector3(-112.5f, 15f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave }).eid.immuneToFriendlyFire = true;
		NemesisEnemy insurrectionist = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Insurrectionist"], new Vector3(-89f, 5f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave });
		// The threshold is 37.5 (75 / 2), tied to the Insurrectionist. The Watchtower below is
		// added with nextWaveHP as an extra trigger, so it comes in once that health condition is
		// met.
		ActivateNextWaveHP nextWaveHP = WaveFuncs.AddActivationHP(transform3, 75f / 2f, insurrectionist);
		ActivateNextWave activateNextWave4 = WaveFuncs.AddActivation(transform3, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		NemesisEnemy nemesisEnemy4 = EnemyFuncs.AddEnemyNoTrigger(transform3, LevelAssets.Enemies["Watchtower"], new Vector3(-87f, 15f, 405f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { activateNextWave3 }, new ActivateNextWave[1] { activateNextWave4 }, new ActivateNextWaveHP[1] { nextWaveHP });
		// This rotation on enemyScale is set separately from the spawn rotation Quat_0.
		nemesisEnemy4.enemyScale.rotation = Quaternion.Euler(0f, 90f, 270f);
		nemesisEnemy4.eid.immuneToFriendlyFire = true;
		GameObject gameObject = GeneralFuncs.MakeEmpty(transform, "GravitySwitcher");
		gameObject.SetActive(value: false);
		ObjectActivatorFuncs.AddGravitySwitcher(gameObject, new Vector3(-40f, 0f, 0f), instant: false);
		// The gravity switcher turns on when the first wave of the final arena is cleared. It is
		// added to toActivate instead of replacing it, so any earlier entries are kept.
		Util.ArrayAdd(ref activateNextWave.toActivate, gameObject);
		Transform transform4 = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff/Decorations");
		// Index 5 is left out, so colliders under that decoration child stay enabled. Indexes are
		// child order under "Decorations", so reordering the children changes which objects lose
		// collision.
		int[] array2 = new int[7] { 0, 1, 2, 3, 4, 6, 7 };
		foreach (int num in array2)
		{
			bool flag = false;
			if (num == 1 || num == 2)
			{
				flag = true;
			}
			Collider[] componentsInChildren = transform4.GetChild(num).GetComponentsInChildren<Collider>(includeInactive: true);
			for (int num2 = 0; num2 < componentsInChildren.Length; num2++)
			{
				// Under children 1 and 2, colliders named "Cube (7)" stay enabled. Every other
				// collider under the listed children is turned off.
				if (!flag || componentsInChildren[num2].name != "Cube (7)")
				{
					componentsInChildren[num2].enabled = false;
				}
			}
		}
		Transform transform5 = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff/Ceiling");
		Transform[] componentsInChildren2 = transform5.GetComponentsInChildren<Transform>(includeInactive: true);
		foreach (Transform transform6 in componentsInChildren2)
		{
			// Ceiling parts tagged "Slippery" are retagged "Wall". Other tags are left unchanged.
			if (transform6.tag == "Slippery")
			{
				transform6.tag = "Wall";
			}
		}
	}

	public static void FinalRoomTerminal()
	{
		Transform transform = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff");
		string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 12:</color>\r\n<align=\"justified\">Fodder enemies like Filth, Strays or Drones don't appear that much in Nemesis because it's usually hard for me to find some kind of impactful use for them in arenas (without using too many of them), or because they would just die to friendly fire. And Filth specifically I often use just to give the player something to heal off of\r\n\r\nThis is also why out of fodder I tend to use Mannequins or Soldiers since they have fast movement and explosion resistance, which makes them more of an active threat";
		Vector3 position = new Vector3(-130.5f, 23f, 358.5f);
		Quaternion rotation = Quaternion.Euler(0f, 0f, 90f);
		// The terminal is placed under "5 Nonstuff" with text scale 0.02 and centred alignment.
		Transform transform2 = ObjectFuncs.PlaceTerminalTestament(transform, text, position, rotation, false, 0.02f, 1, TextAlignmentOptions.Center);
		ObjectManipulationFuncs.SwitchToOutdoors(transform2, false, false, false, false);
	}
}
