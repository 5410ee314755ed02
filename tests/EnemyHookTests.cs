/*
 * Tests the game-behaviour patches on enemies by spawning catalogue enemies into a wave with
 * Spawn, advancing simulated time with Time.Step, and then calling the game's own enemy methods to
 * compare results. Most tests load Level 6-2, where the patched behaviour is expected. Several
 * first run the same calls in the empty start scene or Level 5-1 to show the unchanged result.
 * Markers such as stoppers, DontCatch or movers are usually added before the Time.Step that lets
 * them start.
 */
using System.Linq;
using BillionNemesis.Func;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>The game-behaviour patches on enemies, on enemies set up as the level patches set them up.</summary>
public class EnemyHookTests : HostTest
{
    /// <summary>An enemy from the catalogue added to a wave as the level patches add it, then turned on.</summary>
    private static NemesisEnemy Spawn(string enemy, Vector3 position = default, string wave = "Arena/Wave", bool bossBar = false)
    {
        // Path creates the wave object on demand, so a test can name any wave without building it
        // first.
        var spawned = Path(wave).transform.AddEnemy(LevelAssets.Enemies[enemy], position, Quaternion.identity, bossBar: bossBar);
        spawned.gameObject.SetActive(true);
        return spawned;
    }

    /// <summary>
    /// Kills through the game's damage call rather than by destroying the object, so the game's own
    /// death handling runs.
    /// </summary>
    private static void Kill(NemesisEnemy enemy) => enemy.enemy.GetHurt(null, Vector3.zero, 999f, 0f);

    [Fact]
    public void MarkedEnemiesStayCalmStayCloseCannotBeJuggledAndWakeFaster()
    {
        SceneHelper.LoadScene("Level 6-2");
        var drone = Spawn("Drone");
        EnemyFuncs.AddDontEnrage(drone);
        var power = Spawn("Power", new Vector3(0f, 0f, 100f));
        EnemyFuncs.AddPowerStayClose(power);
        EnemyFuncs.AddPowerNoJuggle(power);
        // The multiplier 2 is checked at the end against the statue animator speed, expected to be
        // 1.5 × 2 = 3.
        var statue = EnemyFuncs.AddCerberusStatue(Path("Arena/Wave").transform, Vector3.zero, Quaternion.identity, wakeUpSpeedMultiplier: 2f);
        // After three steps the Power, which spawned 100 units away, is expected to have
        // teleported exactly once and to be within 22.5 units of the player.
        Time.Step(3);

        var droneClass = drone.eid.GetComponent<Drone>();
        droneClass.Enrage();
        Assert.False(droneClass.enraged);
        var powerClass = power.eid.GetComponent<Power>();
        Assert.Equal(1, powerClass.teleports);
        Assert.InRange(Vector3.Distance(power.transform.position, NewMovement.Instance.transform.position), 0f, 22.5f);
        // JuggleStart must not set juggled on a Power that carries the no-juggle marker.
        powerClass.JuggleStart();
        Assert.False(powerClass.juggled);
        Assert.Equal(1.5f * 2f, statue.transform.GetComponentInChildren<StatueFake>().anim.speed);
    }

