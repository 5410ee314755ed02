/*
 * Replaces a level's encounters by editing scene objects found through hierarchy path strings.
 * Stock waves are cleared, disabled or emptied, and new enemies come in through AddEnemy and
 * AddEnemyNoTrigger. Each enemy is wired to an ActivateArena and to the ActivateNextWave it counts
 * toward. Patch runs the room edits in a fixed sequence and then refreshes checkpoint room data,
 * so every room change already exists when the checkpoints are updated. Arena walls follow one
 * pattern: an inactive group wrapped in ObjectOnOff, whose 'on' object starts with the arena and
 * whose 'off' object sits in the wave's completion toActivate list.
 */
using System.Collections.Generic;
using UnityEngine;
using BillionNemesis.Func;

namespace BillionNemesis.LevelPatches {
	/// <summary>
	/// Every member is static. The methods take no arguments and find their objects through
	/// FindInactive and Transform.Find path strings. Renaming a scene object breaks the matching
	/// lookup, and Unity's Find returns null when no child matches.
	/// </summary>
	public static class PatchLevel4_3 {
		/// <summary>
		/// Four kill thresholds in rising order. The style and time arrays below also hold four
		/// entries each.
		/// </summary>
		public static int[] killRanks = new int[] { 23, 54, 82, 118 };
		/// <summary>
		/// Four style thresholds, also rising. The steps between them shrink from 10000 to 7500 to
		/// 5000.
		/// </summary>
		public static int[] styleRanks = new int[] { 40000, 50000, 57500, 62500 };
		/// <summary>
		/// Four time thresholds that fall from 1120 down to 640, the reverse of the kill and style
		/// direction.
		/// </summary>
		public static int[] timeRanks = new int[] { 1120, 880, 720, 640 };

