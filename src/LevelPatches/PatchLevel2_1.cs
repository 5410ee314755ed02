/*
 * Rebuilds a level's encounters at load: each section method hides or clears stock enemies, builds
 * new trigger, wave and enemy objects, and wires activators so that one wave's end brings in the
 * next. Patch runs the sections in a fixed order. It starts with CityPrepare, which fills the
 * three static fields that CityLight and CityUnlight later toggle, and it ends with a checkpoint
 * room refresh once every section has edited its rooms. The city part adds a portal pair between
 * the tower and a distant city area. Triggers, checkpoint restarts and portal travel call
 * CityLight, CityUnlight, CityBeaten and CityCheckpointRestarted to switch the city's layer, the
 * out-of-bounds zone, tower visibility and portal blocking. Many helper objects start inactive and
 * are switched on later, and their ActionOnEnable hooks are not one-time, so they fire again each
 * time they go from inactive to active.
 */
using BillionNemesis.Func;
using System;
using System.Linq;
using UnityEngine;
using ULTRAKILL.Portal;

namespace BillionNemesis.LevelPatches
{
	public static class PatchLevel2_1
	{
		/// <summary>
		/// Four rank thresholds per category; kill and style thresholds rise from one entry to the
		/// next while time thresholds fall, so the arrays must stay the same length and keep that
		/// ordering.
		/// </summary>
		public static int[] killRanks = { 16, 26, 38, 44 };
		public static int[] styleRanks = { 11000, 17500, 22000, 25000 };
		public static int[] timeRanks = { 620, 530, 450, 380 };
		/// <summary>
		/// Set once by CityPrepare and read by CityLight and CityUnlight. Those two methods run
		/// later from triggers, checkpoint restarts and portal travel, and they would hit null
		/// fields if CityPrepare had not run.
		/// </summary>
		static GameObject city1 = null;
		static GameObject city2 = null;
		static GameObject oobZone = null;
		/// <summary>
		/// Order matters here. CityPrepare has to fill the city fields before any listener that
		/// uses them can fire. SplitOutdoorsGoreZones re-homes the outdoor gore zones before
		/// SquareGlassSection and BridgeSection add enemies under those arenas. EndSection pulls
		/// the tower room out of the skip checkpoint before TowerInside adds its waves to that
		/// room.
		/// </summary>
		public static void Patch()
		{
			CityPrepare();
			Intro();
			TallRoom();
			OutsideTerminal();
			SplitOutdoorsGoreZones();
			SquareGlassSection();
			BridgeSection();
			TowerOutside();
			EndSection();
			TowerInside();
			City();

			// Runs after every section has added, removed or re-parented the rooms that the
			// checkpoints list.
			CheckpointFuncs.UpdateAllRoomsInCheckpoints();
		}

		public static void Intro()
		{
			// break pipe
			Breakable breakable = GeneralFuncs.FindInactive("1 - New Opener/1 Nonstuff/Secret/Breakable Pipe").GetComponent<Breakable>();
			// Sets the broken flag on the secret pipe's Breakable directly, with no hit or event
			// involved.
			breakable.broken = true;
		}

		/// <summary>
		/// Replaces the first tower room's fight with three chained Fuchsia waves, each introduced
		/// by a HUD message, and removes the streetlight colliders from the room's decorations.
		/// </summary>
		public static void TallRoom()
		{
			Transform enemiesGrandparent = GeneralFuncs.FindInactive("2 - Tower 1/2 Stuff");
			// The stock enemies are only deactivated, not destroyed, so their objects stay in the
			// scene under the same parent.
			enemiesGrandparent.Find("Enemies").gameObject.SetActive(false);

			Transform enemiesGrandparentNem = GeneralFuncs.MakeEmpty(enemiesGrandparent, "Nemesis Enemies").transform;

			Door enterDoor = GeneralFuncs.FindDoor("DoorLust");
			Door exitDoor = GeneralFuncs.FindDoor("DoorLust (2)");
			Door[] lockedDoors = { enterDoor, exitDoor };
			GameObject enemiesTrigger = ArenaFuncs.MakeTrigger(enemiesGrandparentNem, "Enemies", new Vector3(47.5f, -15f, 396f), new Vector3(-1.5f, 10f, 406f));

			Transform wave1 = GeneralFuncs.MakeEmpty(enemiesGrandparentNem, "Wave 1").transform;
			// Both doors are passed in, so the arena holds the player in the room until the door
			// handling on wave 3's activator runs.
			ActivateArena activateArena = ArenaFuncs.AddArena(enemiesTrigger, lockedDoors);
			ActivateNextWave startedPit = WaveFuncs.AddActivation(wave1);

			// Throughout this file, an enemy's first activator array lists the activators it
			// counts toward. For AddEnemy the last array lists the arenas that release it; for
			// AddEnemyNoTrigger it lists the activators whose completion releases it.
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["FuchsiaDown"], new Vector3(37.5f, 18f, 429f), GeneralFuncs.Quat_225, new ActivateNextWave[] { startedPit }, new ActivateArena[] { activateArena }, true, true);

			Transform wave2 = GeneralFuncs.MakeEmpty(enemiesGrandparentNem, "Wave 2").transform;
			ActivateNextWave enemiesUp = WaveFuncs.AddActivation(wave2);
			// Wave 2's two Fuchsias count toward enemiesUp and are released by startedPit, so they
			// appear only after wave 1's single Fuchsia is dead.
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["FuchsiaUp"], new Vector3(30f, -9f, 399.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { enemiesUp }, new ActivateNextWave[] { startedPit });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["FuchsiaDown"], new Vector3(15f, 24.5f, 421.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { enemiesUp }, new ActivateNextWave[] { startedPit });

