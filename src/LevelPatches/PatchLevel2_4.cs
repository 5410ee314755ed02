/*
 * Adds extra enemies to four areas of one level and places one terminal text, then refreshes
 * checkpoint data. Patch sets a plugin flag first, then runs the four area builders, and calls the
 * checkpoint refresh last so it runs after every object has been added. The fight builders chain
 * their waves: each HP-activation object returned by WaveFuncs is passed as the source of the next
 * wave's enemies, with a descending value per boss. The three rank arrays at the end hold four
 * values each.
 */
using UnityEngine;
using BillionNemesis.Func;

namespace BillionNemesis.LevelPatches
{
	public static class PatchLevel2_4
	{
		public static void Patch()
        {
			// Set before any area is built, so it is already in place when the patches below add
			// their enemies.
			Plugin.DisableEnemyFriendlyFire = true;

			AltarRoom();
			MinosArmFight();
			MinosFight();
			BlueSkullTerminal();

			// Must stay after all room builders so the refresh covers the objects they created.
			CheckpointFuncs.UpdateAllRoomsInCheckpoints();
		}

		public static void AltarRoom()
        {
			Transform room = GeneralFuncs.FindInactive("2 - Sidehalls/2 Stuff");
			GameObject nemesisStuff = GeneralFuncs.MakeEmpty(room, "Nemesis Enemies");
			// The two vectors give the trigger's corners; the enemy spawn point below lies inside
			// them.
			GameObject trigger = ArenaFuncs.MakeTrigger(room, "Enemies", new Vector3(15, 0, 490), new Vector3(35, 10, 510));
			ActivateArena arena = ArenaFuncs.AddArena(trigger);
			EnemyFuncs.AddEnemy(nemesisStuff.transform, LevelAssets.Enemies["Mindflayer"], new Vector3(30, 5, 505), GeneralFuncs.Quat_225, arenaSources: [arena]);
		}

		public static void MinosArmFight()
        {
			Transform room = GeneralFuncs.FindInactive("3 - First Encounter/3 Stuff");
			GameObject nemesisStuff = GeneralFuncs.MakeEmpty(room, "Nemesis Enemies");
			// Transform.Find returns null for a missing path, so a renamed child would throw here.
			GameObject trigger = room.Find("BossActivator").gameObject;
			ActivateArena arena = ArenaFuncs.AddArena(trigger);
			// The arena gets a delay of 10, while the later fight uses 2.
			ArenaFuncs.SetArenaDelay(arena, 10);
			NemesisEnemy arm = new NemesisEnemy(room.Find("MinosArm"));
			arm.eid.immuneToFriendlyFire = true;
			EnemyFuncs.AddEnemy(nemesisStuff.transform, LevelAssets.Enemies["Guttertank"], new Vector3(142.25f, -12, 702.5f), GeneralFuncs.Quat_90, arenaSources: [arena]);
			EnemyFuncs.AddEnemy(nemesisStuff.transform, LevelAssets.Enemies["Virtue"], new Vector3(152.5f, 25f, 702.5f), GeneralFuncs.Quat_90, arenaSources: [arena]);
			// Values fall from 48.75 to 26 across the arm's two activations, so wave 2 is chained
			// to the higher value and wave 3 to the lower.
			ActivateNextWaveHP hp1 = WaveFuncs.AddActivationHP(room, 48.75f, arm);
			Transform wave2 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 2").transform;
			// Uses no trigger of its own; hp1 is its only source.
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["PowerEffect"], new Vector3(152.5f, 10, 702.5f), GeneralFuncs.Quat_90, anwhSources: [hp1]);
			ActivateNextWaveHP hp2 = WaveFuncs.AddActivationHP(room, 26, arm);
			Transform wave3 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 3").transform;
			NemesisEnemy hideousMass= EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["HideousMass"], new Vector3(147.5f, -12, 702.5f), GeneralFuncs.Quat_90, anwhSources: [hp2]);
			// Multiplying localScale scales all three axes, here to 60% of the spawned size.
			hideousMass.transform.localScale *= 0.6f;
		}

		public static void MinosFight()
        {
			Transform room = GeneralFuncs.FindInactive("4 - Second Encounter/4 Stuff");
			GameObject wave1 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 1");
			GameObject trigger = room.Find("BossIntro/Trigger").gameObject;
			ActivateArena arena = ArenaFuncs.AddArena(trigger);
			ArenaFuncs.SetArenaDelay(arena, 2);
			NemesisEnemy minos = new NemesisEnemy(room.Find("MinosBoss"));
			EnemyFuncs.AddEnemy(wave1.transform, LevelAssets.Enemies["Virtue"], new Vector3(465, 38, 552.5f), GeneralFuncs.Quat_90, arenaSources: [arena]);
			EnemyFuncs.AddEnemy(wave1.transform, LevelAssets.Enemies["Virtue"], new Vector3(465, 38, 587.5f), GeneralFuncs.Quat_90, arenaSources: [arena]);
			// The Minos thresholds step down 130, 90, 50, each gating one later wave.
			ActivateNextWaveHP hp1 = WaveFuncs.AddActivationHP(room, 130, minos);
			Transform wave2 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 2").transform;
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(500, 7.5f, 535), GeneralFuncs.Quat_270, anwhSources: [hp1]);
			EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Mindflayer"], new Vector3(500, 7.5f, 605), GeneralFuncs.Quat_270, anwhSources: [hp1]);
			ActivateNextWaveHP hp2 = WaveFuncs.AddActivationHP(room, 90, minos);
			Transform wave3 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 3").transform;
			EnemyFuncs.AddEnemyNoTrigger(wave3, LevelAssets.Enemies["Watchtower"], new Vector3(458.75f, -7.5f, 570), GeneralFuncs.Quat_90, anwhSources: [hp2]);
			ActivateNextWaveHP hp3 = WaveFuncs.AddActivationHP(room, 50, minos);
			Transform wave4 = GeneralFuncs.MakeEmpty(room, "Nemesis Wave 4").transform;
			// Both Providence enemies share hp3, so they are placed mirrored about z 570.
			EnemyFuncs.AddEnemyNoTrigger(wave4, LevelAssets.Enemies["Providence"], new Vector3(472.5f, 10, 587.5f), GeneralFuncs.Quat_90, anwhSources: [hp3]);
			EnemyFuncs.AddEnemyNoTrigger(wave4, LevelAssets.Enemies["Providence"], new Vector3(472.5f, 10, 552.5f), GeneralFuncs.Quat_90, anwhSources: [hp3]);
		}

		public static void BlueSkullTerminal()
		{
			Transform room = GeneralFuncs.FindInactive("2 - Sidehalls/2 Nonstuff/Waiting Room/");
			// Rich-text tags and a CRLF split the heading from the justified body.
			string text = "<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY 13:</color>\r\n<align=\"justified\">" +
				"The disadvantage of spawning enemies in unintended places is that due to the lack of a navmesh, ground enemies will not be able to move around, " +
				"so the only options are either having them stay in place or using flying enemies";
			ObjectFuncs.PlaceTerminalTestament(room, text, new Vector3(41, -20f, 377.5f), Quaternion.Euler(0, 90f, 180f));

		}

		/// <summary>
		/// Kill and style values rise across the four entries, while time values fall.
		/// </summary>
		public static int[] killRanks = new int[] { 5, 9, 12, 13 };
		public static int[] styleRanks = new int[] { 4500, 7500, 9500, 11000 };
		public static int[] timeRanks = new int[] { 480, 360, 270, 210 };
	}
}