		/// <summary>
		/// Applies the seven room edits in sequence. Each one works on a different room object,
		/// except that EntranceJumpscare and BeginningArea both edit '1 - First Chambers/1 Stuff',
		/// and BeginningAreaTerminal uses that area's Nonstuff object.
		/// </summary>
		public static void Patch() {
			// Runs before BeginningArea. Both add to the same room object, but no value passes
			// between the two calls.
			EntranceJumpscare();
			BeginningArea();
			BeginningAreaTerminal();
			FourTorchArena();
			StairsRoom();
			PreFinalRoom();
			FinalArena();

			//must go after
			Func.CheckpointFuncs.UpdateAllRoomsInCheckpoints();
		}
		/// <summary>
		/// Adds a Guttertank, facing 180 degrees, to the first chambers with no wave or arena
		/// attached. It then hands the enemy to the stock torch activator, so the enemy is switched
		/// on by that activator rather than by any wave.
		/// </summary>
		public static void EntranceJumpscare() {
			Transform room = Func.GeneralFuncs.FindInactive("1 - First Chambers/1 Stuff");
			// The empty next-wave and arena arrays mean no ActivateNextWave in this room counts
			// this enemy.
			NemesisEnemy enemy = room.AddEnemy(LevelAssets.Enemies["Guttertank"], new Vector3(0f, -10f, 347f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { }, new ActivateArena[] { }, true, false);
			ObjectActivator activator = room.Find("Torches/GreedTorch/OnLight").GetComponent<ObjectActivator>();
			// The array is passed by ref because growing a C# array means building a new one and
			// storing it back into the field. The enemy's GameObject joins the objects the torch's
			// OnLight activator turns on.
			Util.ArrayAdd(ref activator.events.toActivateObjects, enemy.gameObject);
		}
		/// <summary>
		/// Rebuilds the first chambers in three parts. The right side gets a Filth wave, the left
		/// side gets a two-stage arena with Shockwave Shufflers paired to idol cases, and the stock
		/// Cerberus wave is refilled. A checkpoint is added along the way.
		/// </summary>
		public static void BeginningArea() {
			Transform room = Func.GeneralFuncs.FindInactive("1 - First Chambers/1 Stuff");
			Transform waveFilth = room.Find("Filth Wave");
			// The arena is looked up under the Filth torch's OnLight object, and that arena starts
			// the Filth wave.
			ActivateArena filthArena = room.GetArena("Torches/GreedTorchAlchemy (Filth)/OnLight/Filth Wave Activator");
			// Set to false on each stock arena reused in this file (Filth, Cerberus, pit room and
			// pre-final room) before new enemies are wired to it.
			filthArena.onlyWave = false;
			// New completion object for the Filth wave. Its toActivate is filled only after all
			// six enemies are added.
			ActivateNextWave filthNextWave = waveFilth.AddActivation(new Door[] { });

			// The 10 by 10 by 5 ArenaWall placed under this object is not wrapped in ObjectOnOff,
			// so nothing here switches it off, unlike the wall groups built later.
			Transform nonstuff = Func.GeneralFuncs.FindInactive("1 - First Chambers/1 Nonstuff");
			// The texture scale after the rotation and the alpha are passed the same way at every
			// call in this file.
			nonstuff.PlaceCube(new Vector3(10f, 10f, 5f), BlockType.ArenaWall, new Vector3(-27f, 0f, 356.5f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);

			// Named filthTorch but taken from the Cerberus torch's Flammable child. It is disabled
			// here and re-enabled by wave1First's toActivate, so it stays inactive until the left
			// arena's first stage completes.
			GameObject filthTorch = room.Find("Torches/GreedTorchAlchemy (Cerberus)/Flammable").gameObject;
			filthTorch.SetActive(false);
			// Disabled, and nothing in this file turns it back on.
			GameObject diagonaler = room.Find("Torches/GreedTorch (1)").gameObject;
			diagonaler.SetActive(false);

			// Wall group that starts inactive. Its 'on' object is fired from the Filth arena's own
			// object activator, and its 'off' object from filthNextWave.
			Transform arenaDoorway = Func.GeneralFuncs.MakeEmpty(room, "Right ArenaWalls").transform;
			arenaDoorway.gameObject.SetActive(false);
			arenaDoorway.PlaceCube(new Vector3(20f, 10f, 1f), BlockType.ArenaWall, new Vector3(-7.5f, -10f, 447f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			ObjectOnOff arenaDoorwayOff = new ObjectOnOff(room, "Right ArenaWalls", new GameObject[] { arenaDoorway.gameObject });
			filthArena.gameObject.AddObjectActivator(Func.ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { arenaDoorwayOff.on }));

			// Called before any enemy is added under waveFilth. It gets an empty next-wave list
			// and only the Filth arena.
			waveFilth.ClearWave(new ActivateNextWave[] { }, new ActivateArena[] { filthArena });

			// The Mirror Reaper passes false as the first flag; the other five Filth-wave enemies
			// pass true.
			waveFilth.AddEnemy(LevelAssets.Enemies["MirrorReaper"], new Vector3(26f, -21f, 374f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, false, false);
			waveFilth.AddEnemy(LevelAssets.Enemies["Ferryman"], new Vector3(2.75f, -10f, 423.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, true, false);
			waveFilth.AddEnemy(LevelAssets.Enemies["Ferryman"], new Vector3(52.5f, -10f, 373.75f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, true, false);
			waveFilth.AddEnemy(LevelAssets.Enemies["Mannequin"], new Vector3(37.5f, -20f, 352f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, true, false);
			waveFilth.AddEnemy(LevelAssets.Enemies["Mannequin"], new Vector3(45f, -20f, 352f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, true, false);
			waveFilth.AddEnemy(LevelAssets.Enemies["Mannequin"], new Vector3(2.5f, -10f, 443.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { filthNextWave }, new ActivateArena[] { filthArena }, true, false);
			// Set last: when filthNextWave fires, the right wall group's 'off' object is
			// activated.
			filthNextWave.toActivate = new GameObject[] { arenaDoorwayOff.off };

			// Trigger volume named Left, built from the two points (-69,-10,384) and
			// (-56.5,5,396.5).
			GameObject leftTrigger = Func.ArenaFuncs.MakeTrigger(room, "Left", new Vector3(-69f, -10f, 384f), new Vector3(-56.5f, 5f, 396.5f));
			Transform wave1 = Func.GeneralFuncs.MakeEmpty(room, "Left Wave 1").transform;
			// No doors and false as the second argument, whereas FourTorchArena's trigger passes
			// true along with its entry door.
			ActivateArena arena1 = leftTrigger.AddArena(new Door[] { }, false);
			arena1.SetArenaDelay(1f);
			// Two completion objects share this wave. wave1First closes it, and wave1rest, made
			// with the extra trailing true, gets its enemyCount derived from wave1First's count
			// further down.
			ActivateNextWave wave1First = wave1.AddActivation(new Door[] { });
			ActivateNextWave wave1rest = wave1.AddActivation(new Door[] { }, null, false, 0, null, false, true);

			// Second wall group for the left arena, made of two cubes at z 363 and z 369. It
			// follows the same inactive-group and ObjectOnOff pattern, with its 'on' object fired
			// from the Left trigger.
			Transform arena1Doorway = Func.GeneralFuncs.MakeEmpty(room, "Left ArenaWalls 1").transform;
			arena1Doorway.gameObject.SetActive(false);
			arena1Doorway.PlaceCube(new Vector3(10f, 15f, 6f), BlockType.ArenaWall, new Vector3(-69f, -10f, 363f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			arena1Doorway.PlaceCube(new Vector3(5f, 15f, 10f), BlockType.ArenaWall, new Vector3(-44f, -10f, 369f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			ObjectOnOff arena1DoorwayOff = new ObjectOnOff(room, "Left ArenaWalls 1", new GameObject[] { arena1Doorway.gameObject });
			leftTrigger.AddObjectActivator(Func.ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { arena1DoorwayOff.on }));

			// Each Shockwave Shuffler takes its nearby IdolCase as an idol target. With
			// dontChangeTarget set, the case does not change its target.
			NemesisEnemy idolcase1 = wave1.AddEnemy(LevelAssets.Enemies["IdolCase"], new Vector3(-51.5f, -10f, 371.5f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			// Rotated Euler(90, 270, 0), while its partner below uses (90, 90, 0). The two
			// Shufflers' SetShockwaveShufflerValues calls differ only in the second value, 0
			// against 2.75.
			NemesisEnemy shockwave1 = wave1.AddEnemy(LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(-49f, 2f, 373f), Quaternion.Euler(90, 270, 0), new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			shockwave1.SetShockwaveShufflerValues(5.5f, 0f, 20f, 40f, 3f);
			shockwave1.SetIdolTarget(idolcase1, dontChangeTarget: true);
			NemesisEnemy idolcase2 = wave1.AddEnemy(LevelAssets.Enemies["IdolCase"], new Vector3(-66.5f, -10f, 371.5f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			NemesisEnemy shockwave2 = wave1.AddEnemy(LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(-64f, 2f, 373f), Quaternion.Euler(90, 90, 0), new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			shockwave2.SetShockwaveShufflerValues(5.5f, 2.75f, 20f, 40f, 3f);
			shockwave2.SetIdolTarget(idolcase2, dontChangeTarget: true);
			// Both Cerberi get identical ApplyRadiance arguments here, and both get the same
			// teleport condition in the loop below.
			NemesisEnemy greedCerb1 = wave1.AddEnemy(LevelAssets.Enemies["Cerberus"], new Vector3(-49f, -10f, 380f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			greedCerb1.ApplyRadiance(false, false, true, false, null, 2f, null, 1f);
			NemesisEnemy greedCerb2 = wave1.AddEnemy(LevelAssets.Enemies["Cerberus"], new Vector3(-64f, -10f, 380f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateArena[] { arena1 }, true, false);
			greedCerb2.ApplyRadiance(false, false, true, false, null, 2f, null, 1f);
			// Follow-up activation made with the number 1 and a trailing true. The Ferryman below
			// takes wave1First as its first list and wave2 as its second; wave3 is made the same
			// way with the number 2.
			ActivateNextWave wave2 = wave1.AddActivation(new Door[] { }, null, false, 1, null, false, true);
			wave1.AddEnemyNoTrigger(LevelAssets.Enemies["Ferryman"], new Vector3(-56.5f, -10f, 395.25f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1First }, new ActivateNextWave[] { wave2 }, null, true, false);
			ActivateNextWave wave3 = wave1.AddActivation(new Door[] { }, null, false, 2, null, false, true);
			// The two Streetcleaners reuse the Cerberi spawn points (-49,-10,380) and
			// (-64,-10,380). The third reuses the Ferryman's point (-56.5,-10,395.25).
			wave1.AddEnemyNoTrigger(LevelAssets.Enemies["Streetcleaner"], new Vector3(-49f, -10f, 380f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateNextWave[] { wave3 }, null, true, false);
			wave1.AddEnemyNoTrigger(LevelAssets.Enemies["Streetcleaner"], new Vector3(-64f, -10f, 380f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1First }, new ActivateNextWave[] { wave3 }, null, true, false);
			wave1.AddEnemyNoTrigger(LevelAssets.Enemies["Streetcleaner"], new Vector3(-56.5f, -10f, 395.25f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1First }, new ActivateNextWave[] { wave3 }, null, true, false);

			// enemyCount is an int copied once here, so this line must stay after every enemy that
			// adds to wave1First; an enemy added later would not change wave1rest. For example, if
			// wave1First counts 10 at this point, wave1rest gets 6.
			wave1rest.enemyCount = wave1First.enemyCount - 4;
			// When wave1rest fires, both idol cases' openers are activated.
			wave1rest.toActivate = new GameObject[] { idolcase1.GetCaseOpener(), idolcase2.GetCaseOpener() };
			// Completing the first stage drops the left walls and turns the Cerberus torch's
			// Flammable child back on.
			wave1First.toActivate = new GameObject[] { arena1DoorwayOff.off, filthTorch };

			// Gives each Cerberus the same setup: one destination point, then three axis tests on
			// that Cerberus's own transform.
			foreach (NemesisEnemy cerb in new NemesisEnemy[] { greedCerb1, greedCerb2 }) {
				TeleportCondition tp = cerb.AddTeleportOnCondition().AddCondition(new Vector3(-56.5f, -10f, 388f));
				// greater: true makes the condition greater-than. Leaving it out makes it less-than.
				tp.AddAxis(cerb.transform, 'z', 386.5f, greater: true);
				// Read together, the three tests bound the band -59 < x < -54 past z = 386.5. The
				// destination's x of -56.5 lies halfway across that band, and its z of 388 lies
				// past 386.5.
				tp.AddAxis(cerb.transform, 'x', -59, greater: true);
				tp.AddAxis(cerb.transform, 'x', -54);
			}

			// Stock Cerberus wave, reused and refilled in the same way as the Filth wave.
			Transform cerberusWave = room.Find("Cerberus Wave");
			ActivateArena cerberusArena = cerberusWave.GetArena("Trigger");
			cerberusArena.onlyWave = false;
			ActivateNextWave cerberusNextWave = cerberusWave.AddActivation(new Door[] { });

			//after the cerberus wave
			CheckPoint checkpoint = Func.CheckpointFuncs.MakeCheckpoint("BeginningArea", new Vector3(-31f, -10f, 374f), Func.GeneralFuncs.Quat_90, room.root.gameObject, new Door[] { }, roomsToInherit: new List<GameObject> { room.gameObject });

			// Two thin walls, 1 unit wide, at x -33.1 and x -11.9, 21.2 apart. Both are 8 tall and
			// 10 deep.
			Transform cerberusDoorway = Func.GeneralFuncs.MakeEmpty(room, "Left ArenaWalls 2").transform;
			cerberusDoorway.gameObject.SetActive(false);
			cerberusDoorway.PlaceCube(new Vector3(1f, 8f, 10f), BlockType.ArenaWall, new Vector3(-33.1f, -10f, 369f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			cerberusDoorway.PlaceCube(new Vector3(1f, 8f, 10f), BlockType.ArenaWall, new Vector3(-11.9f, -10f, 369f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			ObjectOnOff cerberusDoorwayOff = new ObjectOnOff(room, "Left ArenaWalls 2", new GameObject[] { cerberusDoorway.gameObject });
			// Inserted at index 0 of the arena's enemies array, so the wall group's 'on' object is
			// among the objects this arena activates. The Filth wave used a separate object
			// activator instead.
			Util.ArrayAdd(ref cerberusArena.enemies, cerberusDoorwayOff.on, 0);
			// This is the same torch whose Flammable child wave1First re-enables; its OnLight
			// activator now fires with no delay.
			room.Find("Torches/GreedTorchAlchemy (Cerberus)/OnLight").GetComponent<ObjectActivator>().delay = 0f;

			cerberusWave.ClearWave(new ActivateNextWave[] { }, new ActivateArena[] { cerberusArena });
			cerberusWave.AddEnemy(LevelAssets.Enemies["Power"], new Vector3(-22f, 8f, 426.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { cerberusNextWave }, new ActivateArena[] { cerberusArena }, true, false);
			cerberusWave.AddEnemy(LevelAssets.Enemies["Power"], new Vector3(-22f, 5f, 366.5f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { cerberusNextWave }, new ActivateArena[] { cerberusArena }, true, false);
			// The Phaser gets the same radiance arguments as the two Cerberi.
			NemesisEnemy phaser1 = cerberusWave.AddEnemy(LevelAssets.Enemies["Phaser"], new Vector3(-22f, 10f, 386.5f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { cerberusNextWave }, new ActivateArena[] { cerberusArena }, true, false);
			phaser1.ApplyRadiance(false, false, true, false, null, 2f, null, 1f);
			// Local follow-up activation made with the number 1, like wave2 above. The three
			// Virtues below use it as their second list.
			ActivateNextWave wave4 = cerberusWave.AddActivation(new Door[] { }, null, false, 1, null, false, true);
			cerberusWave.AddEnemyNoTrigger(LevelAssets.Enemies["Virtue"], new Vector3(-22f, 5f, 441.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { cerberusNextWave }, new ActivateNextWave[] { wave4 }, null, true, false);
			cerberusWave.AddEnemyNoTrigger(LevelAssets.Enemies["Virtue"], new Vector3(-22f, 13f, 402f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { cerberusNextWave }, new ActivateNextWave[] { wave4 }, null, true, false);
			cerberusWave.AddEnemyNoTrigger(LevelAssets.Enemies["Virtue"], new Vector3(-22f, -5f, 374f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { cerberusNextWave }, new ActivateNextWave[] { wave4 }, null, true, false);

			// Door activator under this room's Doors/DoorGreed (5). In this file it is reached
			// only through cerberusNextWave's toActivate.
			GameObject postCerberusDoor = room.Find("Doors/DoorGreed (5)/DoorActivator").gameObject;

			cerberusNextWave.toActivate = new GameObject[] { cerberusDoorwayOff.off, postCerberusDoor };
		}
		/// <summary>
		/// Places a commentary terminal in the first chambers' Nonstuff object and then switches it
		/// to its outdoors form.
		/// </summary>
		public static void BeginningAreaTerminal() {
			Transform room = Func.GeneralFuncs.FindInactive("1 - First Chambers/1 Nonstuff");
			// Rich text in TextMeshPro tag style: a centred, coloured title, then a justified
			// body. Lines are separated by \r\n.
			string terminalText = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 18:</color>" +
									"\r\n<align=\"justified\">When an enemy is targeted by a Sander, that gives you a choice: you can either spend time trying "
									+ "to go and break it, or simply fight the enemy sanded if you're think you're skilled enough to do it. This creates a trade-off, and unlike with Stalkers, "
									+ "you can't completely avoid the enemy getting sanded";
			// Rotated Euler(0, 90, 180), a 90-degree yaw plus a 180-degree turn about z. The
			// returned transform is what SwitchToOutdoors receives next.
			Transform terminal = Func.ObjectFuncs.PlaceTerminalTestament(room, terminalText, new Vector3(-12f, -21f, 376.5f), Quaternion.Euler(0f, 90f, 180f), false, 0.025f, 1);
			// Called with nonSolid: false.
			Func.ObjectManipulationFuncs.SwitchToOutdoors(terminal, nonSolid: false);
		}
		/// <summary>
		/// Rebuilds the four-pillar arena. An entry Flanger wave is set behind DoorGreed (1), then
		/// four stock waves, one per pillar activator, are each cleared and refilled. Last, a
		/// Nonstuff object is disabled.
		/// </summary>
		public static void FourTorchArena() {
			Transform room = Func.GeneralFuncs.FindInactive("2 - Torches Arena/2 Stuff");
			// Searched for under this room's root, unlike the FindDoor calls in PreFinalRoom and
			// FinalArena.
			Door arenaDoor = Func.GeneralFuncs.FindDoorByRoom("DoorGreed (1)", room.root);
			Door[] enterDoors = new Door[] { arenaDoor };
			Transform commonWave = Func.GeneralFuncs.MakeEmpty(room, "Wave Flanger").transform;
			GameObject flangerTrigger = Func.ArenaFuncs.MakeTrigger(room, "Wave Flanger", new Vector3(42.5f, -39f, 548f), new Vector3(-37.5f, 0f, 558f));
			// The same one-door array goes to both the arena and its completion object.
			ActivateArena commonArena = flangerTrigger.AddArena(enterDoors, true);
			// Passes true as the third argument, as FinalArena's main activation also does.
			ActivateNextWave commonNextWave = commonWave.AddActivation(enterDoors, null, true, 0, null, false, true);

			commonWave.AddEnemy(LevelAssets.Enemies["Flanger"], new Vector3(2.5f, -35f, 588f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { commonArena }, true, false);
			// Attached to the trigger object itself, not to the wave or its completion.
			flangerTrigger.AddHudMessage("<color=#ff9955>FLANGER</color>: shoots Geryon beams moving in a spiral");
			// Starts inactive. commonNextWave's toActivate turns it on once the entry Flanger is
			// done, and that shows the explosion hint.
			GameObject explosionMessageThing = Func.GeneralFuncs.MakeEmpty(room, "Explosion Message");
			explosionMessageThing.SetActive(false);
			explosionMessageThing.AddHudMessage("(Use explosions <color=#00ffff>carefully</color> near the torches)", true, 5f, false, true);
			commonNextWave.toActivate = new GameObject[] { explosionMessageThing };

			// Each pillar block follows one sequence: find the stock wave, get its arena under
			// that pillar's Activator, reuse the ActivateNextWave already on the wave object,
			// clear, then add enemies.
			Transform wave1 = room.Find("Wave 1");
			ActivateArena arena1 = Func.ArenaFuncs.GetArena(room, "Pillar/Activator/ActivateArena");
			ActivateNextWave wave1Next = wave1.GetComponent<ActivateNextWave>();
			wave1.ClearWave(new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 });

			wave1.AddEnemy(LevelAssets.Enemies["Flanger"], new Vector3(-32.5f, -34f, 618f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);
			wave1.AddEnemy(LevelAssets.Enemies["Mindflayer"], new Vector3(35f, -34f, 588f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);
			wave1.AddEnemy(LevelAssets.Enemies["Mindflayer"], new Vector3(-30f, -34f, 588f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);
			wave1.AddEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(2.5f, -40f, 622.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);
			wave1.AddEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(2.5f, -40f, 598f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);
			wave1.AddEnemy(LevelAssets.Enemies["Flanger"], new Vector3(37.5f, -34f, 558f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave1Next }, new ActivateArena[] { arena1 }, true, false);

			Transform wave2 = room.Find("Wave 2");
			ActivateArena arena2 = Func.ArenaFuncs.GetArena(room, "Pillar (1)/Activator/ActivateArena");
			ActivateNextWave wave2Next = wave2.GetComponent<ActivateNextWave>();
			wave2.ClearWave(new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 });

			// The three Sanders held in variables are each paired below. The fourth, at
			// (-35,-39.5,621), has no variable and stays unpaired.
			NemesisEnemy sander1 = wave2.AddEnemy(LevelAssets.Enemies["Sander"], new Vector3(-35f, -39.5f, 555f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			NemesisEnemy sander2 = wave2.AddEnemy(LevelAssets.Enemies["Sander"], new Vector3(40f, -39.5f, 555f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			NemesisEnemy sander3 = wave2.AddEnemy(LevelAssets.Enemies["Sander"], new Vector3(40f, -39.5f, 621f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			wave2.AddEnemy(LevelAssets.Enemies["Sander"], new Vector3(-35f, -39.5f, 621f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			NemesisEnemy mindflayer1 = wave2.AddEnemy(LevelAssets.Enemies["Mindflayer"], new Vector3(10f, -35f, 620.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			NemesisEnemy mindflayer2 = wave2.AddEnemy(LevelAssets.Enemies["Mindflayer"], new Vector3(-5f, -35f, 620.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			NemesisEnemy power = wave2.AddEnemy(LevelAssets.Enemies["Power"], new Vector3(2.5f, -30f, 554f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave2Next }, new ActivateArena[] { arena2 }, true, false);
			// Called without dontChangeTarget, unlike the idol-case pairings elsewhere in this
			// file.
			mindflayer1.SetIdolTarget(sander1);
			mindflayer2.SetIdolTarget(sander2);
			power.SetIdolTarget(sander3);

			Transform wave3 = room.Find("Wave 3");
			ActivateArena arena3 = Func.ArenaFuncs.GetArena(room, "Pillar (2)/Activator/ActivateArena");
			ActivateNextWave wave3Next = wave3.GetComponent<ActivateNextWave>();
			wave3.ClearWave(new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 });

			// Wave 3 holds one Ferryman, three Malicious Eyes and eight Schisms.
			wave3.AddEnemy(LevelAssets.Enemies["Ferryman"], new Vector3(30f, -39f, 615f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["EyeMalicious"], new Vector3(22.5f, -10f, 588f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["EyeMalicious"], new Vector3(-17.5f, -10f, 588f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["EyeMalicious"], new Vector3(2.5f, -3f, 608f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			// The eight Schisms mirror in pairs about x = 2.5: 15 pairs with -10, and 22.5 pairs
			// with -17.5. The pairs sit at z 608, 601, 568 and 576.
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(15f, -39f, 608f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(22.5f, -39f, 601f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(-10f, -39f, 608f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(-17.5f, -39f, 601f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(15f, -39f, 568f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(22.5f, -39f, 576f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(-10f, -39f, 568f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);
			wave3.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(-17.5f, -39f, 576f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { wave3Next }, new ActivateArena[] { arena3 }, true, false);

			Transform wave4 = room.Find("Wave 4");
			ActivateArena arena4 = Func.ArenaFuncs.GetArena(room, "Pillar (3)/Activator/ActivateArena");
			ActivateNextWave wave4Next = wave4.GetComponent<ActivateNextWave>();
			// Created with the number 1. Its toActivate gets both idol case openers at the end of
			// this block.
			ActivateNextWave openCases = wave4.AddActivation(new Door[] { }, null, false, 1, null, false, true);
			wave4.ClearWave(new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 });

			wave4.AddEnemy(LevelAssets.Enemies["HideousMass"], new Vector3(2.5f, -40f, 588f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 }, true, false);
			NemesisEnemy idolcase4 = wave4.AddEnemy(LevelAssets.Enemies["IdolCase"], new Vector3(37.5f, -40f, 578f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 }, true, false);
			// The Flanger and the Phaser each sit 14 units above their idol case, offset by 2.5 on
			// both x and z.
			NemesisEnemy flanger = wave4.AddEnemy(LevelAssets.Enemies["Flanger"], new Vector3(35f, -26f, 580.5f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 }, true, false);
			flanger.SetIdolTarget(idolcase4, dontChangeTarget: true);
			NemesisEnemy idolcase5 = wave4.AddEnemy(LevelAssets.Enemies["IdolCase"], new Vector3(-32.5f, -40f, 598f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 }, true, false);
			NemesisEnemy phaser = wave4.AddEnemy(LevelAssets.Enemies["Phaser"], new Vector3(-30f, -26f, 595.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { wave4Next }, new ActivateArena[] { arena4 }, true, false);
			phaser.SetIdolTarget(idolcase5, dontChangeTarget: true);
			openCases.toActivate = new GameObject[] { idolcase4.GetCaseOpener(), idolcase5.GetCaseOpener() };

			// Disabled, and nothing in this file turns it back on.
			Transform pillar = Func.GeneralFuncs.FindInactive("2 - Torches Arena/2 Nonstuff/The Thing That Stops Drones From Going Into the Secret Area");
			pillar.gameObject.SetActive(false);
		}
		/// <summary>
		/// Rebuilds the pit room's stock 'Enemies' wave in place. It adds arena walls, a
		/// Deathcatcher case and two groups of follow-up enemies.
		/// </summary>
		public static void StairsRoom() {
			Transform room = Func.GeneralFuncs.FindInactive("4 - Pit Room/4 Stuff");
			Transform commonWave = room.Find("Enemies");
			// The arena is read from the wave object itself, not from a separate trigger.
			ActivateArena arena = commonWave.GetComponent<ActivateArena>();
			arena.onlyWave = false;
			ActivateNextWave commonNextWave = commonWave.AddActivation(new Door[] { });
			// Second completion object for the same wave. Its count is derived at the end from
			// commonNextWave's.
			ActivateNextWave commonNextWaveDestroy = commonWave.AddActivation(new Door[] { }, null, false, 0, null, false, true);

			Transform arenaDoorway = Func.GeneralFuncs.MakeEmpty(room, "ArenaWalls").transform;
			arenaDoorway.gameObject.SetActive(false);
			// Two cubes: one 1.9 wide on x, and one 1.9 deep on z. The second one matches the
			// pre-final room's wall in size, x and y.
			arenaDoorway.PlaceCube(new Vector3(1.9f, 8.5f, 8f), BlockType.ArenaWall, new Vector3(45f, -50f, 672f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			arenaDoorway.PlaceCube(new Vector3(9f, 9f, 1.9f), BlockType.ArenaWall, new Vector3(58f, -30f, 624f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			ObjectOnOff arenaDoorwayOff = new ObjectOnOff(room, "ArenaWalls", new GameObject[] { arenaDoorway.gameObject });
			// Inserted at index 0 of the arena's enemies array, as with the Cerberus wave.
			Util.ArrayAdd(ref arena.enemies, arenaDoorwayOff.on, 0);
			// The GreedTorch (3) activator gets zero delay, as the Cerberus torch's activator
			// does.
			room.Find("GreedTorch (3)/OnLight").GetComponent<ObjectActivator>().delay = 0f;

			commonWave.ClearWave(new ActivateNextWave[] { }, new ActivateArena[] { arena });
			// Kept in a variable for its case opener, which commonNextWaveDestroy activates.
			NemesisEnemy deathcatcher = commonWave.AddEnemy(LevelAssets.Enemies["DeathcatcherCase"], new Vector3(67f, -25f, 646f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Flanger"], new Vector3(98f, -30f, 676.5f), Func.GeneralFuncs.Quat_225, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(49.5f, -35f, 658.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(57f, -50f, 676f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Mindflayer"], new Vector3(87f, -30f, 636f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			// Follow-ups made with the numbers 4 and then 10. The ten enemies below use
			// commonNextWave4 as their second list, and the Power uses commonNextWave10.
			ActivateNextWave commonNextWave4 = commonWave.AddActivation(new Door[] { }, null, false, 4, null, false, true);
			// AddDontCatch is chained onto the two Virtues and the two Malicious Faces, and onto
			// no other enemy in this file.
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Virtue"], new Vector3(79.5f, -30f, 629f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false).AddDontCatch();
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Virtue"], new Vector3(52f, -40f, 677f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false).AddDontCatch();
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["MaliciousFace"], new Vector3(67f, -50f, 676f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false).AddDontCatch();
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["MaliciousFace"], new Vector3(62f, -30f, 630f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false).AddDontCatch();
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(69.5f, -25f, 653f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(74f, -25f, 648.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(87f, -40f, 636f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(97f, -45f, 656f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(85.75f, -45f, 675f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Stray"], new Vector3(52f, -50f, 676f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave4 }, null, true, false);
			ActivateNextWave commonNextWave10 = commonWave.AddActivation(new Door[] { }, null, false, 10, null, false, true);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Power"], new Vector3(69.5f, -12.5f, 649f), Func.GeneralFuncs.Quat_45, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave10 }, null, true, false);

			// Copied once, after every enemy is added. If commonNextWave counts 16 here, the
			// destroy activation gets 15, and firing it opens the Deathcatcher case.
			commonNextWaveDestroy.enemyCount = commonNextWave.enemyCount - 1;
			commonNextWaveDestroy.toActivate = new GameObject[] { deathcatcher.GetCaseOpener() };
			commonNextWave.toActivate = new GameObject[] { arenaDoorwayOff.off };
		}
		/// <summary>
		/// Rebuilds the pre-final room. The stock enemies are disabled, the arena is given the
		/// entrance door, and one new wave is added with a checkpoint and an idol-guarded Malicious
		/// Eye.
		/// </summary>
		public static void PreFinalRoom() {
			Transform room = Func.GeneralFuncs.FindInactive("5 - Cerberus Room/5 Stuff");
			// Found by name alone. The same door becomes the arena's only door and is handed twice
			// to each completion object below.
			Door entranceDoor = Func.GeneralFuncs.FindDoor("DoorGreed (4)");
			Door[] enterDoors = new Door[] { entranceDoor };
			ActivateArena arena = Func.ArenaFuncs.GetArena(room, "Trigger");
			// Replaces the arena's whole door list.
			arena.doors = enterDoors;
			arena.onlyWave = false;
			// The stock enemies object is disabled outright rather than cleared through ClearWave.
			room.Find("Enemies").gameObject.SetActive(false);

			Transform arenaDoorway = Func.GeneralFuncs.MakeEmpty(room, "ArenaWalls").transform;
			arenaDoorway.gameObject.SetActive(false);
			// Same size, x and y as the second pit-room wall, but 0.1 further along z (624.1
			// against 624).
			arenaDoorway.PlaceCube(new Vector3(9f, 9f, 1.9f), BlockType.ArenaWall, new Vector3(58f, -30f, 624.1f), Func.GeneralFuncs.Quat_0, 0.5f, materialAlpha: 1f);
			ObjectOnOff arenaDoorwayOff = new ObjectOnOff(room, "ArenaWalls", new GameObject[] { arenaDoorway.gameObject });
			arena.gameObject.AddObjectActivator(Func.ObjectActivatorFuncs.MakeUltrakillEvent(new GameObject[] { arenaDoorwayOff.on }));

			CheckPoint checkpoint = Func.CheckpointFuncs.MakeCheckpoint("PreFinalRoom", new Vector3(62f, -30f, 622.6f), Func.GeneralFuncs.Quat_180, room.root.gameObject, new Door[] { }, roomsToInherit: new List<GameObject> { room.gameObject });
			// Only x is scaled, to 0.9; y and z stay at 1.
			checkpoint.transform.localScale = new Vector3(0.9f, 1f, 1f);
			Transform commonWave = Func.GeneralFuncs.MakeEmpty(room, "Nemesis Wave 1").transform;
			// Receives the entrance door both in the array and as the second argument. The destroy
			// activation repeats that pair and adds the trailing flags.
			ActivateNextWave commonNextWave = commonWave.AddActivation(enterDoors, entranceDoor);
			ActivateNextWave commonNextWaveDestroy = commonWave.AddActivation(enterDoors, entranceDoor, false, 0, null, false, true);

			NemesisEnemy idolcase = commonWave.AddEnemy(LevelAssets.Enemies["IdolCase"], new Vector3(57f, -30f, 606.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy eyemalicious = commonWave.AddEnemy(LevelAssets.Enemies["EyeMalicious"], new Vector3(59.5f, -15f, 606.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			eyemalicious.SetIdolTarget(idolcase, dontChangeTarget: true);
			commonWave.AddEnemy(LevelAssets.Enemies["Cerberus"], new Vector3(124f, -29f, 589f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Cerberus"], new Vector3(64f, -30f, 604f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			commonWave.AddEnemy(LevelAssets.Enemies["Cerberus"], new Vector3(97f, -29f, 604f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy soldier1 = commonWave.AddEnemy(LevelAssets.Enemies["Soldier"], new Vector3(112f, -26.5f, 611.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy soldier2 = commonWave.AddEnemy(LevelAssets.Enemies["Soldier"], new Vector3(62f, -30f, 614f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy soldier3 = commonWave.AddEnemy(LevelAssets.Enemies["Soldier"], new Vector3(62f, -30f, 594f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy soldier4 = commonWave.AddEnemy(LevelAssets.Enemies["Soldier"], new Vector3(89.5f, -29f, 592f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy soldier5 = commonWave.AddEnemy(LevelAssets.Enemies["Soldier"], new Vector3(89.5f, -29f, 616f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy[] soldiers = new NemesisEnemy[] { soldier1, soldier2, soldier3, soldier4, soldier5 };
			// All five Soldiers share these radiance arguments. They differ from the Cerberus and
			// Phaser calls in the second flag and in passing null where those pass 2.
			foreach (NemesisEnemy soldier in soldiers) {
				soldier.ApplyRadiance(false, true, true, false, null, null, null, 1f);
			}
			// Follow-up made with the number 6. The Providence and the Quaternion below use it as
			// their second list.
			ActivateNextWave commonNextWave6 = commonWave.AddActivation(new Door[] { }, null, false, 6, null, false, true);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Providence"], new Vector3(95f, -10f, 616.5f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave6 }, null, true, false);
			commonWave.AddEnemyNoTrigger(LevelAssets.Enemies["Quaternion"], new Vector3(74.5f, -30f, 604f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { commonNextWave }, new ActivateNextWave[] { commonNextWave6 }, null, true, false);

			// One int read here, after all enemies are added. Two are subtracted, where the pit
			// room subtracts one. If commonNextWave counts 13, the destroy activation gets 11 and
			// opens the idol case.
			commonNextWaveDestroy.enemyCount = commonNextWave.enemyCount - 2;
			commonNextWaveDestroy.toActivate = new GameObject[] { idolcase.GetCaseOpener() };
			commonNextWave.toActivate = new GameObject[] { arenaDoorwayOff.off };
		}
		/// <summary>
		/// Rebuilds the generator room. Stock waves are emptied and disabled, a book replaces the
		/// Soap object, and one long wave with five stepped follow-up groups is built. Finishing
		/// that wave activates the final door opener.
		/// </summary>
		public static void FinalArena() {
			Transform room = Func.GeneralFuncs.FindInactive("7 - Generator Room/7 Stuff");
			ActivateArena arena = Func.ArenaFuncs.GetArena(room, "Activation Check/Activator");
			// Emptying the list means this arena no longer activates any stock enemy. The new
			// enemies are tied to it through the AddEnemy calls below.
			arena.enemies = new GameObject[] { };
			Door finalDoor = Func.GeneralFuncs.FindDoor("DoorGreed (5)");
			Door[] finalDoors = new Door[] { finalDoor };
			// Disables each direct child whose name starts with "Wave" and leaves other children
			// alone. string.StartsWith here is case-sensitive.
			foreach (Transform child in Util.GetChildren(room)) {
				if (child.name.StartsWith("Wave")) child.gameObject.SetActive(false);
			}
			// Named bookshelf but found at the path ending in 'Soap'. It is hidden, and a book is
			// placed at its exact position and rotation under the same parent.
			Transform bookshelf = Func.GeneralFuncs.FindInactive("7 - Generator Room/7 Nonstuff/Soap");
			bookshelf.gameObject.SetActive(false);
			string text = "Text scanned - unique passage:" +
				"\r\n\r\n<color=#ff0000>\"YOUR BIH JUST LAID FOUR MOURNING STARS" +
				"\r\n\r\nTHIS JIT BRINGS LIGHT\"</color>";
			Func.ObjectFuncs.PlaceBook(bookshelf.parent, text, bookshelf.position, bookshelf.rotation);
			Transform nemeWaveAll = Func.GeneralFuncs.MakeEmpty(room, "Nemesis Enemies").transform;
			// The final door goes to the main activation, with true as the third argument. Its
			// toActivate fires FinalDoorOpener once this whole wave completes.
			ActivateNextWave nemeNextAll = nemeWaveAll.AddActivation(finalDoors, null, true);
			nemeNextAll.toActivate = new GameObject[] { room.Find("FinalRoom/FinalDoor/FinalDoorOpener").gameObject };

			nemeWaveAll.AddEnemy(LevelAssets.Enemies["HideousMass"], new Vector3(251f, -19f, 655f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			nemeWaveAll.AddEnemy(LevelAssets.Enemies["HideousMass"], new Vector3(251f, -19f, 524f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			NemesisEnemy quat1 = nemeWaveAll.AddEnemy(LevelAssets.Enemies["Quaternion"], new Vector3(211f, -15f, 629f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			// Both Quaternions take a laser pillar distance of 0.
			quat1.SetQuaternionValues(laserPillarDistance: 0);
			// quat2's point (211,-15,549) is reused by the second Phaser below, and quat1's
			// (211,-15,629) by the third.
			NemesisEnemy quat2 = nemeWaveAll.AddEnemy(LevelAssets.Enemies["Quaternion"], new Vector3(211f, -15f, 549f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			quat2.SetQuaternionValues(laserPillarDistance: 0);
			nemeWaveAll.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(276f, -19f, 619f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			nemeWaveAll.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(276f, -19f, 639f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			nemeWaveAll.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(276f, -19f, 559f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			nemeWaveAll.AddEnemy(LevelAssets.Enemies["Schism"], new Vector3(276f, -19f, 539f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateArena[] { arena }, true, false);
			// Stepped follow-ups made with the numbers 6, 16, 21, 27 and 30. Each enemy added
			// after one of them takes the most recently created one as its second list.
			ActivateNextWave nemeNextAll2 = nemeWaveAll.AddActivation(new Door[] { }, null, false, 6, null, false, true);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Phaser"], new Vector3(331f, -15f, 589f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Phaser"], new Vector3(211f, -15f, 549f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Phaser"], new Vector3(211f, -15f, 629f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			// The Soldiers at z 669 and 509 share their points with the two Guttermen added later.
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Soldier"], new Vector3(236f, -19f, 589f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Soldier"], new Vector3(251f, -19f, 669f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Soldier"], new Vector3(251f, -19f, 509f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Mannequin"], new Vector3(321f, -19f, 579f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Mannequin"], new Vector3(321f, -19f, 599f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Mannequin"], new Vector3(221f, -19f, 619f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Mannequin"], new Vector3(221f, -19f, 559f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll2 }, null, true, false);
			ActivateNextWave nemeNextAll3 = nemeWaveAll.AddActivation(new Door[] { }, null, false, 16, null, false, true);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Power"], new Vector3(291f, -5f, 629f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll3 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Mindflayer"], new Vector3(291f, -5f, 549f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll3 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(251f, -17.5f, 569f), Quaternion.Euler(345, 0, 0), new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll3 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["ShockwaveShuffler"], new Vector3(251f, -17.5f, 609f), Quaternion.Euler(15, 0, 0), new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll3 }, null, true, false);
			ActivateNextWave nemeNextAll4 = nemeWaveAll.AddActivation(new Door[] { }, null, false, 21, null, false, true);
			// AddStopper is chained onto the two Guttermen, and onto no other enemy in this file.
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Gutterman"], new Vector3(251f, -19f, 669f), Func.GeneralFuncs.Quat_180, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false).AddStopper();
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Gutterman"], new Vector3(251f, -19f, 509f), Func.GeneralFuncs.Quat_0, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false).AddStopper();
			// The four Fuchsias sit at x 201 or 301 and z 539 or 639, each 50 units on both axes
			// from the centre x 251, z 589. Their yaws (315, 225, 135, 45) step by 90 around that
			// square.
			NemesisEnemy fuchsia1 = nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Fuchsia"], new Vector3(301f, -16f, 539f), Func.GeneralFuncs.Quat_315, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false);
			NemesisEnemy fuchsia2 = nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Fuchsia"], new Vector3(301f, -16f, 639f), Func.GeneralFuncs.Quat_225, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false);
			NemesisEnemy fuchsia3 = nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Fuchsia"], new Vector3(201f, -16f, 639f), Func.GeneralFuncs.Quat_135, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false);
			NemesisEnemy fuchsia4 = nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Fuchsia"], new Vector3(201f, -16f, 539f), Func.GeneralFuncs.Quat_45, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll4 }, null, true, false);
			NemesisEnemy[] fuchsias = new NemesisEnemy[] { fuchsia1, fuchsia2, fuchsia3, fuchsia4 };
			foreach (NemesisEnemy fuchsia in fuchsias) {
				// Each Fuchsia's lasers are rotated by 90.
				fuchsia.SetFuchsiaValues(lasersRotation: 90);
			}
			ActivateNextWave nemeNextAll5 = nemeWaveAll.AddActivation(new Door[] { }, null, false, 27, null, false, true);
			// Three Sentries: one at x 211 facing 90, and two at x 301 facing 270.
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Sentry"], new Vector3(211f, -19f, 589f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll5 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Sentry"], new Vector3(301f, -19f, 539f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll5 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Sentry"], new Vector3(301f, -19f, 639f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll5 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Ferryman"], new Vector3(341f, -19f, 589f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll5 }, null, true, false);
			ActivateNextWave nemeNextAll6 = nemeWaveAll.AddActivation(new Door[] { }, null, false, 30, null, false, true);
			// The two Flangers sit 11.5 either side of z 589, at 600.5 and 577.5. The Guttertank
			// is at x 264.5 on that same centre line.
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Flanger"], new Vector3(251f, -15f, 600.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll6 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Guttertank"], new Vector3(264.5f, -19f, 589f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll6 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Watchtower"], new Vector3(313.25f, -19f, 589f), Func.GeneralFuncs.Quat_270, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll6 }, null, true, false);
			nemeWaveAll.AddEnemyNoTrigger(LevelAssets.Enemies["Flanger"], new Vector3(251f, -15f, 577.5f), Func.GeneralFuncs.Quat_90, new ActivateNextWave[] { nemeNextAll }, new ActivateNextWave[] { nemeNextAll6 }, null, true, false);
		}
	}
}