			Transform wave3 = GeneralFuncs.MakeEmpty(enemiesGrandparentNem, "Wave 3").transform;
			// This is the last activator of the room and is the one given the locked doors and the
			// exit door.
			ActivateNextWave wave3Activator = WaveFuncs.AddActivation(wave3, lockedDoors, exitDoor, true);
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["PowerEffect"], new Vector3(10f, 28.5f, 426f), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Activator }, new ActivateNextWave[] { enemiesUp });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["FuchsiaUp"], new Vector3(40f, -1.5f, 431.5f), GeneralFuncs.Quat_225, new ActivateNextWave[] { wave3Activator }, new ActivateNextWave[] { enemiesUp });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["FuchsiaDown"], new Vector3(42f, 50f, 400f), GeneralFuncs.Quat_315, new ActivateNextWave[] { wave3Activator }, new ActivateNextWave[] { enemiesUp });

			// The first hint is tied to the arena, so it shows when the player enters the room
			// trigger.
			ObjectActivatorFuncs.AddHudMessage(activateArena.gameObject, "<color=#ff00af>FUCHSIA</color>: if it has a <color=#00ffff>crown</color>, when you get close to it, you will be pushed <color=#00ffff>down</color>", true, 5f);

			// Each later hint sits on its own empty object that starts inactive. It shows only
			// when the activator whose nextEnemies list it joins switches it on, which places
			// message2 with wave 2 and message3 with wave 3.
			GameObject message2 = GeneralFuncs.MakeEmpty(enemiesGrandparentNem, "SecondMessage");
			message2.SetActive(false);
			ObjectActivatorFuncs.AddHudMessage(message2, "A <color=#ff00af>Fuchsia</color> with <color=#ffff00>wings</color> will send you <color=#ffff00>upwards</color>", true, 4f, false, true);
			Util.ArrayAdd(ref startedPit.nextEnemies, message2);

			GameObject message3 = GeneralFuncs.MakeEmpty(enemiesGrandparentNem, "ThirdMessage");
			message3.SetActive(false);
			ObjectActivatorFuncs.AddHudMessage(message3, "<color=#ff00af>Fuchsias</color> can't be whiplashed", true, 4f, false, true);
			Util.ArrayAdd(ref enemiesUp.nextEnemies, message3);

			Transform decorations = GeneralFuncs.FindInactive("2 - Tower 1/2 Nonstuff/Decorations");
			// Only children whose name contains "Streetlight" (case-sensitive) are touched; every
			// other decoration keeps its colliders.
			foreach (Transform child in Util.GetChildren(decorations))
			{
				if (!child.name.Contains("Streetlight"))
				{
					continue;
				}
				// The true argument includes colliders on inactive children, so streetlight parts
				// that get enabled later are covered too.
				foreach (Collider col in child.GetComponentsInChildren<Collider>(true))
				{
					col.enabled = false;
				}
			}
		}

		/// <summary>
		/// Places a text terminal outside the tower with silent, fast typing (0.02 seconds per
		/// letter).
		/// </summary>
		public static void OutsideTerminal()
		{
			Transform canvas = GeneralFuncs.FindInactive(null);
			string message = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 10:</color>" +
			"\r\n<align=\"justified\">The trick of adding encounters in places where there usually aren't any (like in 0-2 or 1-3) seems to be a pretty good way to make a level more interesting and surprise players, so you can expect to see it more in future layers"
			+ "\r\n\r\nI try to add something like this whenever levels have a good opportunity for that, but not too often so that it doesn't get old quickly and to avoid the feeling of everything being longer than it should be";
			// Quaternion.Euler(0, 180, 180) turns the terminal half a turn about both the y and z
			// axes.
			ObjectFuncs.PlaceTerminalTestament(canvas, message, new Vector3(11f, 4f, 370f), Quaternion.Euler(0, 180, 180), hasMusic: false, secondsBetweenLetters: 0.02f);
		}

		/// <summary>
		/// Splits the single gore zone on the shared outdoor parent into one per arena, so each
		/// arena tracks its own gore.
		/// </summary>
		public static void SplitOutdoorsGoreZones()
		{
			Transform grandParent = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff");
			// Destroy is deferred to the end of the frame, so the parent's GoreZone is still
			// present while the rest of this load runs.
			UnityEngine.Object.Destroy(grandParent.GetComponent<GoreZone>());

			Transform arena1 = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff/3 Enemies");
			// GetOrAddComponent reuses a GoreZone if the arena already has one, so running this
			// twice does not stack components.
			arena1.GetOrAddComponent<GoreZone>();

			Transform arena2 = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff/4 Enemies");
			arena2.GetOrAddComponent<GoreZone>();

			CheckPoint checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint");
			// The checkpoint stops listing the whole outdoor parent and lists only arena 1; arena
			// 2 is handled by the new bridge group and its own checkpoint.
			CheckpointFuncs.RemoveRoomFromCheckpoint("3-4 Stuff", checkpoint);
			CheckpointFuncs.AddRoomToCheckpoint(arena1, checkpoint);
		}

		/// <summary>
		/// Reuses the first outdoor arena's stock trigger and wave activators but clears both waves
		/// and fills them with new enemies.
		/// </summary>
		public static void SquareGlassSection()
		{
			Transform arena = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff/3 Enemies");
			ActivateArena squareLetThrough = ArenaFuncs.GetArena(arena, "Trigger");

			Transform wave1 = arena.Find("Wave 1");
			ActivateNextWave squareInActivator = wave1.GetComponent<ActivateNextWave>();

			Transform wave2 = arena.Find("Wave 2");
			ActivateNextWave squareOutActivator = wave2.GetComponent<ActivateNextWave>();

			// Clearing first removes the stock wave-1 enemies, so only the four listed below
			// remain counted by squareInActivator.
			WaveFuncs.ClearWave(wave1, new ActivateNextWave[] { squareInActivator }, new ActivateArena[] { squareLetThrough });

			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(22.5f, 68f, 552f), GeneralFuncs.Quat_180, new ActivateNextWave[] { squareInActivator }, new ActivateArena[] { squareLetThrough });
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Gutterman"], new Vector3(7.5f, 62f, 554.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { squareInActivator }, new ActivateArena[] { squareLetThrough });
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(8f, 68f, 524f), GeneralFuncs.Quat_90, new ActivateNextWave[] { squareInActivator }, new ActivateArena[] { squareLetThrough });
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Schism"], new Vector3(41.5f, 67f, 539f), GeneralFuncs.Quat_270, new ActivateNextWave[] { squareInActivator }, new ActivateArena[] { squareLetThrough });

			// Wave 2 keeps its release by squareInActivator, so its six enemies still arrive only
			// after wave 1 is cleared.
			WaveFuncs.ClearWaveNoTrigger(wave2, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });

			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["FuchsiaDown"], new Vector3(40f, 72f, 539f), GeneralFuncs.Quat_270, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(38f, 57f, 546.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Cerberus"], new Vector3(7.5f, 57f, 534f), GeneralFuncs.Quat_90, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Schism"], new Vector3(7.5f, 57f, 524f), GeneralFuncs.Quat_0, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Schism"], new Vector3(32.5f, 57f, 524f), GeneralFuncs.Quat_0, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Schism"], new Vector3(22f, 57f, 553.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { squareOutActivator }, new ActivateNextWave[] { squareInActivator });

			// Every Glass under the outdoor arenas, active or not, starts broken.
			Glass[] glasses = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas").GetComponentsInChildren<Glass>(true);
			foreach (Glass glass in glasses)
			{
				glass.broken = true;
			}
		}

		/// <summary>
		/// Replaces the bridge arena with a two-wave fight in a new group that has its own gore
		/// zone and checkpoint.
		/// </summary>
		public static void BridgeSection()
		{
			Transform grandParent = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff");
			// Hiding "4 Enemies" also hides the GoreZone that SplitOutdoorsGoreZones put on it,
			// which is why the new group gets its own.
			grandParent.Find("4 Enemies").gameObject.SetActive(false);
			Transform grandParent4 = GeneralFuncs.MakeEmpty(grandParent, "4 Nemesis Enemies").transform;
			grandParent4.GetOrAddComponent<GoreZone>();

			GameObject trigger4 = ArenaFuncs.MakeTrigger(grandParent4, "Enemies", new Vector3(47.5f, 42f, 619f), new Vector3(-2.5f, 112f, 639f));

			Transform wave1 = GeneralFuncs.MakeEmpty(grandParent4, "Wave 1").transform;
			ActivateArena activateArena = ArenaFuncs.AddArena(trigger4);

			ActivateNextWave bridgeactivator = WaveFuncs.AddActivation(wave1);
			// enemyCount 3 on wave 1 feeds the second wave's reinforcements (wave2waveactivator)
			// while wave 1 is still alive.
			ActivateNextWave wave2waveactivator = WaveFuncs.AddActivation(wave1, forEnemies: true, enemyCount: 3);

			EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Guttertank"], new Vector3(22.5f, 50f, 606f), GeneralFuncs.Quat_0, new ActivateNextWave[] { bridgeactivator }, new ActivateArena[] { activateArena }), true, true, true);
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["MaliciousFace"], new Vector3(-5f, 55.5f, 616.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { bridgeactivator }, new ActivateArena[] { activateArena });
			// The two Insurrectionists sit 45 units either side of z 629 (584 and 674), the middle
			// of the trigger's z range of 619 to 639.
			NemesisEnemy insurrectionist1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(22.5f, 120f, 584f), GeneralFuncs.Quat_0, new ActivateNextWave[] { bridgeactivator }, new ActivateArena[] { activateArena });
			NemesisEnemy insurrectionist2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(22.5f, 120f, 674f), GeneralFuncs.Quat_180, new ActivateNextWave[] { bridgeactivator }, new ActivateArena[] { activateArena });

			EnemyFuncs.SetInsurrectionistJump(insurrectionist1, jumpOnSpawn: false);
			EnemyFuncs.SetInsurrectionistJump(insurrectionist2, jumpOnSpawn: false);

			foreach (NemesisEnemy insurrectionist in new NemesisEnemy[] { insurrectionist1, insurrectionist2 })
			{
				// Each Insurrectionist gets a teleport condition anchored at x 22.5, y 50. z is 0
				// and continuousTimeRequired is 3, with a greater-or-equal check on y against 40.
				// Jumping is disabled above so they stay on their rooftop spots at y 120.
				EnemyFuncs.AddTeleportOnCondition(insurrectionist, true, false, true, true)
				.AddCondition(new Vector3(22.5f, 50f, 0f), isMoveVectorAbsolute: true, ignoreAbsoluteMoveVectorZeroAxes: true, continuousTimeRequired: 3)
				.AddAxis(insurrectionist.transform, 'y', 40f, greater: true, orEqual: true, onlyIfStuck: true, onlyIfTerminalVelocity: false, useLastTargetPositionIfNull: true, canChangeTargetToPuppet: true);
			}

			Transform wave2 = GeneralFuncs.MakeEmpty(grandParent4, "Wave 2").transform;
			// Made before the death marker below, which needs this activator to exist as its
			// target.
			ActivateNextWave wave2Activator = WaveFuncs.AddActivation(wave2, lastWave: true);
			// Wave 2 starts only when bridgeactivator reports wave 1 dead. lastWave: true makes it
			// the activator that ends the fight once wave 2 is cleared.
			WaveFuncs.AddDeathMarker(wave2, bridgeactivator, new ActivateNextWave[] { wave2Activator });

			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Ferryman"], new Vector3(22.5f, 70f, 681f), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave2waveactivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(-5f, 49.5f, 641.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave2waveactivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(30f, 60f, 629.5f), GeneralFuncs.Quat_270, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave2waveactivator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Soldier"], new Vector3(15f, 60f, 629.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { wave2Activator }, new ActivateNextWave[] { wave2waveactivator });

			// Deactivates the stock "Drop Droppable" object under the outdoor parent.
			GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff/Drop Droppable").gameObject.SetActive(false);

			// Respawning here reactivates the whole outdoor arenas object and restores only the
			// new bridge group.
			CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("Bridge", new Vector3(22.5f, 70.5f, 616.5f), GeneralFuncs.Quat_0, GeneralFuncs.FindInactive("3-4 - Outdoors Arenas").gameObject, rooms: new GameObject[] { grandParent4.gameObject });
			// Stretches the checkpoint to 1.5 times its width along its local x axis.
			checkpoint.transform.localScale = new Vector3(1.5f, 1f, 1f);
		}

		/// <summary>
		/// Adds two Fuchsias outside the second tower that the player uses to jump up to it, and
		/// darkens the city when the player reaches that spot.
		/// </summary>
		public static void TowerOutside()
		{
			Transform outsideGrandparent3 = GeneralFuncs.FindInactive("3-4 - Outdoors Arenas/3-4 Stuff");
			Transform tower2 = GeneralFuncs.FindInactive("5 - Tower 2");

			Transform outsideGrandparent5 = GeneralFuncs.MakeEmpty(tower2, "5 Outside Stuff").transform;
			outsideGrandparent5.GetOrAddComponent<GoreZone>();

			Door skipDoor = GeneralFuncs.FindDoor("DoorLust (3)");
			// Locks the stock door into the second tower; TowerInside later unlocks it through the
			// skip-door activator.
			skipDoor.Lock();

			CheckPoint tower2Checkpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
			CheckpointFuncs.AddRoomToCheckpoint(outsideGrandparent5, tower2Checkpoint);

			// trigger1 and trigger2 share the same bounds but live under different parents:
			// trigger1 under the outdoor arenas, trigger2 under the new tower group.
			GameObject trigger1 = ArenaFuncs.MakeTrigger(outsideGrandparent3, "Tower Outside", new Vector3(33, 45, 764), new Vector3(13, 60, 784));

			// Starts inactive so that the ActionOnEnable runs CityUnlight at the moment the object
			// is switched on.
			GameObject cityUnlighter = GeneralFuncs.MakeEmpty(outsideGrandparent5.root, "CityUnlighter");
			cityUnlighter.SetActive(false);
			ActionOnEnable cityUnlighterAction = cityUnlighter.AddComponent<ActionOnEnable>();
			cityUnlighterAction.oneTime = false;
			cityUnlighterAction.enableEvent.AddListener(CityUnlight);
			// The event turns on the second tower and the unlighter together, so the tower appears
			// and the city goes dark on the same trigger.
			UltrakillEvent cityUnlighterEvent = ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { GeneralFuncs.FindInactive("5 - Tower 2").gameObject, cityUnlighter });

			ObjectActivatorFuncs.AddObjectActivator(trigger1, cityUnlighterEvent);

			Transform wave1 = GeneralFuncs.MakeEmpty(outsideGrandparent5, "Wave 1").transform;

			GameObject trigger2 = ArenaFuncs.MakeTrigger(outsideGrandparent5, "Tower Outside", new Vector3(33, 45, 764), new Vector3(13, 60, 784));
			// onlyWave: true keeps this arena from starting the arena music when trigger2 is
			// entered. The two Fuchsias below are wired only to it.
			ActivateArena letThrough2 = ArenaFuncs.AddArena(trigger2, onlyWave: true);
			ObjectActivatorFuncs.AddHudMessage(trigger2, "jump at them", true, 4f);

			// Array.Empty means these Fuchsias count toward no activator, so killing them advances
			// nothing; they are released only by the letThrough2 arena.
			NemesisEnemy fuchsia1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["FuchsiaUp"], new Vector3(45f, 55, 775f), Quaternion.Euler(5, 90, 0), Array.Empty<ActivateNextWave>(), new ActivateArena[] { letThrough2 }, true, true);
			EnemyFuncs.SetFuchsiaValues(fuchsia1, null, 90, true);
			EnemyFuncs.SetEnemyName(fuchsia1, $"FUCHSIA \"FUCH\"");
			NemesisEnemy fuchsia2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["FuchsiaUp"], new Vector3(60f, 72f, 805f), Quaternion.Euler(45, 0, 0), Array.Empty<ActivateNextWave>(), new ActivateArena[] { letThrough2 }, true, true);
			EnemyFuncs.SetFuchsiaValues(fuchsia2, null, 90, true);
			EnemyFuncs.SetEnemyName(fuchsia2, $"FUCHSIA \"SIA\"");

			Transform tower2Structures = GeneralFuncs.FindInactive("5 - Tower 2/5 Stuff");
			// Breaks every Glass in the second tower, inactive ones included.
			foreach (Glass glass in tower2Structures.GetComponentsInChildren<Glass>(true))
			{
				glass.broken = true;
			}
		}

		/// <summary>
		/// Builds the climb to the final door: a blue-skull altar that opens the door, a steam jump
		/// pad, and a new checkpoint at the top of the tower.
		/// </summary>
		public static void EndSection()
		{
			Transform endArea = GeneralFuncs.FindInactive("6 - Last Hallway/6 Nonstuff");

			Door tower2Door = GeneralFuncs.FindDoor("DoorLust (4)");

			GameObject row11 = GeneralFuncs.FindInactive("6 - Last Hallway/6 Stuff/Cube (1)").gameObject;
			// The altar is placed under this cube's parent, so deactivating the cube leaves the
			// altar's parent active.
			row11.SetActive(false);
			GameObject lastDoorOpener = GeneralFuncs.FindInactive("6 - Last Hallway/6 Stuff/FinalRoom/FinalDoor/FinalDoorOpener").gameObject;
			// Placing the blue skull here opens the final door, since lastDoorOpener is passed as
			// this altar's activateOnSuccess.
			Transform outsideClimbAltar = ObjectFuncs.PlaceAltar(ItemType.SkullBlue, row11.transform.parent, false, position: new Vector3(23f, 81f, 940f), rotation: GeneralFuncs.Quat_90, activateOnSuccess: new GameObject[] { lastDoorOpener });
			// All four flags passed as false; the altar is moved into the outdoors setup without
			// the options those flags control.
			ObjectManipulationFuncs.SwitchToOutdoors(outsideClimbAltar, false, false, false, false);

			// The pad is instantiated at its world position before being parented.
			GameObject jumpPad = UnityEngine.Object.Instantiate(LevelAssets.Objects["JumpPadSteam"], new Vector3(23f, 81, 870.5f), GeneralFuncs.Quat_0);
			// SetParent keeps the world position by default, so the pad stays at (23, 81, 870.5).
			jumpPad.transform.SetParent(endArea);
			jumpPad.transform.localScale *= 0.8f;
			// Scales the pad to 0.8 of its prefab size and sets the push force to 90.
			jumpPad.GetComponentInChildren<JumpPad>().force = 90f;

			// The y is 81 + 93.5 = 174.5, which is 93.5 above the jump pad's height.
			CheckPoint tower2Checkpoint = CheckpointFuncs.MakeCheckpoint("TowerInside",
				position: new Vector3(23f, 81 + 93.5f, 837f),
				rotation: GeneralFuncs.Quat_180,
				toActivate: GeneralFuncs.FindInactive("5 - Tower 2").gameObject,
				doorsToUnlock: new Door[] { tower2Door },
				rooms: new GameObject[] { GeneralFuncs.FindInactive("5 - Tower 2/5 Stuff").gameObject });
			// Restarting here runs CityUnlight, so the city is dark again whatever state it was in
			// when the player died.
			tower2Checkpoint.onRestart.AddListener(CityUnlight);
			CheckPoint skipCheckpoint = CheckpointFuncs.FindCheckpoint("Checkpoint (1)");
			// The room is removed from "Checkpoint (1)" both by object and by name, so that
			// checkpoint no longer restores the tower room.
			Util.ArrayRemove(ref skipCheckpoint.rooms, GeneralFuncs.FindInactive("5 - Tower 2/5 Stuff").gameObject);
			CheckpointFuncs.RemoveRoomFromCheckpoint("5 Stuff", skipCheckpoint);
		}

		/// <summary>
		/// Replaces the second tower's fight with three waves, an idol case, a rising altar, lights
		/// for the city portal and a pair of triggers that toggle the city's visibility by height.
		/// </summary>
		public static void TowerInside()
		{
			Transform outsideGrandparent = GeneralFuncs.FindInactive("5 - Tower 2/5 Stuff");
			Transform insideGrandparent = outsideGrandparent.root.Find("5 Nonstuff");

			Door skipDoor = GeneralFuncs.FindDoor("DoorLust (3)");
			Door exitDoor = GeneralFuncs.FindDoor("DoorLust (4)");
			Door[] lockedDoors = { skipDoor, exitDoor };

			// Every stock arena under the tower room, including inactive ones, is switched off so
			// that only the new trigger starts a fight there.
			foreach (ActivateArena arena in outsideGrandparent.GetComponentsInChildren<ActivateArena>(true))
			{
				arena.gameObject.SetActive(false);
			}

			GameObject enemiesTrigger = ArenaFuncs.MakeTrigger(outsideGrandparent, "Enemies", new Vector3(38, 45, 785), new Vector3(-2, 55, 834.5f));

			Transform wave1 = GeneralFuncs.MakeEmpty(outsideGrandparent, "Nemesis Wave 1").transform;
			// Both tower doors lock when this arena starts; only the skip door is unlocked again
			// by skipDoorActivator.
			ActivateArena activateArena = ArenaFuncs.AddArena(enemiesTrigger, lockedDoors);
			ActivateNextWave startedPit = WaveFuncs.AddActivation(wave1);
			// forEnemies: true makes this a second activator on wave 1 that does not end the arena
			// music. Only the Swordsmachine and the RocketLauncher count toward it, so it starts
			// "Nemesis Wave 2" without waiting for the Insurrectionist or the idol case.
			ActivateNextWave wave2Activator = WaveFuncs.AddActivation(wave1, forEnemies: true);

			// The case counts toward startedPit, so wave 1 is not fully cleared while it stands.
			NemesisEnemy idolCase = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(25.5f, 35, 817), GeneralFuncs.Quat_180, new ActivateNextWave[] { startedPit }, new ActivateArena[] { activateArena });
			NemesisEnemy insurrectionist = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(23f, 64, 831), GeneralFuncs.Quat_180, new ActivateNextWave[] { startedPit }, new ActivateArena[] { activateArena });
			// The Insurrectionist is bound to the idol case as its idol target.
			EnemyFuncs.SetIdolTarget(insurrectionist, idolCase, true);

			// These two count toward both startedPit and wave2Activator; the other two wave-1
			// enemies count only toward startedPit.
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Swordsmachine"], new Vector3(11, 40.1f, 807.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { startedPit, wave2Activator }, new ActivateArena[] { activateArena });
			EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["RocketLauncher"], new Vector3(32.5f, 64f, 821.5f), GeneralFuncs.Quat_90, new ActivateNextWave[] { startedPit, wave2Activator }, new ActivateArena[] { activateArena });

			TeleportOnCondition teleport = EnemyFuncs.AddTeleportOnCondition(insurrectionist, true, false, true, true);
			// There are two conditions on the same point. One acts at once (continuousTimeRequired
			// 0) with greater false on the y axis. The other acts after 4 units of
			// continuousTimeRequired with greater true and onlyIfStuck true.
			teleport.AddCondition(new Vector3(23f, 36.5f, 807.5f), isMoveVectorAbsolute: true, ignoreAbsoluteMoveVectorZeroAxes: false, continuousTimeRequired: 0).AddAxis(insurrectionist.transform, 'y', 0, greater: false, orEqual: true, onlyIfStuck: false, onlyIfTerminalVelocity: false, useLastTargetPositionIfNull: true, canChangeTargetToPuppet: true);
			teleport.AddCondition(new Vector3(23f, 36.5f, 807.5f), isMoveVectorAbsolute: true, ignoreAbsoluteMoveVectorZeroAxes: false, continuousTimeRequired: 4).AddAxis(insurrectionist.transform, 'y', 0, greater: true, orEqual: true, onlyIfStuck: true, onlyIfTerminalVelocity: false, useLastTargetPositionIfNull: true, canChangeTargetToPuppet: true);

			Transform wave2 = GeneralFuncs.MakeEmpty(outsideGrandparent, "Nemesis Wave 2").transform;
			// Wave 3 is released by this activator once the two Mindflayers and the Providence are
			// dead.
			ActivateNextWave altarActivator = WaveFuncs.AddActivation(wave2);

			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(8, 109, 829.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { altarActivator }, new ActivateNextWave[] { wave2Activator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(38, 109, 829.5f), GeneralFuncs.Quat_180, new ActivateNextWave[] { altarActivator }, new ActivateNextWave[] { wave2Activator });
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Providence"], new Vector3(23, 114, 825), GeneralFuncs.Quat_180, new ActivateNextWave[] { altarActivator }, new ActivateNextWave[] { wave2Activator });

			Transform wave3 = GeneralFuncs.MakeEmpty(outsideGrandparent, "Nemesis Wave 3").transform;
			// forEnemies marks this activator the same way as wave2Activator in wave 1.
			ActivateNextWave wave3Activator = WaveFuncs.AddActivation(wave3, forEnemies: true);
			// Takes the skip door as both the door list and a single door, with the final argument
			// set to true.
			ActivateNextWave skipDoorActivator = WaveFuncs.AddActivation(wave3, new Door[] { skipDoor }, skipDoor, true);
			// Ties skipDoorActivator to startedPit, the activator that covers all of wave 1,
			// including the idol case and the Insurrectionist that wave2Activator ignores.
			WaveFuncs.AddDeathMarker(wave3, startedPit, new ActivateNextWave[] { skipDoorActivator });

			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Virtue"], new Vector3(23, 114, 792.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { wave3Activator, skipDoorActivator }, new ActivateNextWave[] { altarActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Virtue"], new Vector3(23f, 155f, 792.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { wave3Activator, skipDoorActivator }, new ActivateNextWave[] { altarActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Mortar"], new Vector3(23, 112, 802.5f), GeneralFuncs.Quat_0, new ActivateNextWave[] { wave3Activator, skipDoorActivator }, new ActivateNextWave[] { altarActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Tower"], new Vector3(38, 104, 825), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Activator, skipDoorActivator }, new ActivateNextWave[] { altarActivator });
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Tower"], new Vector3(8, 104, 825), GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Activator, skipDoorActivator }, new ActivateNextWave[] { altarActivator });

			// Clearing wave 3 opens the idol case by activating its opener object.
			Util.ArrayAdd(ref wave3Activator.toActivate, EnemyFuncs.GetCaseOpener(idolCase));
			// The altar is placed at y 35, inside the non-enemy part of the tower.
			Transform altar = ObjectFuncs.PlaceAltar(ItemType.SkullBlue, insideGrandparent, true, position: new Vector3(23f, 35f, 797.5f), rotation: GeneralFuncs.Quat_270);
			GameObject altarMover = GeneralFuncs.MakeEmpty(outsideGrandparent, "AltarMover");
			altarMover.SetActive(false);
			// Only the y axis moves, so the altar's target is y 45: 10 units above where it was
			// placed. The x and z values of the target are unused.
			EnemyFuncs.AddMover(altarMover, altar, 20).MoveXYZ(false, true, false).TargetXYZ(0, 45, 0);
			// The altar rises only when skipDoorActivator fires, after both wave 3 and wave 1 are
			// fully dead.
			Util.ArrayAdd(ref skipDoorActivator.toActivate, altarMover);

			// Starts inactive and is switched on by wave3Activator. Its portal blocker entry names
			// the city portal that CityPrepare blocks.
			GameObject portalUnblocker = GeneralFuncs.MakeEmpty(outsideGrandparent, "Portal Unblocker");
			portalUnblocker.SetActive(false);
			ObjectActivatorFuncs.AddPortalBlocker(portalUnblocker, "Portal In - City", true);
			Util.ArrayAdd(ref wave3Activator.toActivate, portalUnblocker);

			// Adds idols to the fan's unaffected enemy types, so the fan's DeathZone does not act
			// on them.
			DeathZone deathZone = insideGrandparent.Find("Fan").GetComponent<DeathZone>();
			Util.ArrayAdd(ref deathZone.unaffectedEnemyTypes, EnemyType.Idol);
			// Players caught by the fan are sent to (23, 45, 790).
			deathZone.respawnTarget = new Vector3(23f, 45f, 790f);

			Transform tower2Structures = GeneralFuncs.FindInactive("5 - Tower 2/5 Nonstuff/Lights");
			// Turns off every collider under the tower's lights, inactive ones included.
			foreach (Collider outCollider in tower2Structures.GetComponentsInChildren<Collider>(true)) outCollider.enabled = false;

			// Each of the two objects runs its handler on every enable because oneTime is false.
			GameObject cityUnlighter = GeneralFuncs.MakeEmpty(outsideGrandparent.root, "CityUnlighter");
			cityUnlighter.SetActive(false);
			ActionOnEnable cityUnlighterAction = cityUnlighter.AddComponent<ActionOnEnable>();
			cityUnlighterAction.oneTime = false;
			cityUnlighterAction.enableEvent.AddListener(CityUnlight);
			GameObject cityLighter = GeneralFuncs.MakeEmpty(outsideGrandparent.root, "CityLighter");
			cityLighter.SetActive(false);
			ActionOnEnable cityLighterAction = cityLighter.AddComponent<ActionOnEnable>();
			cityLighterAction.oneTime = false;
			cityLighterAction.enableEvent.AddListener(CityLight);

			// The unlighter trigger lies 25 units above the lighter one (y 162.5 against 137.5).
			// Entering either trigger turns on its own object and turns off the other, so the two
			// reset each other and the city switches each time the player crosses between heights.
			GameObject cityUnlighterTrigger = ArenaFuncs.MakeTrigger(outsideGrandparent, "CityUnlighter Trigger", new Vector3(-2, 162.5f, 785), new Vector3(48, 172.5f, 834.5f));
			UltrakillEvent cityUnlighterEvent = ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { cityUnlighter }, toDisActivateObjects: new GameObject[] { cityLighter });
			ObjectActivatorFuncs.AddObjectActivator(cityUnlighterTrigger, cityUnlighterEvent);
			GameObject cityLighterTrigger = ArenaFuncs.MakeTrigger(outsideGrandparent, "CityLighter Trigger", new Vector3(-2, 137.5f, 785), new Vector3(48, 147.5f, 834.5f));
			UltrakillEvent cityLighterEvent = ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { cityLighter }, toDisActivateObjects: new GameObject[] { cityUnlighter });
			ObjectActivatorFuncs.AddObjectActivator(cityLighterTrigger, cityLighterEvent);
		}

		/// <summary>
		/// Must run before any other section: it caches the city objects and builds the portal from
		/// the tower into the city.
		/// </summary>
		public static void CityPrepare()
		{
			city1 = GeneralFuncs.FindInactive("LustCity").gameObject;
			// The Floor tag and a new MeshCollider on each city mesh let the player stand on the
			// roofs.
			city1.tag = "Floor";
			city1.AddComponent<MeshCollider>();
			city2 = city1.transform.Find("LustCity (1)").gameObject;
			city2.tag = "Floor";
			city2.AddComponent<MeshCollider>();
			// The out-of-bounds zone is cached so CityLight can turn it off while the player is in
			// the city.
			oobZone = GeneralFuncs.FindInactive("OOB Stuff/OutOfBounds").gameObject;

			// sideIn sits inside tower 2, next to the return portal's exit (z 784.5 against 794.5).
			// sideOut is placed about a metre above the city checkpoint at (-600, -861, 2797), so
			// arriving through the portal and respawning there line up.
			Portal citysidePortal = PortalFuncs.MakePortal("City", sideIn: PortalFuncs.MakePortalSide(null, new Vector3(23f, 48.5f, 784.5f), GeneralFuncs.Quat_180), sideOut: PortalFuncs.MakePortalSide(null, new Vector3(-600f, -860f, 2800f), Quaternion.Euler(270, 180, 0)), new Vector2(10, 10));
			// The portal starts blocked; TowerInside's portal blocker entry targets it and is
			// switched on by wave3Activator.
			PortalFuncs.BlockPortal(citysidePortal);
			PortalFuncs.SetPortalExit(citysidePortal, false, false, player: true, playerProjectile: true, enemy: true);
			PortalFuncs.SetPortalVisibility(citysidePortal);
		}

		/// <summary>
		/// Moves both city meshes to the "Outdoors" layer and hides the out-of-bounds zone;
		/// CityUnlight undoes both.
		/// </summary>
		public static void CityLight()
		{
			city1.layer = LayerMask.NameToLayer("Outdoors");
			city2.layer = LayerMask.NameToLayer("Outdoors");
			oobZone.SetActive(false);
		}

		/// <summary>
		/// Puts both city meshes back on the "Default" layer and re-enables the out-of-bounds zone.
		/// </summary>
		public static void CityUnlight()
		{
			city1.layer = LayerMask.NameToLayer("Default");
			city2.layer = LayerMask.NameToLayer("Default");
			oobZone.SetActive(true);
		}

		/// <summary>
		/// Builds the city fight under a new root object, "5A - City", with its own checkpoint,
		/// flying enemies and a return portal that opens once the fight is won.
		/// </summary>
		public static void City()
		{
			// With a null parent this becomes a top-level object, so later code can find "5A -
			// City/Portal Unblocker" by that path.
			Transform cityGrandparent = GeneralFuncs.MakeEmpty(null, "5A - City").transform;
			Transform cityGrandparent5 = GeneralFuncs.MakeEmpty(cityGrandparent, "5A Stuff").transform;
			Door tower2Door = GeneralFuncs.FindDoor("DoorLust (4)");

			Vector3 position = new(-600f, -861f, 2797f);
			// Restarting here reactivates the whole city root and restores only its enemy group.
			CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("City", position, rotation: Quaternion.Euler(90, 0, 0), toActivate: cityGrandparent.gameObject, rooms: new GameObject[] { cityGrandparent5.gameObject });
			cityGrandparent5.GetOrAddComponent<GoreZone>().checkpoint = checkpoint;

			// Added before CityCheckpointRestarted, so on restart this listener runs first;
			// CityCheckpointRestarted then calls CityLight again.
			checkpoint.onRestart.AddListener(CityLight);

			// -861 - 10 = -871 and -861 - 210 = -1071, so the trigger spans 10 to 210 units below
			// the checkpoint height. Its x (-400 to -800) and z (2600 to 3000) ranges are centred
			// on -600 and 2800, close to the checkpoint's position.
			GameObject cityTrigger = ArenaFuncs.MakeTrigger(cityGrandparent5, "Enemies", new Vector3(-400f, -861 - 10, 2600f), new Vector3(-800f, -861 - 210, 3000f));

			Transform cityWave1 = GeneralFuncs.MakeEmpty(cityGrandparent5, "Wave 1").transform;
			ActivateArena cityLetThrough = ArenaFuncs.AddArena(cityTrigger);
			// Waits 2 seconds after the trigger before the arena starts.
			ArenaFuncs.SetArenaDelay(cityLetThrough, 2f);

			// lastWave: true makes this the activator that ends the city fight. citySpawner also
			// activates portalUnblocker, so clearing this chain opens the way back.
			ActivateNextWave citySpawner = WaveFuncs.AddActivation(cityWave1, new Door[] { tower2Door }, lastWave: true);
			// The activators with enemyCount 1, 2 and 3 release the Fuchsia, the Providence and the
			// radiant Mindflayer one at a time as earlier enemies die.
			ActivateNextWave cityWave2 = WaveFuncs.AddActivation(cityWave1, enemyCount: 1, forEnemies: true);
			ActivateNextWave cityWave3 = WaveFuncs.AddActivation(cityWave1, enemyCount: 2, forEnemies: true);
			ActivateNextWave cityWave4 = WaveFuncs.AddActivation(cityWave1, enemyCount: 3, forEnemies: true);

			// Shown on entering the city trigger.
			ObjectActivatorFuncs.AddHudMessage(cityTrigger, "Get on the roofs! <color=red>Wall jumping doesn't work</color>, be careful", true, 5f);
			// The same trigger deactivates the outdoor arenas and the second tower; CityBeaten
			// turns the tower back on.
			ObjectActivatorFuncs.AddObjectActivator(cityTrigger, ObjectActivatorFuncs.MakeUltrakillEvent(toDisActivateObjects: new GameObject[] { GeneralFuncs.FindInactive("3-4 - Outdoors Arenas").gameObject, GeneralFuncs.FindInactive("5 - Tower 2").gameObject }));

			// All city enemies spawn at the checkpoint position and are moved to the player by
			// teleport; the offsets set where each one ends up.
			NemesisEnemy cityMf = EnemyFuncs.AddEnemy(cityWave1, LevelAssets.Enemies["Mindflayer"], position, GeneralFuncs.Quat_0, new ActivateNextWave[] { citySpawner }, new ActivateArena[] { cityLetThrough });
			EnemyFuncs.AddTeleportToPlayer(cityMf, offset: new Vector3(0f, 20, 0f));
			NemesisEnemy cityMf2 = EnemyFuncs.AddEnemy(cityWave1, LevelAssets.Enemies["Mindflayer"], position, GeneralFuncs.Quat_0, new ActivateNextWave[] { citySpawner }, new ActivateArena[] { cityLetThrough });
			EnemyFuncs.AddTeleportToPlayer(cityMf2, offset: new Vector3(-6, 40, 6));
			NemesisEnemy cityMf3 = EnemyFuncs.AddEnemy(cityWave1, LevelAssets.Enemies["Mindflayer"], position, GeneralFuncs.Quat_0, new ActivateNextWave[] { citySpawner }, new ActivateArena[] { cityLetThrough });
			EnemyFuncs.AddTeleportToPlayer(cityMf3, offset: new Vector3(6, 60, -6));

			// The three later enemies count toward citySpawner but are each released by a
			// different partial-count activator.
			NemesisEnemy cityFuch = EnemyFuncs.AddEnemyNoTrigger(cityWave1, LevelAssets.Enemies["FuchsiaUp"], position, Quaternion.Euler(90, 0, 0), new ActivateNextWave[] { citySpawner }, new ActivateNextWave[] { cityWave2 });
			EnemyFuncs.AddTeleportToPlayer(cityFuch, offset: new Vector3(0f, 15f, 0f));

			NemesisEnemy cityProv = EnemyFuncs.AddEnemyNoTrigger(cityWave1, LevelAssets.Enemies["Providence"], position, Quaternion.Euler(90, 0, 0), new ActivateNextWave[] { citySpawner }, new ActivateNextWave[] { cityWave3 });
			EnemyFuncs.AddTeleportToPlayer(cityProv, offset: new Vector3(0f, 25f, 0f));

			NemesisEnemy cityMf4 = EnemyFuncs.AddEnemyNoTrigger(cityWave1, LevelAssets.Enemies["Mindflayer"], position, Quaternion.Euler(90, 0, 0), new ActivateNextWave[] { citySpawner }, new ActivateNextWave[] { cityWave4 });
			// The fourth Mindflayer is given radiance before its teleport is added.
			EnemyFuncs.ApplyRadiance(cityMf4);
			EnemyFuncs.AddTeleportToPlayer(cityMf4, offset: new Vector3(0f, 30f, 0f));

			// sideOut is the only fixed endpoint, 10 units in front of the city portal's tower
			// side. sideIn is moved by the Follow component added below, which leaves its y alone.
			Portal returnPortal = PortalFuncs.MakePortal("Return", sideIn: PortalFuncs.MakePortalSide(null, new Vector3(10000, 10000, 10000), Quaternion.Euler(270, 180, 0)), sideOut: PortalFuncs.MakePortalSide(null, new Vector3(23f, 48.5f, 794.5f), GeneralFuncs.Quat_180), new Vector2(10, 10));
			// The return portal starts blocked and is opened by the city Portal Unblocker below.
			PortalFuncs.BlockPortal(returnPortal);
			PortalFuncs.SetPortalExit(returnPortal, false, false, player: true, playerProjectile: true, enemy: true);
			PortalFuncs.SetPortalVisibility(returnPortal);

			// Switched on by the portal sweep on travel, so going back through the return portal
			// runs CityUnlight.
			GameObject returnPortalU = GeneralFuncs.MakeEmpty(cityGrandparent5.root, "ReturnPortalOnTravel");
			returnPortalU.SetActive(false);
			ActionOnEnable returnPortalUAction = returnPortalU.AddComponent<ActionOnEnable>();
			returnPortalUAction.oneTime = false;
			returnPortalUAction.enableEvent.AddListener(CityUnlight);
			// The sweep gets four numeric settings: 1, 30, 30 and -30.
			PortalSweep returnPS = PortalFuncs.AddPortalSweep(returnPortal, 1f, 30f, 30f, -30f);
			// Each travel through the return portal activates returnPortalU. Because its handler
			// is not one-time, it fires again only after something deactivates the object.
			Util.ArrayAdd(ref returnPS.activateOnTravel, returnPortalU);

			Follow follow = returnPortal.GetOrAddComponent<Follow>();
			// With followY false, sideIn keeps its starting height and rotation and only tracks
			// the target on the other two axes.
			follow.followY = false;
			follow.mimicRotation = false;

			// Placed under the city root, giving the path "5A - City/Portal Unblocker" that
			// CityCheckpointRestarted uses to switch it off.
			GameObject portalUnblocker = GeneralFuncs.MakeEmpty(cityGrandparent5.root, "Portal Unblocker");
			portalUnblocker.SetActive(false);
			ObjectActivatorFuncs.AddPortalBlocker(portalUnblocker, "Portal In - Return", true);
			ActionOnEnable portalUnblockerAction = portalUnblocker.AddComponent<ActionOnEnable>();
			portalUnblockerAction.oneTime = false;
			// Besides opening the return portal, enabling this object runs CityBeaten.
			portalUnblockerAction.enableEvent.AddListener(CityBeaten);
			// Activated by citySpawner, the last-wave activator, so the return portal opens only
			// when every city enemy is dead.
			Util.ArrayAdd(ref citySpawner.toActivate, portalUnblocker);

			// Registered after the CityLight listener, so it runs second on a checkpoint restart.
			checkpoint.onRestart.AddListener(CityCheckpointRestarted);
		}

		/// <summary>
		/// Runs when the city fight is won: shows the tower again, turns on the return portal's
		/// sweep, and blocks the city portal so the player cannot go back into the finished city.
		/// </summary>
		public static void CityBeaten()
		{
			// Undoes the city trigger, which deactivated the tower.
			GeneralFuncs.FindInactive("5 - Tower 2").gameObject.SetActive(true);
			GeneralFuncs.FindInactive("Portal In - Return/Sweep").gameObject.SetActive(true);

			Portal cityPortal = GeneralFuncs.FindInactive("Portal In - City").GetComponent<Portal>();
			PortalFuncs.BlockPortal(cityPortal);
		}

		/// <summary>
		/// Restores the city to its pre-victory state for a retry: lights the city, resets the
		/// return portal and its unblocker, and hides the tower again.
		/// </summary>
		public static void CityCheckpointRestarted()
		{
			CityLight();
			// The unblocker must go inactive so that activating it on the next win runs CityBeaten
			// again.
			GeneralFuncs.FindInactive("5A - City/Portal Unblocker").gameObject.SetActive(false);
			PortalSweep sweep = GeneralFuncs.FindInactive("Portal In - Return/Sweep").GetComponent<PortalSweep>();
			// Resets the sweep, then blocks its parent portal, which is the return portal.
			sweep.Reset();
			Portal returnPortal = sweep.transform.parent.GetComponent<Portal>();
			PortalFuncs.BlockPortal(returnPortal);

			Portal cityPortal = GeneralFuncs.FindInactive("Portal In - City").GetComponent<Portal>();
			// Blocks the city portal with three flags: true, true and false.
			PortalFuncs.BlockPortal(cityPortal, true, true, false);

			// Hides the tower as the city trigger does, since a restart here puts the player back
			// in the city.
			GeneralFuncs.FindInactive("5 - Tower 2").gameObject.SetActive(false);
		}
	}
}
