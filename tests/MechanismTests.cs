/*
 * Checks the runtime mechanisms that level patches attach: condition teleports, object switches,
 * readiers, on-enable actions and named delays. Each test spawns enemies or builds bare objects,
 * wires the mechanism, then steps Time frame by frame and asserts positions and active states. A
 * TeleportCondition pairs a move vector with TeleportConditionAxis checks on targets.
 * TeleportOnCondition applies those conditions to its enemy as frames step, or through
 * CheckConditions when called directly. Named delays are kept in VariableDelay.AllDelays and
 * pushed to their registered targets by ActivateAll.
 */
using BillionNemesis.Func;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>The condition teleports, switches and timers that patches add, run frame by frame.</summary>
public class MechanismTests : HostTest
{
    /// <summary>
    /// Creates the named enemy from LevelAssets under an Enemies object, with no rotation.
    /// </summary>
    private static NemesisEnemy Spawn(string enemy, Vector3 position) =>
        EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies[enemy], position, Quaternion.identity, Path("Enemies").transform);

    /// <summary>
    /// Builds a throwaway condition at the origin and returns only its axis. By default the axis
    /// passes when the target's y is at or below -25, and it remembers the target's last position
    /// if the target is lost.
    /// </summary>
    private static TeleportConditionAxis Axis(Transform target, char axis = 'y', float value = -25f, bool greater = false, bool orEqual = true,
        bool onlyIfStuck = false, bool onlyIfTerminalVelocity = false, bool useLastTargetPositionIfNull = true) =>
        new TeleportCondition(Vector3.zero).AddAxis(target, axis, value, greater, orEqual, onlyIfStuck, onlyIfTerminalVelocity, useLastTargetPositionIfNull);

    // ---- Teleports ----

    [Fact]
    public void FallenEnemyIsTeleportedBackAndItsFallTimerReset()
    {
        // The Filth starts below the -25 line with its fall timer running. One frame must put it
        // at the absolute (0, 5, 0) and reset the timer to zero.
        NemesisEnemy filth = Spawn("Filth", new Vector3(3f, -30f, 7f));
        filth.enemy.terminalVelocityTimer = 2f;
        filth.AddTeleportOnCondition().AddCondition(new Vector3(0f, 5f, 0f)).AddAxis(filth.transform, 'y', -25f);

        Time.Step();
        Assert.Equal(new Vector3(0f, 5f, 0f), filth.transform.position);
        Assert.Equal(0f, filth.enemy.terminalVelocityTimer);

        // At y -20 it is above the line, so three more frames leave it where it is.
        filth.transform.position = new Vector3(0f, -20f, 0f);
        Time.Step(3);
        Assert.Equal(new Vector3(0f, -20f, 0f), filth.transform.position);
    }

    [Fact]
    public void AxisComparisonsFollowGreaterAndOrEqualAndFallBackForBadAxesOrLostTargets()
    {
        Transform target = Path("Target").transform;
        target.position = new Vector3(-25f, -25f, 10f);

        // The target sits exactly on -25 for both x and y. The default at-or-below test passes at
        // equality and the strict one fails, and at-or-above likewise passes only with orEqual. On
        // z, 10 is not at or below 9.9 but is strictly above it.
        Assert.True(Axis(target, 'x').CheckAxis());
        Assert.False(Axis(target, 'x', orEqual: false).CheckAxis());
        Assert.True(Axis(target, 'y', greater: true).CheckAxis());
        Assert.False(Axis(target, 'y', greater: true, orEqual: false).CheckAxis());
        Assert.False(Axis(target, 'z', 9.9f).CheckAxis());
        Assert.True(Axis(target, 'z', 9.9f, greater: true, orEqual: false).CheckAxis());

        target.position = new Vector3(5f, -25f, 10f);
        // An unknown axis letter falls back to y. Here -25 is at or below -24.9, so the check
        // passes.
        TeleportConditionAxis bad = Axis(target, 'w', -24.9f);
        Assert.Equal('y', bad.axis);
        Assert.True(bad.CheckAxis());

        // Both axes pass while the target is at y -25. Once it is destroyed, only the axis that
        // remembers the last position still sees -25; the strict one fails.
        TeleportConditionAxis remembering = Axis(target, 'y', 0f);
        TeleportConditionAxis strict = Axis(target, 'y', 0f, useLastTargetPositionIfNull: false);
        Assert.True(remembering.CheckAxis());
        Assert.True(strict.CheckAxis());
        Object.DestroyImmediate(target.gameObject);
        Assert.True(remembering.CheckAxis());
        Assert.False(strict.CheckAxis());
    }

    [Fact]
    public void StuckAndTerminalVelocityChecksOnlyTurnPassesIntoFails()
    {
        GameObject insurrectionist = Path("Insurrectionist");
        insurrectionist.transform.position = new Vector3(0f, -30f, 0f);
        Sisyphus sisyphus = insurrectionist.AddComponent<Sisyphus>();
        Enemy enemy = insurrectionist.AddComponent<Enemy>();

        // onlyIfStuck turns a position pass into a fail while the target moves. The first check
        // fails, a second check with no movement passes, and moving one unit fails again. Once the
        // Sisyphus is inAction, a move still passes.
        TeleportConditionAxis stuck = Axis(insurrectionist.transform, onlyIfStuck: true);
        Assert.False(stuck.CheckAxis());
        Assert.True(stuck.CheckAxis());
        insurrectionist.transform.position += Vector3.right;
        Assert.False(stuck.CheckAxis());
        sisyphus.inAction = true;
        insurrectionist.transform.position += Vector3.right;
        Assert.True(stuck.CheckAxis());
        // At y -30 against a line of -35 the position check fails, and being stuck never turns a
        // fail into a pass.
        TeleportConditionAxis stuckAbove = Axis(insurrectionist.transform, value: -35f, onlyIfStuck: true);
        stuckAbove.CheckAxis();
        Assert.False(stuckAbove.CheckAxis());

        TeleportConditionAxis falling = Axis(insurrectionist.transform, onlyIfTerminalVelocity: true);
        // The terminal velocity check needs a fall timer of at least 1: 0.9 fails and 1 passes.
        enemy.terminalVelocityTimer = 0.9f;
        Assert.False(falling.CheckAxis());
        enemy.terminalVelocityTimer = 1f;
        Assert.True(falling.CheckAxis());
        Assert.False(Axis(insurrectionist.transform, value: -35f, onlyIfTerminalVelocity: true).CheckAxis());
        GameObject rock = Path("Rock");
        rock.transform.position = new Vector3(0f, -30f, 0f);
        // The rock has no Enemy component and fails the terminal velocity check even below the
        // line.
        Assert.False(Axis(rock.transform, onlyIfTerminalVelocity: true).CheckAxis());
    }

    [Fact]
    public void ContinuousTimeNeedsAnUnbrokenRunAndStartsOverAfterEachTeleport()
    {
        // Each success moves the Ferryman up one unit relative to where it is, but only after the
        // axis has passed continuously for 0.1 s.
        NemesisEnemy ferryman = Spawn("Ferryman", new Vector3(0f, -40f, 0f));
        ferryman.AddTeleportOnCondition()
            .AddCondition(Vector3.up, isMoveVectorAbsolute: false, continuousTimeRequired: 0.1f)
            .AddAxis(ferryman.transform, 'y', -25f);

        // Three frames are not enough for 0.1 s, so the Ferryman stays at -40.
        Time.Step(3);
        Assert.Equal(-40f, ferryman.transform.position.y);
        ferryman.transform.position = Vector3.zero;
        // One frame spent above the line breaks the run, so the count starts over once it drops
        // back.
        Time.Step();
        ferryman.transform.position = new Vector3(0f, -40f, 0f);
        Time.Step(3);
        Assert.Equal(-40f, ferryman.transform.position.y);
        // The run that began again passes its 0.1 s within 5 frames; one step up still leaves the
        // ferryman below the line, so a second step needs another 0.1 s.
        Time.Step(5);
        Assert.Equal(-39f, ferryman.transform.position.y);
    }

    [Fact]
    public void MovesAreRelativeAbsoluteOrKeepZeroAxesAndAddUpUnlessTheFirstSuccessReturns()
    {
        // never cannot pass: it has a null target and no remembered position. lift is absolute
        // with its zero axes ignored, so it sets only y to 50, and step is a relative (1, 2, 3).
        // The null entry in the array is skipped.
        var start = new Vector3(3f, -40f, 7f);
        var never = new TeleportCondition(new Vector3(99f, 99f, 99f));
        never.AddAxis(null, 'y', 0f, useLastTargetPositionIfNull: false);
        var lift = new TeleportCondition(new Vector3(0f, 50f, 0f), ignoreAbsoluteMoveVectorZeroAxes: true);
        var step = new TeleportCondition(new Vector3(1f, 2f, 3f), isMoveVectorAbsolute: false);
        TeleportCondition[] conditions = [never, null, lift, step];

        // By default the first success decides, so lift alone gives (3, 50, 7).
        Assert.Equal(new Vector3(3f, 50f, 7f), TeleportOnCondition.CheckConditions(start, conditions));
        // With every success applied, lift and then step give (3, 50, 7) + (1, 2, 3) = (4, 52,
        // 10).
        Assert.Equal(new Vector3(4f, 52f, 10f), TeleportOnCondition.CheckConditions(start, conditions, returnOnFirstSuccess: false));
        // Without ignoring zero axes, an absolute move sets x and z to 0 as well.
        Assert.Equal(new Vector3(0f, 50f, 0f), TeleportOnCondition.CheckConditions(start, [new TeleportCondition(new Vector3(0f, 50f, 0f))]));
        // When nothing passes, the start position is returned.
        Assert.Equal(start, TeleportOnCondition.CheckConditions(start, [never]));
    }

    [Fact]
    public void ClonedEnemyChecksItsOwnPositionWithItsOwnGlobalConditionsOnly()
    {
        NemesisEnemy filth = Spawn("Filth", Vector3.zero);
        TeleportCondition home = filth.AddTeleportOnCondition().AddCondition(new Vector3(0f, 5f, 0f));
        home.AddAxis(filth.transform, 'y', -25f);
        NemesisEnemy stray = Spawn("Stray", Vector3.zero);
        TeleportCondition strayHome = stray.AddTeleportOnCondition().AddCondition(new Vector3(9f, 9f, 9f));
        strayHome.AddAxis(stray.transform, 'y', -25f);
        Time.Step();

        // Cloning the Filth at y -30 copies its TeleportOnCondition. The clone's single condition
        // keeps the move vector, but its axis points at the clone's own transform, while the
        // original's still points at the Filth.
        GameObject clone = Object.Instantiate(filth.gameObject, new Vector3(1f, -30f, 1f), Quaternion.identity);
        TeleportOnCondition cloneTeleport = clone.GetComponent<TeleportOnCondition>();
        TeleportCondition cloneHome = Assert.Single(cloneTeleport.conditions);
        Assert.Equal(home.moveVector, cloneHome.moveVector);
        Assert.Same(clone.transform, cloneHome.conditionAxes[0].checkTarget);
        Assert.Same(filth.transform, home.conditionAxes[0].checkTarget);

        // The original, still above the line, stays where it is.
        Time.Step();
        Assert.Equal(new Vector3(0f, 5f, 0f), clone.transform.position);
        Assert.Equal(Vector3.zero, filth.transform.position);
        // The Stray's own condition, with its (9, 9, 9) target, is not triggered by the clone.
        Assert.Equal(Vector3.zero, stray.transform.position);
    }

    [Fact]
    public void DeadEnemiesAreOnlyTeleportedWhenAskedAndNothingMovesWithoutPassiveProcessing()
    {
        // Builds a Filth below the line with an absolute zero move, so a teleport shows up as y
        // becoming 0.
        NemesisEnemy Fallen(bool processPassively, bool processIfEnemyDead)
        {
            NemesisEnemy e = Spawn("Filth", new Vector3(0f, -30f, 0f));
            e.AddTeleportOnCondition(processPassively, processIfEnemyDead).AddCondition(Vector3.zero).AddAxis(e.transform, 'y', -25f);
            return e;
        }
        NemesisEnemy dead = Fallen(true, false);
        NemesisEnemy deadButAsked = Fallen(true, true);
        NemesisEnemy notPassive = Fallen(false, false);
        // Only the first two die; notPassive stays alive and is still expected not to move.
        dead.eid.Death();
        deadButAsked.eid.Death();

        // Only the dead enemy that asked to be processed when dead is moved; the one without
        // passive processing stays put.
        Time.Step(2);
        Assert.Equal(-30f, dead.transform.position.y);
        Assert.Equal(0f, deadButAsked.transform.position.y);
        Assert.Equal(-30f, notPassive.transform.position.y);
    }

    // ---- Switches and timing ----

    [Fact]
    public void ReadiedTriggerTurnsTheArenaWallsOnAfterItsNamedDelayAndOffAgain()
    {
        Transform room = Path("Room").transform;
        GameObject walls = Path("Room/ArenaWalls");
        walls.SetActive(false);
        // The switch pair targets the walls: enabling on turns the walls on, and enabling off
        // turns them off.
        var onOff = new ObjectOnOff(room, "ArenaWalls", walls);
        var status = Path("Room/ArenaStatus").AddComponent<ObjectActivationCheck>();
        GameObject trigger = Path("Room/Trigger");
        trigger.SetActive(false);
        ObjectActivator activator = trigger.AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent([onOff.on]), 0f, true, true, false, status);
        // The walls delay of 0.1 s takes effect on the activator only once ActivateAll("walls")
        // runs.
        GeneralFuncs.AddVariableDelay(activator, "walls", 0.1f);
        GameObject readier = Path("Room/Readier");
        readier.SetActive(false);
        ObjectActivatorFuncs.AddObacReadier(readier, status);

        // The readier is still off, so the status is not ready and enabling the trigger does
        // nothing even after 0.2 s.
        trigger.SetActive(true);
        Time.StepSeconds(0.2f);
        Assert.False(walls.activeSelf);

        trigger.SetActive(false);
        // The readier readies the status when enabled, and ActivateAll gives the activator its 0.1
        // s delay. The trigger is then toggled again so it can fire.
        readier.SetActive(true);
        VariableDelay.ActivateAll("walls");
        trigger.SetActive(true);
        Time.Step(3);
        Assert.False(walls.activeSelf);
        // The walls come on between frame 3 and frame 6, and the on switch has already switched
        // itself off again.
        Time.Step(3);
        Assert.True(walls.activeSelf);
        Assert.False(onOff.on.activeSelf);

        // Each switch acts and then switches itself off, so the two can be used again and again.
        onOff.off.SetActive(true);
        Assert.False(walls.activeSelf);
        Assert.False(onOff.off.activeSelf);
        onOff.on.SetActive(true);
        Assert.True(walls.activeSelf);
    }

    [Fact]
    public void ObacReadiersSetTheirValueOnEnableAndUndoItOnDisableOnlyWhenAsked()
    {
        var status = Path("ArenaStatus").AddComponent<ObjectActivationCheck>();
        GameObject Readier(string name, bool makeReady, bool undoOnDisable)
        {
            GameObject go = Path(name);
            go.SetActive(false);
            ObjectActivatorFuncs.AddObacReadier(go, status, makeReady, undoOnDisable);
            return go;
        }
        // opener makes the status ready and leaves it that way when disabled. closer makes it not
        // ready and undoes that when disabled, which restores true.
        GameObject opener = Readier("Door11", true, false);
        GameObject closer = Readier("Door12", false, true);

        opener.SetActive(true);
        Assert.True(status.readyToActivate);
        opener.SetActive(false);
        Assert.True(status.readyToActivate);
        closer.SetActive(true);
        Assert.False(status.readyToActivate);
        closer.SetActive(false);
        Assert.True(status.readyToActivate);
    }

    [Fact]
    public void OnEnableActionsFireOnceOrOnEveryEnableAndAudioPlaysEachTime()
    {
        // once counts a one-time action that fires only on its first enable. every counts an
        // action that fires on every enable.
        int once = 0, every = 0;
        GameObject enrager = Path("VirtueEnrager");
        enrager.SetActive(false);
        enrager.AddComponent<ActionOnEnable>().enableEvent.AddListener(() => once++);
        GameObject setter = Path("Setter");
        setter.SetActive(false);
        var repeated = setter.AddComponent<ActionOnEnable>();
        repeated.oneTime = false;
        repeated.enableEvent.AddListener(() => every++);
        GameObject chime = Path("Chime");
        chime.SetActive(false);
        var source = Path("Chime Source").AddComponent<AudioSource>();
        source.clip = AudioClip.Create("chime", 10, 1, 8000, false);
        // The chime object plays this source each time it is enabled.
        GeneralFuncs.PlayAudioOnEnable(chime, source);

        // Each pass re-enables all three objects. The setter is expected to be inactive again
        // after each frame, which is what lets it be enabled anew on the second pass.
        for (int i = 0; i < 2; i++)
        {
            enrager.SetActive(false);
            enrager.SetActive(true);
            setter.SetActive(true);
            // The source is stopped first, so isPlaying reflects a play started by this enable.
            source.Stop();
            chime.SetActive(false);
            chime.SetActive(true);
            Time.Step();
            Assert.True(source.isPlaying);
            Assert.False(setter.activeSelf);
        }
        Assert.Equal(1, once);
        Assert.Equal(2, every);
    }

    [Fact]
    public void NamedDelaysKeepTheirFirstValueAndReachEveryTargetOfThatNameOnly()
    {
        var arena = Path("Arena").AddComponent<ArenaDelay>();
        GameObject hidden = Path("Hidden/Activator");
        hidden.transform.parent.gameObject.SetActive(false);
        // Both activators start with a 0.5 s delay. The first sits under an inactive parent, so
        // ActivateAll must reach targets that are switched off.
        ObjectActivator inactive = hidden.AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent(), 0.5f);
        ObjectActivator other = Path("Other").AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent(), 0.5f);
        // The first registration of fight fixes its value at 2; registering 9 later adds the
        // target but keeps 2.
        GeneralFuncs.AddVariableDelay(arena, "fight", 2f);
        GeneralFuncs.AddVariableDelay(inactive, "fight", 9f);
        GeneralFuncs.AddVariableDelay(other, "other", 3f);

        // Only fight targets change, and other keeps its 0.5 s because its own name was never
        // activated.
        VariableDelay.ActivateAll("fight");
        Assert.Equal((2f, 2f, 0.5f), (arena.delay, inactive.delay, other.delay));

        // Editing AllDelays changes what the next ActivateAll pushes to every fight target.
        VariableDelay.AllDelays["fight"] = 0.25f;
        VariableDelay.ActivateAll("fight");
        Assert.Equal((0.25f, 0.25f, 0.5f), (arena.delay, inactive.delay, other.delay));
    }

    [Fact]
    public void BeamHelperShortensTheChargeAfterItsFirstRunOnlyOnce()
    {
        GameObject charging = Path("Beam/State/ChargingUp");
        charging.SetActive(false);
        GameObject firing = Path("Beam/State/Firing");
        firing.SetActive(false);
        // The activator turns Firing on 0.3 s after ChargingUp is enabled.
        ObjectActivator activator = charging.AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent([firing]), 0.3f, false, true, true);
        var helper = charging.AddComponent<BeamDelayHelper>();
        helper.chargeUpTimeToSubtract = 0.2f;
        helper.objectActivator = activator;
        // Subtract runs on every activation and should take 0.2 s off the charge, but only the
        // first time, leaving 0.1 s.
        activator.events.onActivate.AddListener(helper.Subtract);

        // Resets both states, re-enables the charge and counts frames until Firing comes on,
        // giving up after 100.
        int Charge()
        {
            firing.SetActive(false);
            charging.SetActive(false);
            charging.SetActive(true);
            int frames = 0;
            while (!firing.activeSelf && frames < 100) { Time.Step(); frames++; }
            return frames;
        }
        // The first charge takes 15 to 16 frames for 0.3 s. Later charges take 5 to 6 frames for
        // 0.1 s, and the third run shows the time is cut only once.
        Assert.InRange(Charge(), 15, 16);
        Assert.InRange(Charge(), 5, 6);
        Assert.InRange(Charge(), 5, 6);
    }
}