    [Fact]
    public void StoppersBlockDashesAndTeleportsWhileOnAndBlockedCerberiThrowFromAfarOrStomp()
    {
        var cerberus = Spawn("Cerberus");
        // With no arguments the stopper stops walking, dashing and teleporting, so one step is
        // enough to see the NavMeshAgent turned off.
        var stopper = cerberus.AddStopper();
        Time.Step();
        Assert.False(cerberus.eid.GetComponent<NavMeshAgent>().enabled);

        var boss = cerberus.eid.GetComponent<StatueBoss>();
        // With the target 9 units away, a blocked Cerberus throws instead of tackling and stays at
        // the origin with inAction set.
        boss.targetPlanePos = new Vector3(0f, 0f, 9f);
        boss.Tackle();
        Assert.Equal(("Throw", true, Vector3.zero), (boss.lastAttack, boss.inAction, boss.transform.position));
        // At 8.9 units, just under the case above, the blocked Cerberus stomps, so the switch lies
        // between these two distances.
        boss.targetPlanePos = new Vector3(0f, 0f, 8.9f);
        boss.Tackle();
        Assert.Equal("Stomp", boss.lastAttack);
        // With the stopper disabled, Tackle again produces the game's own tackle.
        stopper.enabled = false;
        boss.Tackle();
        Assert.Equal("Tackle", boss.lastAttack);

        var flyer = Spawn("Drone");
        // Only dashing is stopped here: after a dodge and a targeting pass the drone must still be
        // at the origin and not targeting.
        flyer.AddStopper(stopWalking: false, stopTeleporting: false);
        var drone = flyer.eid.GetComponent<Drone>();
        drone.Dodge(Vector3.right);
        drone.ProcessTargeting();
        Assert.Equal((Vector3.zero, false), (drone.transform.position, drone.targeting));

        var reaper = Spawn("MirrorReaper");
        // Teleporting stays stopped while dashing is allowed, so neither Teleport overload runs
        // and the counter stays 0.
        var reaperStopper = reaper.AddStopper(stopDashing: false);
        var mirrorReaper = reaper.eid.GetComponent<MirrorReaper>();
        mirrorReaper.Teleport();
        mirrorReaper.Teleport(Vector3.one);
        Assert.Equal(0, mirrorReaper.teleports);
        // The flag is read when Teleport is called, so clearing it on the live component lets the
        // next teleport land at (1,1,1).
        reaperStopper.stopTeleporting = false;
        mirrorReaper.Teleport(Vector3.one);
        Assert.Equal(Vector3.one, reaper.transform.position);
    }

    [Fact]
    public void MinosPrimeShrugsOffEnemyHitsOnlyInPatchedLevels()
    {
        // In the empty scene a 4-damage hit from an enemy takes Minos Prime from 10 to 6 health.
        var minos = Spawn("MinosPrime");
        minos.eid.hitter = "enemy";
        minos.enemy.GetHurt(null, Vector3.zero, 4f, 0f);
        Assert.Equal(6f, minos.enemy.health);

        SceneHelper.LoadScene("Level 6-2");
        minos = Spawn("MinosPrime");
        minos.eid.hitter = "enemy";
        minos.enemy.GetHurt(null, Vector3.zero, 4f, 0f);
        // In Level 6-2 the same enemy hit leaves 10 health, while a shotgun hit below still takes
        // it to 6.
        Assert.Equal(10f, minos.enemy.health);
        minos.eid.hitter = "shotgun";
        minos.enemy.GetHurt(null, Vector3.zero, 4f, 0f);
        Assert.Equal(6f, minos.enemy.health);
    }

    [Fact]
    public void DeathcatchersSkipDontCatchEnemiesAndIdolsAndKeepTheSpotTheConditionsTeleportTo()
    {
        SceneHelper.LoadScene("Level 6-2");
        var deathcatcher = Spawn("Deathcatcher").eid.GetComponent<Deathcatcher>();
        var fallen = Spawn("Filth", new Vector3(3f, -30f, 0f));
        // The condition is not processed passively, so the spot is checked through the
        // Deathcatcher's record, expected to be (3,10,0): x stays 3 because zero axes of the
        // condition vector are ignored, and y becomes 10.
        fallen.AddTeleportOnCondition(processPassively: false).AddCondition(new Vector3(0f, 10f, 0f), ignoreAbsoluteMoveVectorZeroAxes: true).AddAxis(fallen.transform);
        var marked = Spawn("Filth");
        marked.AddDontCatch();
        // DontCatch on the wave object covers every enemy spawned under it.
        Path("Arena/Guarded").AddComponent<DontCatch>();
        var guarded = Spawn("Filth", wave: "Arena/Guarded");
        var idol = Spawn("Idol");
        // An enemy at the scene root has no parent to ask for DontCatch, and is caught.
        var rootless = Spawn("Filth");
        rootless.eid.transform.SetParent(null);
        Time.Step();

        foreach (var enemy in new[] { fallen, marked, guarded, idol, rootless }) Kill(enemy);
        // EnemyDeath is also called by hand for the fallen Filth, and the expected list still
        // holds it only once, followed by the rootless one.
        deathcatcher.EnemyDeath(fallen.eid);
        Assert.Equal([fallen.eid, rootless.eid], deathcatcher.deadCaughtEnemies.Select(c => c.original));
        Assert.Equal(new Vector3(3f, 10f, 0f), deathcatcher.deadCaughtEnemies[0].position);
        deathcatcher.RespawnPuppets();
        // Exactly one active puppet ends up at the scene root, matching the one caught original
        // that had no parent.
        Assert.Single(Object.FindObjectsByType<EnemyIdentifier>(FindObjectsInactive.Exclude, FindObjectsSortMode.None), e => e.puppet && e.transform.parent == null);
    }

