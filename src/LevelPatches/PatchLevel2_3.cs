/*
 * Rebuilds one level's enemy fights by editing its scene hierarchy in place. Stock wave groups are
 * found by path and then either cleared or switched off, and new enemies are spawned into them or
 * into new empty groups. Each fight is wired through ActivateNextWave objects used in two roles:
 * every enemy lists the activators its death counts toward, and an enemy added with
 * AddEnemyNoTrigger also names the activator that spawns it, so clearing one wave releases the
 * next. Doors, case openers, HUD messages and a gravity switcher hang off those activators through
 * door arguments and toActivate arrays. Patch runs the room methods in a fixed order and ends with
 * a checkpoint update; the final room also has its colliders, tags and terminal text changed.
 */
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
	/// Each of the three arrays holds four values: kill counts and style scores rise from one entry
	/// to the next, while timeRanks falls from 580 to 400.
	/// </summary>
	public static int[] killRanks = new int[4] { 23, 46, 55, 64 };

	public static int[] styleRanks = new int[4] { 14000, 19000, 22500, 25000 };

	public static int[] timeRanks = new int[4] { 580, 510, 450, 400 };

	/// <summary>
	/// FirstRoom, FirstRoomGoBack and FirstRoomGoBack2 work on Wave 1, Wave 2 and Wave 3 of the
	/// same Main Hall enemies node, so none of them undoes another's wave.
	/// </summary>
	public static void Patch()
	{
		FirstRoom();
		WaterfallRoom();
		FirstRoomGoBack();
		FactoryRoom();
		FirstRoomGoBack2();
		FinalRoom();
		FinalRoomTerminal();
		// This runs only after all seven room methods, so it sees the hierarchy with every edit
		// applied.
		CheckpointFuncs.UpdateAllRoomsInCheckpoints();
	}

	/// <summary>
	/// Turns the Main Hall's first fight into a chain of three stages. The four enemies in Wave 1
	/// count toward wave2Activator, the five in Nemesis Wave 2 count toward nextWave, and the
	/// single PowerEffect in Nemesis Wave 3 counts toward doorActivator.
	/// </summary>
	public static void FirstRoom()
	{
		Transform enemies = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		// Transform.Find returns null when no direct child has this exact name, so renaming the
		// stock group would hand null to every call below.
		Transform wave1 = enemies.Find("Wave 1");
		ActivateArena arena = ArenaFuncs.GetArena(enemies, "Trigger 1A");
		ActivateArena arena2 = ArenaFuncs.GetArena(enemies, "Trigger 1B");
		// Both triggers go to AddArenaLink together and are also passed as the arena list of every
		// Wave 1 enemy, so either trigger is tied to the same enemies.
		ActivateArena[] arenas = new ActivateArena[2] { arena, arena2 };
		ArenaFuncs.AddArenaLink(enemies, arenas, deleteWhenActivated: false);
		Door door = GeneralFuncs.FindDoor("DoorLust");
		Door door2 = GeneralFuncs.FindDoor("DoorLust (6)");
		Door[] doors = new Door[2] { door, door2 };
		// The two triggers get the same door pair and the same onlyWave setting, so they stay
		// identical in these respects whichever one fires.
		foreach (ActivateArena linkedArena in arenas)
		{
			linkedArena.doors = doors;
			linkedArena.onlyWave = false;
		}
		// This activator must exist before the enemies, because each AddEnemy call below lists it
		// as a counter. It has no doors, so clearing Wave 1 opens nothing by itself.
		ActivateNextWave wave2Activator = WaveFuncs.AddActivation(wave1, Array.Empty<Door>());
		// ClearWave gets an empty activator array here, whereas FactoryRoom and FirstRoomGoBack2
		// pass the wave's own ActivateNextWave component.
		WaveFuncs.ClearWave(wave1, Array.Empty<ActivateNextWave>(), arenas);
		// Each AddEnemy call takes the parent wave, a position, a rotation preset, the activators
		// the death counts toward, and the triggers tied to the enemy.
		NemesisEnemy watchtower = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Watchtower"], new Vector3(0f, -7.5f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2Activator }, arenas);
		ObjectManipulationFuncs.SwitchToOutdoors(watchtower.transform);
		NemesisEnemy shockwaveShuffler = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(17f, 19f, 407f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2Activator }, arenas);
		// The two Shufflers receive the same values except the second one: 0 here and 2.5 for
		// shockwaveShuffler2.
		EnemyFuncs.SetShockwaveShufflerValues(shockwaveShuffler, 5f, 0f, null, null, 1.5f);
		// For this Shuffler, nonSolid is set to true and includeGibLit to false, unlike the plain
		// calls used on the Watchtowers.
		ObjectManipulationFuncs.SwitchToOutdoors(shockwaveShuffler.transform, nonSolid: true, includeGibLit: false);
		NemesisEnemy watchtower2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Watchtower"], new Vector3(12f, -7.5f, 387f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2Activator }, arenas);
		ObjectManipulationFuncs.SwitchToOutdoors(watchtower2.transform);
		NemesisEnemy shockwaveShuffler2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(0f, -6f, 375f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { wave2Activator }, arenas);
		EnemyFuncs.SetShockwaveShufflerValues(shockwaveShuffler2, 5f, 2.5f, null, null, 1.5f);
		// The name differs from the stock "Wave 2" that FirstRoomGoBack looks up, and Find matches
		// names exactly, so the two lookups never pick up each other's group.
		Transform wave2 = GeneralFuncs.MakeEmpty(enemies, "Nemesis Wave 2").transform;
		ActivateNextWave nextWave = WaveFuncs.AddActivation(wave2, Array.Empty<Door>());
		// Wave 2 spawns only when wave2Activator finishes, which means all four enemies of wave
		// 1 are dead.
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["BlackHoleLauncher"], new Vector3(10f, 0f, 400f), GeneralFuncs.Quat_45, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { wave2Activator });
		// The two Schisms mirror each other across x = 0, one at (17.5, 12.5, 372.5) facing
		// Quat_270 and one at (-17.5, 12.5, 372.5) facing Quat_90, and each gets the same radiance
		// and stopper calls.
		NemesisEnemy schism = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Schism"], new Vector3(17.5f, 12.5f, 372.5f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { wave2Activator });
		// This radiance buffs speed and health, leaves damage alone, and takes none of the extra
		// values used for the nerfs.
		EnemyFuncs.ApplyRadiance(schism, isNerf: false, buffSpeed: true, buffHealth: true, buffDamage: false);
		// The Sentry and both Schisms get all three stop flags. The BlackHoleLauncher and the
		// Mortar get no stopper.
		EnemyFuncs.AddStopper(schism, stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy sentry = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-15f, 17.5f, 415f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { wave2Activator });
		EnemyFuncs.AddStopper(sentry, stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy schism2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Schism"], new Vector3(-17.5f, 12.5f, 372.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { wave2Activator });
		EnemyFuncs.ApplyRadiance(schism2, isNerf: false, buffSpeed: true, buffHealth: true, buffDamage: false);
		EnemyFuncs.AddStopper(schism2, stopDashing: true, stopWalking: true, stopTeleporting: true);
		// The Mortar is the fifth enemy counted by nextWave. Wave 3 therefore waits on all five
		// deaths: launcher, two Schisms, Sentry and Mortar.
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mortar"], new Vector3(0f, -25f, 390f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { nextWave }, new ActivateNextWave[1] { wave2Activator });
		Transform wave3 = GeneralFuncs.MakeEmpty(enemies, "Nemesis Wave 3").transform;
		// Wave 3 gets both doors, with door passed as the separate door argument. It passes
		// lastWave as true explicitly, unlike the earlier waves.
		ActivateNextWave doorActivator = WaveFuncs.AddActivation(wave3, doors, door, lastWave: true);
		// The PowerEffect is the only enemy in Wave 3, so its death alone completes doorActivator.
		NemesisEnemy powerEffect = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["PowerEffect"], new Vector3(0f, 20f, 400f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { doorActivator }, new ActivateNextWave[1] { nextWave });
		// Unlike the Schisms, this radiance is a nerf, marked by the blue halo. It takes the extra
		// values 0.75 and 0.5.
		EnemyFuncs.ApplyRadiance(powerEffect, isNerf: true, buffSpeed: true, buffHealth: true, buffDamage: false, 0.75f, 0.5f);
		// The message object is made under the enemies node and switched off at once, so it stays
		// inactive until nextWave lists it in toActivate.
		GameObject radianceNerfMessage = GeneralFuncs.MakeEmpty(enemies, "RadianceNerfMessage");
		radianceNerfMessage.SetActive(value: false);
		ObjectActivatorFuncs.AddHudMessage(radianceNerfMessage, "Enemies can have <color=#00ffff>reduced health/speed/damage</color>. This is marked by a <color=#00ffff>blue halo</color> and a black-and-white effect", true, 7f, false, true, "", false, false);
		// Plain assignment replaces whatever toActivate held before. The same nextWave that spawns
		// the nerfed PowerEffect is also the one carrying the message.
		nextWave.toActivate = new GameObject[1] { radianceNerfMessage };
	}

	/// <summary>
	/// Switches off five stock groups and builds two new waves. Nemesis Wave 1 has nine enemies
	/// that all count toward doorActivator; six of them (two Strays, four Eyes) also count toward
	/// wave2Activator, which spawns the four enemies of Nemesis Wave 2.
	/// </summary>
	public static void WaterfallRoom()
	{
		Transform enemies = GeneralFuncs.FindInactive("2 - Sewer Arena/2 Stuff/Enemies");
		string[] groupNames = new string[5] { "Wave 1A", "Wave 1B", "Wave 2A", "Wave 2B", "Deathmarkers" };
		foreach (string name in groupNames)
		{
			// The groups are switched off, not destroyed, so the objects remain in the scene. A
			// missing name would make Find return null and SetActive throw.
			enemies.Find(name).gameObject.SetActive(value: false);
		}
		Transform wave1 = GeneralFuncs.MakeEmpty(enemies, "Nemesis Wave 1").transform;
		ActivateArena arena = ArenaFuncs.GetArena(enemies, "Trigger");
		// Emptying the trigger's enemy list detaches it from the switched-off stock enemies. The
		// new enemies are tied to it through the arena argument of AddEnemy instead.
		arena.enemies = Array.Empty<GameObject>();
		Door door = GeneralFuncs.FindDoor("DoorLust (3)");
		Door door2 = GeneralFuncs.FindDoor("DoorLust (4)");
		Door[] doors = new Door[2] { door, door2 };
		// This uses the same door-pair pattern as FirstRoom's Wave 3, but here door2 is the single
		// door argument, whereas FirstRoom passes the first door.
		ActivateNextWave doorActivator = WaveFuncs.AddActivation(wave1, doors, door2, lastWave: true);
		// The PUPPETEER message is attached to the arena trigger's own object, not to a wave.
		ObjectActivatorFuncs.AddHudMessage(arena.gameObject, "<color=#ff0059>PUPPETEER</color>: creates puppets of an enemy until it's broken", true, 4f, false, false, "", false, false);
		ArenaFuncs.SetArenaDelay(arena, 1.5f);
		// The two cases count only toward doorActivator, not toward wave2Activator, so Nemesis
		// Wave 2 can spawn while they are still standing.
		NemesisEnemy idolCase = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(-15f, 2.5f, 516.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { doorActivator }, new ActivateArena[1] { arena });
		NemesisEnemy puppeteerCase = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["PuppeteerCase"], new Vector3(-10f, 2.5f, 516.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { doorActivator }, new ActivateArena[1] { arena });
		// The second value is 2 here, while the puppeteer case in FirstRoomGoBack2 gets 0.5; the
		// first argument is left null.
		EnemyFuncs.SetPuppeteerValues(puppeteerCase, null, 2f);
		// The Mindflayer is built inline and paired with both cases through the array overload. It
		// is never stored and counts only toward doorActivator.
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(-27.5f, 3f, 482f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { doorActivator }, new ActivateArena[1] { arena }), new NemesisEnemy[2] { idolCase, puppeteerCase });
		// The openers are gathered now but assigned only once caseOpenerActivator exists, which is
		// after Nemesis Wave 2 is created.
		GameObject[] toActivateIfIdolDead = new GameObject[2]
		{
			EnemyFuncs.GetCaseOpener(idolCase),
			EnemyFuncs.GetCaseOpener(puppeteerCase)
		};
		// With forEnemies true and the integer slot at 0, this activator is fed by the six enemies
		// below that list it.
		ActivateNextWave wave2Activator = WaveFuncs.AddActivation(wave1, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// The two Strays face each other along x = 0, at z 464.5 (Quat_0) and z 499.5 (Quat_180).
		// Only the second gets a stopper.
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Stray"], new Vector3(0f, -2.3f, 464.5f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		NemesisEnemy stray = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Stray"], new Vector3(0f, -2.3f, 499.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(stray, stopDashing: true, stopWalking: true, stopTeleporting: true);
		// The four Eyes sit at the corners of the room: two at x = 10 facing Quat_270 and two at x
		// = -42.5 facing Quat_90, each pair near z 464.5 and 499.5.
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Eye"], new Vector3(10f, 16f, 497.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Eye"], new Vector3(10f, 16f, 466.5f), GeneralFuncs.Quat_270, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Eye"], new Vector3(-42.5f, 15f, 464.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Eye"], new Vector3(-42.5f, 15f, 499.5f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { doorActivator, wave2Activator }, new ActivateArena[1] { arena });
		Transform wave2 = GeneralFuncs.MakeEmpty(enemies, "Nemesis Wave 2").transform;
		// This activator counts only the four Nemesis Wave 2 enemies below.
		ActivateNextWave caseOpenerActivator = WaveFuncs.AddActivation(wave2, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// Wave 2 spawns when the Strays and Eyes die (wave2Activator); once it is dead, it opens
		// the two cases from wave 1.
		caseOpenerActivator.toActivate = toActivateIfIdolDead;
		// Its death marker counts one more death for doorActivator, so the arena ends once
		// wave 2 and every enemy of wave 1, the idol case and the puppeteer case included, are dead.
		WaveFuncs.AddDeathMarker(wave1, caseOpenerActivator, new ActivateNextWave[1] { doorActivator });
		// Euler(30, 90, 0) turns the Fuchsia 90 degrees about y and also pitches it 30 degrees
		// about x. SetFuchsiaValues then gets null and 90.
		NemesisEnemy fuchsia = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["FuchsiaDown"], new Vector3(-41f, 16.5f, 482f), Quaternion.Euler(30f, 90f, 0f), new ActivateNextWave[1] { caseOpenerActivator }, new ActivateNextWave[1] { wave2Activator });
		EnemyFuncs.SetFuchsiaValues(fuchsia, null, 90f);
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Swordsmachine"], new Vector3(0f, 1.6f, 482f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { caseOpenerActivator }, new ActivateNextWave[1] { wave2Activator });
		// The two Sentries mirror each other along z, one at 499 facing Quat_180 and one at 465
		// facing Quat_0.
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-15f, -2.4f, 499f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { caseOpenerActivator }, new ActivateNextWave[1] { wave2Activator });
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Sentry"], new Vector3(-15f, -2.4f, 465f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { caseOpenerActivator }, new ActivateNextWave[1] { wave2Activator });
	}

	/// <summary>
	/// Reuses the stock Wave 2 of the Main Hall with a single new activator. nextWave is marked as
	/// the last wave but given no doors, and all seven enemies count toward it.
	/// </summary>
	public static void FirstRoomGoBack()
	{
		Transform enemies = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		Transform wave2 = enemies.Find("Wave 2");
		ActivateArena arena = ArenaFuncs.GetArena(enemies, "Trigger 2");
		ActivateNextWave nextWave = WaveFuncs.AddActivation(wave2, Array.Empty<Door>(), null, lastWave: true);
		arena.onlyWave = false;
		// localScale is relative to the trigger's parent, while assigning transform.position sets
		// a world-space position. The trigger becomes a 40 by 30 by 80 scaled object centred at
		// (0, -4, 360).
		arena.transform.localScale = new Vector3(40f, 30f, 80f);
		arena.transform.position = new Vector3(0f, -4f, 360f);
		// ClearWave runs only after the trigger has been moved and resized.
		WaveFuncs.ClearWave(wave2, Array.Empty<ActivateNextWave>(), new ActivateArena[1] { arena });
		NemesisEnemy idol = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Idol"], new Vector3(15f, 12f, 375f), GeneralFuncs.Quat_315, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy virtue = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Virtue"], new Vector3(-23f, 5f, 390f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(virtue, stopDashing: true, stopWalking: true, stopTeleporting: true);
		// The first Virtue is paired with the first Idol. virtue2 is later paired with both idol2
		// and enrager2 through the array overload.
		EnemyFuncs.SetIdolTarget(virtue, idol);
		NemesisEnemy enrager = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Enrager"], new Vector3(31f, -10f, 385f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		// With dontChangeTarget false, the Enrager starts on the MaliciousFace but may move on to
		// another target.
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["MaliciousFace"], new Vector3(10f, 0f, 400f), GeneralFuncs.Quat_225, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena }), enrager, dontChangeTarget: false);
		// idol2 and enrager2 are only stored so they can be handed to SetIdolTarget for virtue2.
		NemesisEnemy idol2 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Idol"], new Vector3(-11f, -8f, 379f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy enrager2 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Enrager"], new Vector3(33.5f, -14.5f, 351.5f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		NemesisEnemy virtue2 = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Virtue"], new Vector3(33.5f, -9f, 345f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { nextWave }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(virtue2, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.SetIdolTarget(virtue2, new NemesisEnemy[2] { idol2, enrager2 });
	}

	/// <summary>
	/// Reuses the ActivateNextWave components already on the stock Wave 1 and Wave 2 rather than
	/// creating new ones. Nine enemies in Wave 1 count toward waveToClear, and its completion
	/// spawns the seven enemies of Wave 2.
	/// </summary>
	public static void FactoryRoom()
	{
		Transform room = GeneralFuncs.FindInactive("3 - Arena 2/3 Stuff");
		Transform wave1 = room.Find("Wave 1");
		ActivateArena arena = ArenaFuncs.GetArena(room, "Trigger");
		ActivateNextWave waveToClear = wave1.GetComponent<ActivateNextWave>();
		Transform wave2 = room.Find("Wave 2");
		ActivateNextWave wave2ToClear = wave2.GetComponent<ActivateNextWave>();
		// Unlike FirstRoom, ClearWave here receives the wave's own activator.
		WaveFuncs.ClearWave(wave1, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		ActivateNextWave caseOpenerActivator = WaveFuncs.AddActivation(wave1, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// The idol case and the MirrorReaper count only toward waveToClear, while the seven
		// enemies after them also count toward caseOpenerActivator. The case can therefore open
		// while the Reaper is alive, and the wave still needs both of them dead.
		NemesisEnemy idolCase = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(53.5f, 0f, 487.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		NemesisEnemy mirrorReaper = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MirrorReaper"], new Vector3(91f, 0f, 480f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// This is a nerf radiance whose extra values are 0.25 and 0.25 / 18.75, which evaluates to
		// about 0.01333.
		EnemyFuncs.ApplyRadiance(mirrorReaper, isNerf: true, buffSpeed: true, buffHealth: true, buffDamage: false, 0.25f, 0.25f / 18.75f);
		EnemyFuncs.SetIdolTarget(mirrorReaper, idolCase);
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(91f, 19f, 440f), GeneralFuncs.Quat_0, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		NemesisEnemy guttertank = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Guttertank"], new Vector3(40f, 21f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddStopper(guttertank, stopDashing: true, stopWalking: true, stopTeleporting: true);
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(41f, 25.5f, 500f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Virtue"], new Vector3(43.5f, 15f, 445f), GeneralFuncs.Quat_90, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(60f, 23f, 477.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(78.5f, 15f, 452.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Drone"], new Vector3(63.5f, 15f, 452.5f), GeneralFuncs.Quat_180, new ActivateNextWave[2] { waveToClear, caseOpenerActivator }, new ActivateArena[1] { arena });
		// The idol case's opener fires through caseOpenerActivator, that is, after the Mindflayer,
		// Guttertank, two Virtues and three Drones die.
		caseOpenerActivator.toActivate = new GameObject[1] { EnemyFuncs.GetCaseOpener(idolCase) };
		// Wave 2 is counted by its own stock activator, spawned by waveToClear, and given null in
		// place of an arena.
		WaveFuncs.ClearWaveNoTrigger(wave2, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear }, null);
		NemesisEnemy ferryman = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Ferryman"], new Vector3(58f, 20f, 485f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy enrager1 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Enrager"], new Vector3(51f, -4.5f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy cerberus1 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(41f, 21f, 440f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		// Each Cerberus is paired with exactly one Enrager in creation order: cerberus1 with
		// enrager1, cerberus2 with enrager2, and cerberus3 with enrager3.
		EnemyFuncs.SetIdolTarget(cerberus1, enrager1);
		NemesisEnemy enrager2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Enrager"], new Vector3(51f, 19.5f, 500f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy cerberus2 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(91f, 10f, 485f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		EnemyFuncs.SetIdolTarget(cerberus2, enrager2);
		NemesisEnemy enrager3 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Enrager"], new Vector3(91f, -0.5f, 485f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		NemesisEnemy cerberus3 = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(91f, 0f, 465f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2ToClear }, new ActivateNextWave[1] { waveToClear });
		EnemyFuncs.SetIdolTarget(cerberus3, enrager3);
		// The Ferryman teleports once its x, y and z checks all hold: x against 45.5, y against
		// -1, and z against 475.5 with the greater comparison on z. Its destination is (46, 0,
		// 480).
		TeleportCondition teleportCondition = EnemyFuncs.AddTeleportOnCondition(ferryman).AddCondition(new Vector3(46f, 0f, 480f));
		teleportCondition.AddAxis(ferryman.transform, 'x', 45.5f);
		teleportCondition.AddAxis(ferryman.transform, 'y', -1f);
		teleportCondition.AddAxis(ferryman.transform, 'z', 475.5f, greater: true);
		// The Ferryman gets a fixed destination, while each Cerberus gets (0, 5, 0) with
		// isMoveVectorAbsolute false, a 3 as the next value, and a single y-axis check against 0
		// with its own boolean flags.
		NemesisEnemy[] cerberi = new NemesisEnemy[3] { cerberus1, cerberus2, cerberus3 };
		foreach (NemesisEnemy cerberus in cerberi)
		{
			EnemyFuncs.AddTeleportOnCondition(cerberus).AddCondition(new Vector3(0f, 5f, 0f), isMoveVectorAbsolute: false, ignoreAbsoluteMoveVectorZeroAxes: false, 3f).AddAxis(cerberus.transform, 'y', 0f, true, true, true, false, true, true);
		}
		Transform obstacles = GeneralFuncs.FindInactive("3 - Arena 2/3 Nonstuff/Obstacles");
		// includeInactive true means zones under switched-off obstacles are edited too.
		DeathZone[] deathZones = obstacles.GetComponentsInChildren<DeathZone>(includeInactive: true);
		for (int i = 0; i < deathZones.Length; i++)
		{
			// ArrayAdd takes the field by ref, so the zone keeps the grown array. Every zone,
			// piston or not, gains MirrorReaper as an unaffected type.
			Util.ArrayAdd(ref deathZones[i].unaffectedEnemyTypes, EnemyType.MirrorReaper);
			// Contains is case-sensitive, so only parents whose name includes "Piston" with that
			// exact casing switch to player-only. The other zones keep their remaining settings.
			if (deathZones[i].transform.parent.name.Contains("Piston"))
			{
				deathZones[i].affected = AffectedSubjects.PlayerOnly;
				deathZones[i].enemiesCanDodge = true;
				deathZones[i].enemyAffected = false;
			}
		}
	}

	/// <summary>
	/// Reuses the stock Wave 3 of the Main Hall. Its nine enemies all count toward waveToClear. Two
	/// of them spawn with the trigger, three are spawned by droneActivator, and four are spawned by
	/// mannequinActivator.
	/// </summary>
	public static void FirstRoomGoBack2()
	{
		Transform enemies = GeneralFuncs.FindInactive("1 - Main Hall/1 Stuff/Enemies");
		Transform wave3 = enemies.Find("Wave 3");
		ActivateArena arena = ArenaFuncs.GetArena(enemies, "Trigger 3");
		ActivateNextWave waveToClear = wave3.GetComponent<ActivateNextWave>();
		WaveFuncs.ClearWave(wave3, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// No enemy in this method counts toward droneActivator or mannequinActivator; they appear
		// only as spawners. The integers 1 and 2 are what set them apart from the 0 passed in
		// other rooms.
		ActivateNextWave droneActivator = WaveFuncs.AddActivation(wave3, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		ActivateNextWave mannequinActivator = WaveFuncs.AddActivation(wave3, Array.Empty<Door>(), null, lastWave: false, 2, null, noActivationDelay: false, forEnemies: true);
		EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Providence"], new Vector3(12f, 18.5f, 390f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena });
		// The MirrorReaper is added without a spawn effect but still counts toward waveToClear.
		EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["MirrorReaper"], new Vector3(-15f, -7.4f, 385f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateArena[1] { arena }, spawnEffect: false);
		// Both cases are placed at y = -25, well below the Providence and the Reaper.
		NemesisEnemy idolCase = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["IdolCase"], new Vector3(-2.5f, -25f, 350f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { droneActivator });
		NemesisEnemy puppeteerCase = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["PuppeteerCase"], new Vector3(2.5f, -25f, 392.5f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { droneActivator });
		// Unlike the Waterfall puppeteer case, this one keeps its puppets after death and gets 0.5
		// instead of 2.
		EnemyFuncs.SetPuppeteerValues(puppeteerCase, killPuppetsOnDeath: false, .5f);
		NemesisEnemy drone = EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Drone"], new Vector3(0f, -7.5f, 405f), GeneralFuncs.Quat_180, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { droneActivator });
		// The flag is set directly on the spawned enemy's eid, after AddEnemyNoTrigger returns.
		drone.eid.immuneToFriendlyFire = true;
		EnemyFuncs.SetIdolTarget(drone, new NemesisEnemy[2] { idolCase, puppeteerCase });
		EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Mannequin"], new Vector3(2f, -24.9f, 358f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { mannequinActivator });
		EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Mannequin"], new Vector3(-2f, -24.9f, 358f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { mannequinActivator });
		EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Mannequin"], new Vector3(-22.5f, -17.4f, 392.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { mannequinActivator });
		EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Mannequin"], new Vector3(-22.5f, -17.4f, 387.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { waveToClear }, new ActivateNextWave[1] { mannequinActivator });
		// The activator that spawns the Mannequins also carries both case openers. Plain
		// assignment replaces any earlier toActivate entries.
		mannequinActivator.toActivate = new GameObject[2]
		{
			EnemyFuncs.GetCaseOpener(idolCase),
			EnemyFuncs.GetCaseOpener(puppeteerCase)
		};
	}

	/// <summary>
	/// Switches off five stock groups and builds two waves. Six enemies count toward
	/// wave2Activator, whose toActivate also gains a gravity switcher. Nemesis Wave 2 ends through
	/// finalDoorActivator, which opens the final door.
	/// </summary>
	public static void FinalRoom()
	{
		Transform room = GeneralFuncs.FindInactive("5 - Final Arena/5 Stuff");
		string[] groupNames = new string[5] { "Main Wave", "Wave 1", "Wave 2", "Wave 3", "DeathMarkers" };
		foreach (string name in groupNames)
		{
			room.Find(name).gameObject.SetActive(value: false);
		}
		Transform wave1 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 1").transform;
		ActivateArena arena = ArenaFuncs.GetArena(room, "Trigger");
		ActivateNextWave wave2Activator = WaveFuncs.AddActivation(wave1, Array.Empty<Door>(), null, lastWave: false, 0, null, noActivationDelay: false, forEnemies: true);
		// As in the Waterfall room, the trigger's stock enemy list is emptied, and the new enemies
		// link to it through AddEnemy.
		arena.enemies = Array.Empty<GameObject>();
		// The Gutterman is built inline and gets all three stop flags, so it is never stored.
		EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(-74f, 17.5f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2Activator }, new ActivateArena[1] { arena }), stopDashing: true, stopWalking: true, stopTeleporting: true);
		NemesisEnemy puppeteer = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Puppeteer"], new Vector3(-69.5f, 17f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2Activator }, new ActivateArena[1] { arena });
		EnemyFuncs.SetPuppeteerValues(puppeteer, killPuppetsOnDeath: false);
		// The Guttertank is paired with the first Puppeteer, and the Providence below is paired
		// with the second.
		EnemyFuncs.SetIdolTarget(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Guttertank"], new Vector3(-121f, 0f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2Activator }, new ActivateArena[1] { arena }), puppeteer);
		ActivateNextWave reinforcementActivator = WaveFuncs.AddActivation(wave1, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		// These three enemies are spawned by reinforcementActivator but still count toward
		// wave2Activator. Wave 2 therefore needs six deaths: Gutterman, two Puppeteers,
		// Guttertank, Shuffler and Providence.
		EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(-73f, 9f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { wave2Activator }, new ActivateNextWave[1] { reinforcementActivator });
		NemesisEnemy puppeteer2 = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Puppeteer"], new Vector3(-127f, 4.5f, 357.5f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2Activator }, new ActivateNextWave[1] { reinforcementActivator });
		EnemyFuncs.SetPuppeteerValues(puppeteer2, killPuppetsOnDeath: false);
		NemesisEnemy providence = EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Providence"], new Vector3(-107.5f, 20f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { wave2Activator }, new ActivateNextWave[1] { reinforcementActivator });
		EnemyFuncs.SetIdolTarget(providence, puppeteer2);
		Transform wave2 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 2").transform;
		// The final wave is built with the arena's own doors and is marked as the last wave.
		// Clearing it activates the final door opener.
		ActivateNextWave finalDoorActivator = WaveFuncs.AddActivation(wave2, arena.doors, null, lastWave: true);
		// The opener is found by full path and is the only entry in finalDoorActivator.toActivate.
		finalDoorActivator.toActivate = new GameObject[1] { GeneralFuncs.FindInactive("5 - Final Arena/5 Stuff/FinalRoom/FinalDoor/FinalDoorOpener").gameObject };
		// The friendly-fire flag is set through the returned enemy's eid in the same expression.
		EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["PowerEffect"], new Vector3(-112.5f, 15f, 375f), GeneralFuncs.Quat_90, new ActivateNextWave[1] { finalDoorActivator }, new ActivateNextWave[1] { wave2Activator }).eid.immuneToFriendlyFire = true;
		NemesisEnemy insurrectionist = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Insurrectionist"], new Vector3(-89f, 5f, 375f), GeneralFuncs.Quat_270, new ActivateNextWave[1] { finalDoorActivator }, new ActivateNextWave[1] { wave2Activator });
		// 75f / 2f evaluates to 37.5, which is passed with the Insurrectionist to build an
		// HP-based activator.
		ActivateNextWaveHP nextWaveHP = WaveFuncs.AddActivationHP(wave2, 75f / 2f, insurrectionist);
		ActivateNextWave watchtowerActivator = WaveFuncs.AddActivation(wave2, Array.Empty<Door>(), null, lastWave: false, 1, null, noActivationDelay: false, forEnemies: true);
		// The Watchtower is the only enemy here given an ActivateNextWaveHP array as well. Its
		// spawner is watchtowerActivator, and it counts toward finalDoorActivator.
		NemesisEnemy watchtower = EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Watchtower"], new Vector3(-87f, 15f, 405f), GeneralFuncs.Quat_0, new ActivateNextWave[1] { finalDoorActivator }, new ActivateNextWave[1] { watchtowerActivator }, new ActivateNextWaveHP[1] { nextWaveHP });
		// Only the rotation of the enemyScale object is changed, to Euler(0, 90, 270); the enemy's
		// own transform keeps Quat_0.
		watchtower.enemyScale.rotation = Quaternion.Euler(0f, 90f, 270f);
		watchtower.eid.immuneToFriendlyFire = true;
		GameObject gravitySwitcher = GeneralFuncs.MakeEmpty(room, "GravitySwitcher");
		// The switcher stays inactive until wave2Activator activates it.
		gravitySwitcher.SetActive(value: false);
		ObjectActivatorFuncs.AddGravitySwitcher(gravitySwitcher, new Vector3(-40f, 0f, 0f), instant: false);
		// ArrayAdd appends rather than replaces, so any existing wave2Activator.toActivate entries
		// are kept.
		Util.ArrayAdd(ref wave2Activator.toActivate, gravitySwitcher);
		Transform decorations = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff/Decorations");
		// Index 5 is left out of the list, so that child's colliders stay untouched. GetChild
		// throws if the Decorations node has fewer than eight children.
		int[] childIndexes = new int[7] { 0, 1, 2, 3, 4, 6, 7 };
		foreach (int index in childIndexes)
		{
			// Only children 1 and 2 keep a collider named "Cube (7)".
			bool keepCube7 = false;
			if (index == 1 || index == 2)
			{
				keepCube7 = true;
			}
			Collider[] colliders = decorations.GetChild(index).GetComponentsInChildren<Collider>(includeInactive: true);
			for (int i = 0; i < colliders.Length; i++)
			{
				// For example, a "Cube (7)" under child 1 has keepCube7 true and a matching name,
				// so it stays enabled. The same name under child 3 has keepCube7 false, so it is
				// disabled.
				if (!keepCube7 || colliders[i].name != "Cube (7)")
				{
					colliders[i].enabled = false;
				}
			}
		}
		Transform ceiling = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff/Ceiling");
		// GetComponentsInChildren<Transform> includes the Ceiling node itself, so its own tag is
		// checked too.
		Transform[] ceilingParts = ceiling.GetComponentsInChildren<Transform>(includeInactive: true);
		foreach (Transform part in ceilingParts)
		{
			if (part.tag == "Slippery")
			{
				// Unity throws when a tag is not defined in the project, so "Wall" has to exist
				// there.
				part.tag = "Wall";
			}
		}
	}

	public static void FinalRoomTerminal()
	{
		// Places one terminal in the final arena's non-enemy node and then calls SwitchToOutdoors
		// on it with four false flags.
		Transform nonstuff = GeneralFuncs.FindInactive("5 - Final Arena/5 Nonstuff");
		// TextMeshPro rich-text tags set the header's centring and colour, then switch to
		// justified text. The \r\n pairs give the line breaks.
		string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 12:</color>\r\n<align=\"justified\">Fodder enemies like Filth, Strays or Drones don't appear that much in Nemesis because it's usually hard for me to find some kind of impactful use for them in arenas (without using too many of them), or because they would just die to friendly fire. And Filth specifically I often use just to give the player something to heal off of\r\n\r\nThis is also why out of fodder I tend to use Mannequins or Soldiers since they have fast movement and explosion resistance, which makes them more of an active threat";
		Vector3 position = new Vector3(-130.5f, 23f, 358.5f);
		// The terminal is rolled 90 degrees about z.
		Quaternion rotation = Quaternion.Euler(0f, 0f, 90f);
		// The terminal is placed with a flag of false, 0.02, 1 and centred text alignment.
		Transform terminal = ObjectFuncs.PlaceTerminalTestament(nonstuff, text, position, rotation, false, 0.02f, 1, TextAlignmentOptions.Center);
		ObjectManipulationFuncs.SwitchToOutdoors(terminal, false, false, false, false);
	}
}
