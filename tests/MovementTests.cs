/*
 * Runs the movement pieces that patches attach (MoveTo movers, BackAndForth sweeps, gravity
 * switchers, teleport markers and the copies saved for an enemy's puppet) frame by frame through
 * Time.Step, and checks positions against the distances their speeds give. Objects are built with
 * Path or spawned through EnemyFuncs.InstantiateEnemy under an Enemies holder, then set up with
 * the same fluent calls the patches use. Several expectations work from a speed of 10 covering 0.2
 * units a frame, which is a 0.02 s frame.
 */
using System.Linq;
using BillionNemesis.Func;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>The movers, sweeps, gravity switches and spawn teleports that patches add, run frame by frame.</summary>
public class MovementTests : HostTest
{
    /// <summary>
    /// Instantiates the named enemy from LevelAssets at the given position, with no rotation, under
    /// the Enemies object.
    /// </summary>
    private static NemesisEnemy Spawn(string enemy, Vector3 position) =>
        EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies[enemy], position, Quaternion.identity, Path("Enemies").transform);

    /// <summary>
    /// Compares within 1e-3, since positions built up frame by frame gather floating-point error.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");

    [Fact]
    public void IdolMoverBringsItsTargetToItsHeightOnceTheWaveEnablesIt()
    {
        Transform idol = Path("Wave/Idol").transform;
        idol.position = new Vector3(5f, -12.5f, 7f);
        // The mover starts inactive, so the first 5 frames leave the idol at -12.5. Once enabled
        // at speed 20, the 10 units up to -2.5 take 0.5 s, well inside the 0.8 s stepped.
        GameObject mover = GeneralFuncs.MakeEmpty(idol.parent, "IdolMover");
        mover.SetActive(false);
        // MoveXYZ(false, true, false) limits movement to y, so the zeros given for x and z are
        // ignored and the idol keeps x 5 and z 7.
        EnemyFuncs.AddMover(mover, idol, 20).MoveXYZ(false, true, false).TargetXYZ(0, -2.5f, 0);

        Time.Step(5);
        Assert.Equal(-12.5f, idol.position.y);
        mover.SetActive(true);
        Time.StepSeconds(0.8f);
        Near(new Vector3(5f, -2.5f, 7f), idol.position);
    }

    [Fact]
    public void MoverWaitsOutItsDelayAndMovesTheChosenAxesAtItsSpeed()
    {
        Transform lava = Path("Lava").transform;
        lava.position = new Vector3(0f, 50f, 0f);
        MoveTo mover = EnemyFuncs.AddMover(Path("LavaMover"), lava, 10f).MoveXYZ(true, false, true).TargetXYZ(10f, 0f, -10f);
        // A 0.1 s delay at 0.02 s a frame is 5 frames, so the first 4 frames must leave the lava
        // where it is.
        mover.delay = 0.1f;

        Time.Step(4);
        Assert.Equal(new Vector3(0f, 50f, 0f), lava.position);
        // 14 frames in all, 5 or 6 of them waiting: 8 or 9 frames of 0.2 units on each chosen axis.
        Time.Step(10);
        // 8 or 9 frames of 0.2 give 1.6 or 1.8, hence the 1.55 to 1.85 range. z moves the same
        // amount towards -10, and y is not a chosen axis.
        Assert.InRange(lava.position.x, 1.55f, 1.85f);
        Assert.Equal(-lava.position.x, lava.position.z, 4);
        Assert.Equal(50f, lava.position.y);
        // About 8.2 units remain, which takes about 0.82 s at speed 10, so one more second ends
        // exactly on the target.
        Time.StepSeconds(1f);
        Near(new Vector3(10f, 50f, -10f), lava.position);
    }

    [Fact]
    public void MoverOnAnEnemyStopsAtItsDeathUnlessKeptAndItsPuppetCopyStaysIdle()
    {
        // Both Filths start at the origin with the same mover. Only `kept` turns removeOnDeath
        // off.
        NemesisEnemy removed = Spawn("Filth", Vector3.zero);
        NemesisEnemy kept = Spawn("Filth", Vector3.zero);
        EnemyFuncs.AddMover(removed.gameObject, removed.transform, 10f).TargetXYZ(100f, 0f, 0f);
        EnemyFuncs.AddMover(kept.gameObject, kept.transform, 10f).TargetXYZ(100f, 0f, 0f).removeOnDeath = false;

        // 5 frames of 0.2 units: the copy saved for the puppet must not move the enemy as well.
        Time.Step(5);
        // 5 frames × 0.2 = 1 unit along x.
        Assert.Equal(1f, removed.transform.position.x, 3);
        // The mover saves a copy named MoveTo in activateOnDeath that points at the same transform
        // with the same speed.
        MoveTo copy = removed.eid.activateOnDeath.Single(go => go.name == "MoveTo").GetComponent<MoveTo>();
        Assert.Same(removed.transform, copy.targetTransform);
        Assert.Equal(10f, copy.speed);

        removed.eid.Death();
        kept.eid.Death();
        // One step lets both deaths take effect before the positions are recorded. Over the next 5
        // frames the removed mover stays put, while the kept one goes on for 1 more unit.
        Time.Step();
        float removedX = removed.transform.position.x, keptX = kept.transform.position.x;
        Time.Step(5);
        Assert.Equal(removedX, removed.transform.position.x);
        Assert.Equal(keptX + 1f, kept.transform.position.x, 3);
    }

    [Fact]
    public void EnemyMarkersSaveOneCopyEachForThePuppet()
    {
        NemesisEnemy filth = Spawn("Filth", Vector3.zero);
        // ParentPuppetTo and TeleportOnCondition each add one object to activateOnDeath when
        // SaveForPuppet runs. The names are sorted so the comparison does not depend on the order
        // they were saved in.
        EnemyFuncs.AddParentPuppetTo(filth, "FilthScale");
        TeleportOnCondition teleport = filth.AddTeleportOnCondition();
        teleport.AddCondition(Vector3.up);

        Time.Step(2);
        filth.eid.GetComponent<ParentPuppetTo>().SaveForPuppet();
        teleport.SaveForPuppet();

        Assert.Equal(["ParentPuppetTo", "TeleportOnCondition"], filth.eid.activateOnDeath.Select(go => go.name).OrderBy(n => n));
        Assert.Equal("FilthScale", filth.eid.activateOnDeath.Single(go => go.name == "ParentPuppetTo").GetComponent<ParentPuppetTo>().objectName);
        var saved = filth.eid.activateOnDeath.Single(go => go.name == "TeleportOnCondition").GetComponent<TeleportOnCondition>();
        // The saved teleport shares the original's conditions list and EnemyIdentifier; it does
        // not copy them.
        Assert.Same(teleport.conditions, saved.conditions);
        Assert.Same(filth.eid, saved.eid);
        // The copy waits for the puppet: it does not check the conditions itself.
        Time.Step();
        // After a step, the enemy itself has been moved to the condition's Vector3.up, while the
        // saved copy's own object is still at the origin.
        Assert.Equal((Vector3.up, Vector3.zero), (filth.transform.position, saved.transform.position));
    }

    [Fact]
    public void BackAndForthTurnsAtEachEndAndKeepsItsOtherAxes()
    {
        // The parent sits at z 100, so the sweep is checked in local space. Local x 2 and y 3 must
        // survive every turn.
        Path("BeamRotator").transform.position = new Vector3(0f, 0f, 100f);
        GameObject beam = Path("BeamRotator/BeamBackAndForth");
        beam.transform.localPosition = new Vector3(2f, 3f, 0f);
        BackAndForth sweep = beam.AddComponent<BackAndForth>().Configure(10f, 0f, -1f);

        // 0.2 units a frame: the far end after 5 frames, the start after 5 more.
        Time.Step(5);
        Near(new Vector3(2f, 3f, -1f), beam.transform.localPosition);
        Assert.False(sweep.forward);
        Time.Step(5);
        Near(new Vector3(2f, 3f, 0f), beam.transform.localPosition);
        Assert.True(sweep.forward);
        // Two frames after turning back at the start, the beam is 0.4 towards -1, which shows the
        // direction flipped again.
        Time.Step(2);
        Near(new Vector3(2f, 3f, -0.4f), beam.transform.localPosition);
    }

    [Fact]
    public void GravitySwitchersTurnThePlayersGravityOnceOrOnEveryEnable()
    {
        SceneHelper.LoadScene("Level 6-2");
        NewMovement player = NewMovement.Instance;
        // The sideways switcher is one-time and also turns the camera's gravity vector to the
        // right. The resetter leaves the camera alone, acts on every enable, and switches its own
        // object off afterwards, which lets it be enabled again later.
        GameObject sideways = GeneralFuncs.MakeEmpty(null, "GravitySwitcher Sideways");
        sideways.SetActive(false);
        ObjectActivatorFuncs.AddGravitySwitcher(sideways, new Vector3(40f, 0f, 0f));
        GameObject resetter = GeneralFuncs.MakeEmpty(null, "GravityResetter");
        resetter.SetActive(false);
        ObjectActivatorFuncs.AddGravitySwitcher(resetter, new Vector3(0f, -40f, 0f), transformCamera: false, oneTime: false);

        sideways.SetActive(true);
        Time.Step();
        Assert.Equal(new Vector3(40f, 0f, 0f), player.rb.GetGravityVector());
        Assert.Equal(Vector3.right, player.cc.gravityVec);

        resetter.SetActive(true);
        Time.Step();
        Assert.Equal(new Vector3(0f, -40f, 0f), player.rb.GetGravityVector());
        Assert.Equal(Vector3.right, player.cc.gravityVec);
        Assert.False(resetter.activeSelf);

        // Enabling the one-time switcher a second time changes nothing, and gravity stays down.
        sideways.SetActive(false);
        sideways.SetActive(true);
        Assert.Equal(new Vector3(0f, -40f, 0f), player.rb.GetGravityVector());

        // After gravity is switched up, a fresh enable of the resetter brings it back to (0, -40,
        // 0).
        player.SwitchGravity(new Vector3(0f, 40f, 0f));
        resetter.SetActive(true);
        Assert.Equal(new Vector3(0f, -40f, 0f), player.rb.GetGravityVector());
    }

    [Fact]
    public void EnemiesMarkedToTeleportToThePlayerStartAboveHimUnlessDeadOrNotOnSpawn()
    {
        SceneHelper.LoadScene("Level 6-2");
        Transform player = NewMovement.Instance.transform;
        player.position = new Vector3(10f, 0f, -10f);
        Transform wave = Path("City/Enemies").transform;
        // Adds the enemy to the wave at the origin and marks it to teleport to the player at the
        // given offset.
        NemesisEnemy Add(string enemy, Vector3 offset)
        {
            NemesisEnemy e = wave.AddEnemy(LevelAssets.Enemies[enemy], Vector3.zero, Quaternion.identity);
            EnemyFuncs.AddTeleportToPlayer(e, offset);
            return e;
        }
        NemesisEnemy filth = Add("Filth", new Vector3(0f, 5f, 0f));
        NemesisEnemy power = Add("Power", new Vector3(0f, 25f, 0f));
        // Set high so the teleport can be seen to reset it below 1 and point the Power's target at
        // the player.
        power.eid.GetComponent<Power>().sinceLastVision = 5f;
        NemesisEnemy waiting = Add("Filth", Vector3.up);
        // `waiting` turns onSpawn off and `dead` is flagged dead, so both must stay at the origin
        // when enabled.
        waiting.eid.GetComponent<TeleportToPlayer>().onSpawn = false;
        NemesisEnemy dead = Add("Filth", Vector3.up);
        dead.eid.dead = true;

        foreach (var e in new[] { filth, power, waiting, dead }) e.gameObject.SetActive(true);
        Time.Step();

        // Player position (10, 0, -10) plus the (0, 5, 0) offset.
        Assert.Equal(new Vector3(10f, 5f, -10f), filth.transform.position);
        Assert.Equal(new Vector3(10f, 25f, -10f), power.transform.position);
        Power p = power.eid.GetComponent<Power>();
        Assert.True(p.sinceLastVision < 1f);
        Assert.Same(player, p.targetHandle.target);
        Assert.Equal(Vector3.zero, waiting.transform.position);
        Assert.Equal(Vector3.zero, dead.transform.position);
    }
}