    [Fact]
    public void PuppetsGetTheirOriginalsMoverAndParentAndRodentPuppetsStayPut()
    {
        SceneHelper.LoadScene("Level 6-2");
        var deathcatcher = Spawn("Deathcatcher").eid.GetComponent<Deathcatcher>();
        var holder = Path("Arena/Wave/Holder").transform;
        var filth = Spawn("Filth", new Vector3(0f, 0f, 5f));
        // The puppet is expected to be respawned under the object named here, Holder.
        EnemyFuncs.AddParentPuppetTo(filth, "Holder");
        // The mover has speed 7, moves only along z toward z 50, and has a delay of 100, so it
        // cannot have moved before the kill.
        EnemyFuncs.AddMover(filth.gameObject, filth.transform, 7f).MoveXYZ(false, false, true).TargetXYZ(0f, 0f, 50f).delay = 100f;
        var rodent = Spawn("VeryCancerousRodent");
        Time.Step();
        Kill(filth);
        Kill(rodent);
        Time.Step();
        // The dead original has lost its MoveTo, yet the puppet below carries one with the same
        // speed, axes and target.
        Assert.Null(filth.eid.GetComponent<MoveTo>());

        deathcatcher.RespawnPuppets();
        var puppet = Assert.Single(holder.GetComponentsInChildren<EnemyIdentifier>());
        Assert.True(puppet.puppet);
        var mover = puppet.GetComponent<MoveTo>();
        // The puppet's mover has delay -1, not the original's 100.
        Assert.Equal((7f, false, true, 50f, -1f), (mover.speed, mover.moveX, mover.moveZ, mover.targetZ, mover.delay));
        Assert.Empty(filth.eid.activateOnDeath);

        // The rodent's puppet is looked for among its original's siblings, and its kinematic
        // Rigidbody keeps physics from moving it.
        var rodentPuppet = rodent.parent.GetComponentsInChildren<EnemyIdentifier>().Single(e => e.puppet);
        Assert.True(rodentPuppet.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void PatchedPowersKeepTheirArmOutsideThemAndNoDeadOrDyingPowerEnrages()
    {
        var power = Spawn("Power").eid.GetComponent<Power>();
        // In the empty scene the physics arm is still a child of the Power.
        Assert.Same(power.transform, power.physicsArm.parent);

        SceneHelper.LoadScene("Level 6-2");
        power = Spawn("Power", new Vector3(1f, 2f, 3f)).eid.GetComponent<Power>();
        Assert.Equal("Nemesis PowerPhysicsArm", power.physicsArm.name);
        // In Level 6-2 the renamed arm is moved out from under the Power, and the Power's pitch
        // and originalPosition are set from its spawn.
        Assert.NotSame(power.transform, power.physicsArm.parent);
        Assert.InRange(power.voicePitch, 0.95f, 1.05f);
        Assert.Equal(new Vector3(1f, 2f, 3f), power.originalPosition);

        // EnrageNow must do nothing while dying or dead; only with both cleared does enraged
        // become true.
        power.dying = true;
        power.EnrageNow();
        power.dying = false;
        power.eid.dead = true;
        power.EnrageNow();
        Assert.False(power.enraged);
        power.eid.dead = false;
        power.EnrageNow();
        Assert.True(power.enraged);
    }

    [Fact]
    public void SpawnsTeleportToThePlayerOnlyWhenAliveAndAskedAndPowersSeeThePlayerAtOnce()
    {
        SceneHelper.LoadScene("Level 6-2");
        Transform player = NewMovement.Instance.transform;
        player.position = new Vector3(10f, 0f, 0f);
        var power = Spawn("Power", new Vector3(0f, 0f, -50f));
        // The offset (0,5,0) is added to the player's position (10,0,0), giving the expected
        // (10,5,0).
        EnemyFuncs.AddTeleportToPlayer(power, new Vector3(0f, 5f, 0f));
        // sinceLastVision starts at 9 so the reset to near 0 after the teleport can be seen.
        power.eid.GetComponent<Power>().sinceLastVision = 9f;
        var idle = Spawn("Filth", new Vector3(0f, 0f, -50f));
        // With onSpawn false this Filth does not teleport and stays at (0,0,-50).
        EnemyFuncs.AddTeleportToPlayer(idle).onSpawn = false;
        var dead = Spawn("Filth", new Vector3(0f, 0f, -50f));
        EnemyFuncs.AddTeleportToPlayer(dead);
        // Marked dead before the step, so its teleport is not expected to happen.
        dead.eid.dead = true;
        Time.Step();

        Assert.Equal(new Vector3(10f, 5f, 0f), power.transform.position);
        var powerClass = power.eid.GetComponent<Power>();
        Assert.InRange(powerClass.sinceLastVision, 0f, 0.1f);
        Assert.Same(player, powerClass.targetHandle.target);
        Assert.Equal(new Vector3(0f, 0f, -50f), idle.transform.position);
        Assert.Equal(new Vector3(0f, 0f, -50f), dead.transform.position);
    }

    [Fact]
    public void NerfedRadianceTurnsGreyOnlyInPatchedLevelsAndItsHaloGrowsWithDistanceUntilDeath()
    {
        SceneHelper.LoadScene("Level 5-1");
        // In Level 5-1 a nerfed radiance still adds a RandomPitch but no RadianceNerfParticle.
        Spawn("Filth").ApplyRadiance(isNerf: true, buffHealth: true);
        Time.Step();
        Assert.Single(Object.FindObjectsByType<RandomPitch>(FindObjectsSortMode.None));
        Assert.Empty(Object.FindObjectsByType<RadianceNerfParticle>(FindObjectsSortMode.None));

        SceneHelper.LoadScene("Level 6-2");
        var nerfed = Spawn("Filth", new Vector3(0f, 0f, 30f)).ApplyRadiance(isNerf: true, buffDamage: true);
        Time.Step();
        Assert.True(nerfed.eid.damageBuff);
        var particle = Assert.Single(Object.FindObjectsByType<RadianceNerfParticle>(FindObjectsSortMode.None));
        // The particle plays at pitch 0.7 and is placed at the enemy's spawn point.
        Assert.Equal(0.7f, particle.GetComponent<RandomPitch>().defaultPitch);
        Assert.Equal(new Vector3(0f, 0f, 30f), particle.transform.position);
        var halo = nerfed.eid.GetComponentInChildren<RadianceNerfHalo>();
        // At 30 units along z the halo is expected at 1.25 times its normal scale; the last
        // argument compares to three decimal places.
        Assert.Equal(1.25f, halo.transform.localScale.x / halo.normalScale.x, 3);

        Kill(nerfed);
        Time.Step();
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // see.
        Assert.True(halo == null);
    }

    [Fact]
    public void PatchedInsurrectionistsLiftTheirBoulderPoseOnceAndPassThroughWhomTheyLandOn()
    {
        SceneHelper.LoadScene("Level 5-1");
        Spawn("Insurrectionist");
        Time.Step();
        Assert.Empty(Object.FindObjectsByType<InsurrectionistFixer>(FindObjectsSortMode.None));

        SceneHelper.LoadScene("Level 6-2");
        var insurrectionist = Spawn("Insurrectionist");
        var filth = Spawn("Filth");
        Time.Step();
        var sisyphus = insurrectionist.eid.GetComponent<Sisyphus>();
        // startY is read after one step, so it already includes anything done to the pose at
        // start.
        float startY = sisyphus.m_StartPose.position.y;
        sisyphus.m_AttackType = Sisyphus.AttackType.SlamBoulder;
        Time.Step(2);
        // SlamBoulder raises the start pose by 7.5, and OverheadSlam below brings it back to
        // startY, so the lift is applied once and undone instead of stacking.
        Assert.Equal(startY + 7.5f, sisyphus.m_StartPose.position.y);
        sisyphus.m_AttackType = Sisyphus.AttackType.OverheadSlam;
        Time.Step(2);
        Assert.Equal(startY, sisyphus.m_StartPose.position.y);

        // While InsurrectionistNoStomped is present, landing on the Filth leaves it alive and
        // makes the two colliders ignore each other.
        sisyphus.FallKillEnemy(filth.eid);
        Assert.False(filth.eid.dead);
        Assert.True(Physics.GetIgnoreCollision(sisyphus.col, filth.eid.GetComponent<Collider>()));
        // Destroy takes effect only after the frame, so a step runs before the next landing, which
        // then kills.
        Object.Destroy(sisyphus.GetComponent<InsurrectionistNoStomped>());
        Time.Step();
        sisyphus.FallKillEnemy(filth.eid);
        Assert.True(filth.eid.dead);
    }

    [Fact]
    public void PatchedSwordsmachinesTeleportAwayInPlaceOfFailedCopiesAndCountForMarkedWaves()
    {
        SceneHelper.LoadScene("Level 6-2");
        var target = Path("Arena/Second Phase").transform;
        target.position = new Vector3(0f, 0f, 50f);
        // A Swordsmachine already waiting in the second-phase wave, expected to be destroyed when
        // the real one teleports away.
        var failed = Spawn("Swordsmachine", wave: "Arena/Second Phase");
        var counter = Path("Arena/Counter").AddComponent<ActivateNextWave>();
        counter.enemyCount = 5;
        // With SwordsmachineAddANW on the counter, the teleport is expected to add one to
        // deadEnemies.
        counter.gameObject.AddComponent<SwordsmachineAddANW>();
        var room = Path("Arena/Room");
        room.AddComponent<GoreZone>();
        var checkpoint = Path("Arena/Checkpoint").AddComponent<CheckPoint>();
        checkpoint.rooms = [room];
        var effect = Path("Arena/Effect");
        effect.SetActive(false);

        var swordsmachine = Spawn("Swordsmachine", bossBar: true);
        var machine = swordsmachine.eid.GetComponent<SwordsMachine>();
        (machine.teleportEffect, machine.secondPhasePosTarget, machine.cpToReset) = (effect, target, checkpoint);
        var bar = machine.GetComponent<BossHealthBar>();
        // The health bar and spawnIn start off so the test can see the teleport turn them back on.
        bar.enabled = false;
        machine.eid.spawnIn = false;
        Time.Step();
        // The first entry of newRooms after the step is kept to check that the teleport destroys
        // it.
        var playedRoom = checkpoint.newRooms[0];

        machine.TeleportAway();
        Time.Step();
        Assert.True(failed.gameObject == null);
        Assert.Same(target, machine.transform.parent);
        Assert.Equal(target.position, machine.transform.position);
        Assert.Equal((true, null), (effect.activeSelf, effect.transform.parent));
        // spawnIn and the bar component come back on, but the bar itself is not shown.
        Assert.Equal((true, true, false), (machine.eid.spawnIn, bar.enabled, bar.barVisible));
        Assert.Null(machine.secondPhasePosTarget);
        Assert.Equal(1, counter.deadEnemies);
        Assert.True(playedRoom == null);
    }

    [Fact]
    public void SpawnedV2sTakeTheirBossFlagAfterStartCountTheirEscapeAndIgnoreEnrageWhileMarked()
    {
        var counter = Path("Arena/Wave").AddComponent<ActivateNextWave>();
        counter.enemyCount = 5;
        var v2 = Spawn("V2");
        var v2Class = v2.eid.GetComponent<V2>();
        // bossVersion is set on CommonBoss before the first step, and V2 is expected to take it
        // during start without a BossHealthBar appearing.
        v2.eid.GetComponent<CommonBoss>().bossVersion = true;
        Time.Step();
        Assert.True(v2Class.bossVersion);
        Assert.Null(v2.eid.GetComponent<BossHealthBar>());

        // Beginning the escape counts as one dead enemy for the wave counter.
        v2Class.BeginEscape();
        Assert.Equal(1, counter.deadEnemies);

        // DontEnrage blocks Enrage only while the component is enabled.
        var dontEnrage = EnemyFuncs.AddDontEnrage(v2);
        v2Class.Enrage("angry");
        Assert.False(v2Class.enraged);
        dontEnrage.enabled = false;
        v2Class.Enrage("angry");
        Assert.True(v2Class.enraged);
    }

    [Fact]
    public void PatchedDeathsDropMoversReaperRigsAndRodentBodies()
    {
        SceneHelper.LoadScene("Level 5-1");
        var reaper = Spawn("MirrorReaper");
        var rodent = Spawn("VeryCancerousRodent");
        reaper.eid.GetComponent<MirrorReaper>().Death();
        rodent.eid.GetComponent<CancerousRodent>().DeathEnd();
        Time.Step();
        // In Level 5-1 the reaper's RigBuilder stays on and the rodent's body survives DeathEnd.
        Assert.True(reaper.eid.GetComponent<RigBuilder>().enabled);
        Assert.False(rodent.eid == null);

        SceneHelper.LoadScene("Level 6-2");
        reaper = Spawn("MirrorReaper");
        rodent = Spawn("VeryCancerousRodent");
        // The rodent has requested arena music, so its death in Level 6-2 is expected to end arena
        // mode.
        rodent.enemy.musicRequested = true;
        MusicManager.Instance.ArenaMusicStart();
        var moved = Spawn("Filth");
        EnemyFuncs.AddMover(moved.gameObject, moved.transform);
        var kept = Spawn("Filth");
        // removeOnDeath false keeps this Filth's mover after it dies, unlike the one above.
        EnemyFuncs.AddMover(kept.gameObject, kept.transform).removeOnDeath = false;
        reaper.eid.GetComponent<MirrorReaper>().Death();
        rodent.eid.GetComponent<CancerousRodent>().DeathEnd();
        Kill(moved);
        Kill(kept);
        Time.Step();
        Assert.False(reaper.eid.GetComponent<RigBuilder>().enabled);
        Assert.True(rodent.eid == null);
        Assert.False(MusicManager.Instance.arenaMode);
        Assert.Null(moved.eid.GetComponent<MoveTo>());
        Assert.NotNull(kept.eid.GetComponent<MoveTo>());
    }

    /// <summary>
    /// Builds a GroundWave that has already crossed a link and is still flagged as traversing,
    /// moving at 60 along x and tracking the player.
    /// </summary>
    private static GroundWave CrossingWave()
    {
        var wave = Path("GroundWave").AddComponent<GroundWave>();
        wave.rb = wave.gameObject.AddComponent<Rigidbody>();
        wave.nma = wave.gameObject.AddComponent<NavMeshAgent>();
        // The agent starts off so the test can see it turned on when the wave hands back.
        wave.nma.enabled = false;
        wave.target = EnemyTarget.TrackPlayer();
        (wave.isTraversingLink, wave.hasCrossed, wave.traversalVelocity) = (true, true, new Vector3(60f, 0f, 0f));
        return wave;
    }

    [Fact]
    public void PatchedGroundWavesHandBackToTheirAgentTwoUnitsAfterCrossingALink()
    {
        var wave = CrossingWave();
        // In the empty scene the wave is still on the link after three steps.
        Time.Step(3);
        Assert.True(wave.isTraversingLink);

        SceneHelper.LoadScene("Level 6-2");
        wave = CrossingWave();
        // The player's position becomes the agent's destination once the wave hands back.
        NewMovement.Instance.transform.position = new Vector3(0f, 0f, 7f);
        Time.Step();
        Assert.True(wave.isTraversingLink);
        // After one step the wave faces its traversal direction, +x, and is still on the link.
        Assert.True(wave.transform.forward == Vector3.right);
        Time.Step();
        Assert.False(wave.isTraversingLink);
        // On the second step the wave leaves the link at x 2.4 and the agent takes over with the
        // velocity kept and the player as destination.
        Assert.True(wave.transform.position == new Vector3(2.4f, 0f, 0f));
        Assert.Equal((true, new Vector3(60f, 0f, 0f), new Vector3(0f, 0f, 7f)), (wave.nma.enabled, wave.nma.velocity, wave.nma.destination));

        // Off the link the patched wave leaves the steering to its agent.
        wave.nma.SetDestination(Vector3.one);
        Time.Step();
        Assert.Equal(Vector3.one, wave.nma.destination);
    }

    [Fact]
    public void PatchedLevelsKeepGoopCloudsOffEnemiesAndShockwavesOfUnallowedTypesOutOfPortals()
    {
        // Outside Level 6-2 a HurtZone under a goop cloud path keeps affecting all subjects.
        var outsideGoop = Path("GoopCloud/Hurt").AddComponent<HurtZone>();
        Time.Step();
        Assert.Equal(AffectedSubjects.All, outsideGoop.affected);

        SceneHelper.LoadScene("Level 6-2");
        var goop = Path("GoopCloud(Clone)/Hurt").AddComponent<HurtZone>();
        var lava = Path("Lava/Hurt").AddComponent<HurtZone>();
        Time.Step();
        // In Level 6-2 only the zone under the goop cloud clone becomes player-only; the lava zone
        // stays All.
        Assert.Equal((AffectedSubjects.PlayerOnly, AffectedSubjects.All), (goop.affected, lava.affected));

        Path("Portal").AddComponent<ULTRAKILL.Portal.Portal>();
        var shockwave = Path("Shockwave").AddComponent<PhysicalShockwave>();
        shockwave.enemyType = EnemyType.Cerberus;
        // One portal in the scene gives the Cerberus shockwave a single replica.
        shockwave.CreatePortalReplicas();
        Assert.Single(shockwave.portalReplicas);
        var unallowed = ShockwavePatch.unallowedEnemyTypes;
        // The static list is put back in finally so later tests see the original list even if an
        // assertion fails.
        ShockwavePatch.unallowedEnemyTypes = [EnemyType.Cerberus];
        try
        {
            shockwave.CreatePortalReplicas();
            // With Cerberus unallowed, the second call leaves the replica list still at one entry.
            Assert.Single(shockwave.portalReplicas);
        }
        finally
        {
            ShockwavePatch.unallowedEnemyTypes = unallowed;
        }
    }

    [Fact]
    public void OcclusionCullingStaysOffThroughRespawnsForAMarkedPlayer()
    {
        SceneHelper.LoadScene("Level 6-2");
        var player = NewMovement.Instance;
        player.gameObject.AddComponent<NoOcclusionCulling>();
        Time.Step();
        Assert.False(player.cc.cam.useOcclusionCulling);
        player.cc.cam.useOcclusionCulling = true;
        // Respawn must not turn occlusion culling back on for a player marked with
        // NoOcclusionCulling.
        player.Respawn();
        Assert.False(player.cc.cam.useOcclusionCulling);
    }
}
