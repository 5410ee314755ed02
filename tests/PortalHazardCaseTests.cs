/*
 * Builds the level mechanisms that patches add through the same helper calls: portal sweeps,
 * blockers and frames, the 4-4 hazard cycle and pyramid, idol and deathcatcher cases, nav cubes
 * and break placeholders. It then steps frames and checks positions, flags and active states.
 * Every portal comes from MakePortal: a 10 by 6 portal whose entry has the given pose and whose
 * exit sits at z 100 turned by Quat_180. The hazards read the difficulty from PrefsManager when
 * they are set up, and because preferences outlive a scene, the class's Dispose sets difficulty
 * back to 0 before the shared cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillionNemesis.Func;
using ULTRAKILL.Portal;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace BillionNemesis.Tests;

/// <summary>The level mechanisms that patches add (portals, the 4-4 hazards, cases and idols), set up
/// as their helpers set them up and run frame by frame.</summary>
public class PortalHazardCaseTests : HostTest, IDisposable
{
    /// <summary>The game's preferences outlive a scene, so the difficulty goes back to its default.</summary>
    void IDisposable.Dispose()
    {
        // The ?. skips the reset when no PrefsManager exists; the Dispose call after it runs the
        // shared cleanup.
        MonoSingleton<PrefsManager>.Instance?.SetInt("difficulty", 0);
        Dispose();
    }

    private static void AssertNear(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"expected {expected}, got {actual}");

    /// <summary>
    /// The entry side takes the given pose, and the exit is always at (0, 0, 100) turned 180. The
    /// 10 by 6 size is what the frame offsets below are worked from.
    /// </summary>
    private static Portal MakePortal(string name, Vector3 position, Quaternion rotation) =>
        PortalFuncs.MakePortal(name, PortalFuncs.MakePortalSide(null, position, rotation),
            PortalFuncs.MakePortalSide(null, new Vector3(0f, 0f, 100f), GeneralFuncs.Quat_180), new Vector2(10f, 6f));

    /// <summary>
    /// Objects start inactive so the logic their components run on enable only runs when a test
    /// switches them on.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    private static Transform Player => NewMovement.Instance.transform;

    /// <summary>
    /// A portal counts as blocked only when both travel flag sets and its render sides are all
    /// None.
    /// </summary>
    private static bool Blocked(Portal portal) =>
        portal.entryTravelFlags == PortalTravellerFlags.None && portal.exitTravelFlags == PortalTravellerFlags.None && portal.renderSettings == PortalSideFlags.None;

    // ---- Portals ----

    [Fact]
    public void PortalSweepCarriesThePortalPastThePlayerThenBlocksIt()
    {
        SceneHelper.LoadScene("Level 6-2");
        Player.position = new Vector3(0f, 50f, 0f);
        var portal = MakePortal("Sweep", new Vector3(5f, 0f, 20f), GeneralFuncs.Quat_0);
        // With the default settings, 3.5 s carries the portal from y 0 to y 20 with x and z
        // unchanged. The travel objects get switched on, and the portal ends blocked.
        var sweep = PortalFuncs.AddPortalSweep(portal);
        var beyond = Inactive("Beyond");
        sweep.activateOnTravel = [beyond];

        sweep.gameObject.SetActive(true);
        Time.StepSeconds(3.5f);

        AssertNear(new Vector3(5f, 20f, 20f), portal.transform.position);
        Assert.True(beyond.activeSelf);
        Assert.True(Blocked(portal));
    }

    [Fact]
    public void PortalSweepWaitsFollowsThePlayerOpensAtZeroAndBlocksOnlyAtTheEnd()
    {
        SceneHelper.LoadScene("Level 6-2");
        var portal = MakePortal("Sweep", new Vector3(0f, -5f, 0f), GeneralFuncs.Quat_0);
        // Delay 0.5 s and speed 20, starting 10 above the player and ending 10 below.
        var sweep = PortalFuncs.AddPortalSweep(portal, delay: 0.5f, speed: 20f, startHeightOffset: 10f, endHeightOffset: -10f);
        var beyond = Inactive("Beyond");
        sweep.activateOnTravel = [beyond];

        // The sweep's object is still inactive, so a whole second changes nothing.
        Time.StepSeconds(1f);
        Assert.Equal(-5f, portal.transform.position.y);

        sweep.gameObject.SetActive(true);
        // 0.4 s is still inside the 0.5 s delay.
        Time.StepSeconds(0.4f);
        Assert.Equal(-5f, portal.transform.position.y);

        Time.StepSeconds(0.2f);
        // Just past the delay, the portal has begun moving down from 10 above the player.
        Assert.InRange(portal.transform.position.y - Player.position.y, 7f, 10f);
        // Jumping the player 100 up shows the portal keeps its height relative to the player: the
        // offset keeps shrinking instead of leaving the portal 100 below.
        Player.position += 100f * Vector3.up;
        Time.Step();
        Assert.InRange(portal.transform.position.y - Player.position.y, 6.5f, 9.6f);

        // About 6 more units at 20 a second leave it still above the player, so nothing has
        // travelled yet.
        Time.StepSeconds(0.3f);
        Assert.InRange(portal.transform.position.y - Player.position.y, 0.5f, 4f);
        Assert.False(beyond.activeSelf);

        Time.StepSeconds(0.2f);
        // Once the portal crosses the player's height, the travel objects come on, but the portal
        // stays open until the sweep ends.
        Assert.InRange(portal.transform.position.y - Player.position.y, -10f, 0f);
        Assert.True(beyond.activeSelf);
        Assert.False(Blocked(portal));

        // With the full 20 units covered, it rests 10 below the player and blocks itself.
        Time.StepSeconds(0.6f);
        Assert.Equal(-10f, portal.transform.position.y - Player.position.y, 3);
        Assert.True(Blocked(portal));

        // Reset puts the portal back at the start offset, 10 above the player, on the next frame.
        sweep.Reset();
        Time.Step();
        Assert.Equal(10f, portal.transform.position.y - Player.position.y, 3);
    }

    [Fact]
    public void PortalBlockersSetOnlyTheirSidesEachTimeTheyAreEnabled()
    {
        var portal = MakePortal("Tower", Vector3.zero, GeneralFuncs.Quat_0);
        // `all` is the entry-flag value expected whenever the entry side is open.
        var all = (PortalTravellerFlags)31;
        // Makes an inactive object whose blocker finds the portal by the name "Portal In - Tower",
        // built from the "Tower" given to MakePortal.
        GameObject Blocker(string name, bool unblock, bool entry, bool exit)
        {
            var go = Inactive(name);
            ObjectActivatorFuncs.AddPortalBlocker(go, "Portal In - Tower", unblock, entry, exit);
            return go;
        }

        // An exit-only blocker clears the exit flags and leaves rendering on the In side only,
        // with entry untouched.
        Blocker("ExitBlocker", false, false, true).SetActive(true);
        Assert.Equal((all, PortalTravellerFlags.None, PortalSideFlags.In), (portal.entryTravelFlags, portal.exitTravelFlags, portal.renderSettings));

        var both = Blocker("BothBlocker", false, true, true);
        both.SetActive(true);
        Assert.True(Blocked(portal));

        // An entry unblocker opens only the entry side again, and the exit stays blocked.
        Blocker("EntryUnblocker", true, true, false).SetActive(true);
        Assert.Equal((all, PortalTravellerFlags.None, PortalSideFlags.In), (portal.entryTravelFlags, portal.exitTravelFlags, portal.renderSettings));

        // Enabling `both` again re-applies its block, so blockers act on every enable and not just
        // the first.
        both.SetActive(false);
        both.SetActive(true);
        Assert.True(Blocked(portal));
    }

    [Fact]
    public void PortalFramesPutFourPiecesAroundEachChosenSide()
    {
        var portal = MakePortal("Framed", new Vector3(10f, 0f, 0f), GeneralFuncs.Quat_90);
        Transform entry = portal.entry, exit = portal.exit;

        // The entry side only, not blocking (so colliders are off), with the top piece inactive,
        // red outsides, and an Outdoors child on the Outdoors layer for fog.
        var open = PortalFuncs.MakePortalFrame(portal, block: false, exit: false, blockThickness: 2f, blockOffset: 1f,
            topActive: false, outsideRed: true, setPointForFog: true);
        Assert.All(open.ExitAll, Assert.Null);
        Assert.Equal(["Frame Up", "Frame Down", "Frame Left", "Frame Right"], open.EntryAll.Select(p => p.name));
        Assert.All(open.EntryAll, p => Assert.Same(entry, p.transform.parent));
        Assert.False(open.entryUp.activeSelf);
        Assert.True(open.entryDown.activeSelf);
        Assert.All(open.EntryAll, p => Assert.False(p.GetComponent<Collider>().enabled));
        Assert.All(open.EntryAll, p => Assert.Equal(Color.red, p.GetComponent<MeshRenderer>().material.color));
        Assert.All(open.EntryAll, p => Assert.Equal(LayerMask.NameToLayer("Outdoors"), p.transform.Find("Outdoors").gameObject.layer));
        // Left of a 10-wide portal, 2 thick, 1 back from its plane, in the side's own axes.
        AssertNear(entry.TransformPoint(new Vector3(-6f, 0f, -1f)), open.entryLeft.GetComponent<BoxCollider>().bounds.center);

        // Exit side only, with default options, parented to a holder instead of the portal side.
        var holder = new GameObject("Holder").transform;
        var closed = PortalFuncs.MakePortalFrame(portal, parent: holder, entry: false);
        Assert.All(closed.EntryAll, Assert.Null);
        Assert.All(closed.ExitAll, p => Assert.Same(holder, p.transform.parent));
        Assert.All(closed.ExitAll, p => Assert.True(p.activeSelf && p.GetComponent<Collider>().enabled));
        Assert.All(closed.ExitAll, p => Assert.Null(p.transform.Find("Outdoors")));
        Assert.NotEqual(Color.red, closed.exitUp.GetComponent<MeshRenderer>().material.color);
        // 3.5 is half the 6-unit height plus half the default thickness, by the same rule that put
        // the left piece at -6 (half of 10 plus half of 2).
        AssertNear(exit.TransformPoint(new Vector3(0f, 3.5f, 0f)), closed.exitUp.GetComponent<BoxCollider>().bounds.center);
    }

    // ---- Hazards of 4-4 ----

    private static T MakeHazards<T>(int difficulty, Vector3 position) where T : MonoBehaviour
    {
        // The difficulty is written before the component is added, and the holder is activated
        // only after AddComponent, so the component's start-up sees both the difficulty and the
        // holder's position.
        MonoSingleton<PrefsManager>.Instance.SetInt("difficulty", difficulty);
        var holder = Inactive(typeof(T).Name);
        holder.transform.position = position;
        var hazards = holder.AddComponent<T>();
        holder.SetActive(true);
        return hazards;
    }

    [Fact]
    public void HazardsOpenWithALaserWallThatSweepsTheRoomAndSwitchesOff()
    {
        SceneHelper.LoadScene("Level 6-2");
        // At difficulty 4, nothing has started by 1.1 s, and the laser wall has started by 1.7 s.
        var hazards = MakeHazards<Hazards4_4>(4, new Vector3(100f, 600f, 200f));
        Time.StepSeconds(1.1f);
        Transform wall = hazards.laserParent;
        Assert.Equal(HazardType.None, hazards.hazardType);
        Assert.False(wall.gameObject.activeSelf);

        Time.StepSeconds(0.6f);
        Assert.Equal(HazardType.LaserWall, hazards.hazardType);
        Assert.True(wall.gameObject.activeSelf);
        // Beams deal 30 damage while the wall runs and 0 once it is switched off.
        Assert.All(hazards.beams, b => Assert.Equal(30f, b.damage));
        // The lane is the wall's x offset from the holder: a multiple of 10 within ±40.
        float lane = wall.position.x - 100f;
        Assert.True(lane % 10f == 0f && Math.Abs(lane) <= 40f, $"lane {lane}");
        // The warning flashed 20 above the start of the lane the wall sweeps.
        Transform flash = GameObject.Find(DefaultReferenceManager.Instance.unparryableFlash.name + "(Clone)").transform;
        // The flash is at the lane's x, 20 above the holder's y of 600, and at z 140, which is 60
        // short of the holder's z of 200.
        Assert.Equal((100f + lane, 620f, 140f), (flash.position.x, flash.position.y, flash.position.z));
        float z = wall.position.z;

        Time.StepSeconds(2.5f);
        // The wall advances 60 units along z in 2.5 s, or 24 a second.
        Assert.Equal(z + 60f, wall.position.z, 0.01f);

        Time.StepSeconds(2.8f);
        Assert.False(wall.gameObject.activeSelf);
        Assert.All(hazards.beams, b => Assert.Equal(0f, b.damage));
        // It stops near z 260, 60 past the holder, switched off and with x and y unchanged.
        Assert.InRange(wall.position.z, 259f, 260.001f);
        Assert.Equal((100f + lane, 600f), (wall.position.x, wall.position.y));
    }

    [Fact]
    public void HazardCycleRunsEveryHazardOnceBeforeAnyRepeats()
    {
        SceneHelper.LoadScene("Level 6-2");
        var hazards = MakeHazards<Hazards4_4>(4, Vector3.zero);
        var drawn = new List<HazardType>();
        float last = hazards.cooldown;
        // A draw is noticed when the cooldown drops below its value from the previous frame. The
        // loop stops at 10 draws, or after 5000 frames so it cannot run forever.
        for (int frame = 0; frame < 5000 && drawn.Count < 10; frame++)
        {
            Time.Step();
            if (hazards.cooldown < last) drawn.Add(hazards.hazardType);
            last = hazards.cooldown;
        }

        Assert.Equal(10, drawn.Count);
        Assert.Equal(HazardType.LaserWall, drawn[0]);
        // Sorted, the first five draws and the next five each equal allHazardTypes, so no type
        // repeats before every type has run once.
        Assert.Equal(Hazards4_4.allHazardTypes.OrderBy(h => h), drawn.Take(5).OrderBy(h => h));
        Assert.Equal(Hazards4_4.allHazardTypes.OrderBy(h => h), drawn.Skip(5).OrderBy(h => h));
    }

    [Fact]
    public void LowDifficultySlowsTheLavaAndTheWaitsWhichFreezeWhileAHazardRuns()
    {
        SceneHelper.LoadScene("Level 6-2");
        var hazards = MakeHazards<Hazards4_4>(0, new Vector3(0f, 100f, 0f));
        Time.Step();
        // At difficulty 0, the lava starts 45 above the holder's y of 100.
        Assert.Equal(145f, hazards.lava.position.y, 3);

        hazards.DoHazard(HazardType.Lava);
        Time.StepSeconds(2.5f);
        // 17.5 units in 2.5 s means the lava drops 7 units a second.
        Assert.Equal(145f - 17.5f, hazards.lava.position.y, 2);
        Time.StepSeconds(2.7f);
        // 35 units down reaches 110 after 5 s, and the lava holds there.
        Assert.Equal(110f, hazards.lava.position.y, 2);
        // Undisturbed, the first hazard would have come after 2.8125 s; the lava held it back 5 s.
        Time.StepSeconds(2.5f);
        Assert.Equal(HazardType.None, hazards.hazardType);
        Assert.Equal(110f, hazards.lava.position.y, 2);
        Time.StepSeconds(0.3f);
        // The remaining wait runs out within the next 0.3 s, and the first hazard is the laser
        // wall.
        Assert.Equal(HazardType.LaserWall, hazards.hazardType);

        Time.StepSeconds(6f);
        // Six seconds later the lava is back at its starting height of 145.
        Assert.Equal(145f, hazards.lava.position.y, 2);
    }

    [Fact]
    public void PyramidDropsAVirtueInsigniaAtThePlayerEachCooldownFasterBeyondTheListedDifficulties()
    {
        SceneHelper.LoadScene("Level 6-2");
        Player.position = new Vector3(10f, 20f, 30f);
        var v2 = new GameObject("V2").AddComponent<Enemy>();
        var pyramid = MakeHazards<HazardsPyramid4_4>(7, new Vector3(180f, 600f, 1200f));
        pyramid.v2 = v2;
        VirtueInsignia[] Insignias() => Object.FindObjectsByType<VirtueInsignia>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        // Difficulty 7 is past the listed ones: modifier 1.1, so every 1 / 1.1 s, the first after half.
        Time.StepSeconds(0.44f);
        // 0.44 s is short of the first drop at about 0.4545 s; one more 0.02 s frame crosses it.
        Assert.Empty(Insignias());
        Time.Step();
        var first = Assert.Single(Insignias());
        // The insignia appears 2.5 above the player.
        AssertNear(new Vector3(10f, 22.5f, 30f), first.transform.position);
        Assert.True(first.gameObject.activeSelf);
        Assert.Same(Player, first.target.targetTransform);
        Assert.Same(v2, first.parentEnemy);
        Assert.True(first.noTracking && first.hadParent);
        Assert.Equal((0.5f, 2f), (first.windUpSpeedMultiplier, first.explosionLength));
        Assert.Equal(0.25f, first.GetComponentInChildren<Light>(true).intensity);

        Player.position = new Vector3(-40f, 0f, 0f);
        // The next drop is due at about 1.3636 s. After 0.46 + 0.9 = 1.36 s there is still one
        // insignia, and the next frame adds one 2.5 above the player's new position.
        Time.StepSeconds(0.9f);
        Assert.Single(Insignias());
        Time.Step();
        Assert.Equal(2, Insignias().Length);
        Assert.Contains(Insignias(), i => Vector3.Distance(i.transform.position, new Vector3(-40f, 2.5f, 0f)) < 1e-3f);
    }

    // ---- Cases and idols ----

    [Fact]
    public void IdolCaseHoldsAnIdolAndHidesItsAlertOnceTheIdolIsGone()
    {
        SceneHelper.LoadScene("Level 6-2");
        var wave = new GameObject("Wave").transform;
        // The IdolCase enemy is spawned at (0, 5, 0) with no extra options and activated. One step
        // lets it set up its idol before the checks.
        var idolCase = EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["IdolCase"], new Vector3(0f, 5f, 0f), GeneralFuncs.Quat_0, null, []);
        idolCase.gameObject.SetActive(true);
        Time.Step();

        var idol = idolCase.transform.GetComponentInChildren<Idol>(true);
        var alert = idolCase.transform.Find("OpenAlertParent").gameObject;
        Assert.Equal("IdolCase(Clone)", idolCase.name);
        Assert.Null(idolCase.transform.Find("Deathcatcher"));
        Assert.Same(idol.GetComponent<EnemyIdentifier>(), idolCase.eid);
        Assert.True(idol.GetComponent<SpawnerArmExtras.IdolTargetLimiter>().onlyChangeTargetWhenDead);
        // The idol must sit at (2.5, 0, 2.5) inside the case, must share the case's
        // EnemyIdentifier, and must only change target when that target is dead.
        AssertNear(new Vector3(2.5f, 0f, 2.5f), idol.transform.localPosition);

        Time.StepSeconds(0.5f);
        Assert.True(alert.activeSelf);

        // Destroying the idol takes two frames to switch the alert off and disable the IdolCase
        // component.
        Object.Destroy(idol.gameObject);
        Time.Step(2);
        Assert.False(alert.activeSelf);
        Assert.False(idolCase.gameObject.GetComponent<IdolCase>().enabled);
    }

    [Fact]
    public void CaseUnstuckerPushesThePlayerAlongTheCaseUntilTheOpenerOpensThenDropsTheWalls()
    {
        SceneHelper.LoadScene("Level 6-2");
        var wave = new GameObject("Wave").transform;
        // Rotating the case 90° about z means its up is no longer world up, so the push is checked
        // along the case's own up.
        var caseEnemy = EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["DeathcatcherCase"], Vector3.zero, Quaternion.Euler(0f, 0f, 90f), null, []);
        var empty = EnemyFuncs.AddEnemy(wave, LevelAssets.Enemies["EmptyCase"], new Vector3(50f, 0f, 0f), GeneralFuncs.Quat_0, null, []);
        caseEnemy.gameObject.SetActive(true);
        empty.gameObject.SetActive(true);
        Time.StepSeconds(0.2f);

        var unstucker = caseEnemy.gameObject.GetComponent<CaseUnstucker>();
        var trigger = caseEnemy.transform.Find("CaseUnstuckerTrigger").GetComponent<CaseUnstuckerTrigger>();
        // The walls are the case's own collider plus its children Cube (41) to Cube (44).
        Collider[] walls = [caseEnemy.gameObject.GetComponent<Collider>(), .. Enumerable.Range(41, 4).Select(i => caseEnemy.transform.Find($"Cube ({i})").GetComponent<Collider>())];
        Collider playerCollider = Player.GetComponent<Collider>();
        Assert.True(trigger.GetComponent<Collider>().isTrigger);
        Assert.All(walls, c => Assert.True(c.enabled));

        // The physics engine calls OnTriggerStay each step something stays inside the trigger.
        Vector3 start = Player.position;
        trigger.OnTriggerStay(playerCollider);
        // The player is pushed 10 units along the case's up.
        AssertNear(start + 10f * caseEnemy.transform.up, Player.position);
        start = Player.position;
        // None of the next three calls moves the player: a collider that isn't the player's, a
        // player whose body is kinematic, and the trigger of a case with nothing inside it. The
        // empty case also has its alert hidden and no Deathcatcher.
        trigger.OnTriggerStay(walls[1]);
        NewMovement.Instance.rb.isKinematic = true;
        trigger.OnTriggerStay(playerCollider);
        NewMovement.Instance.rb.isKinematic = false;
        empty.transform.Find("CaseUnstuckerTrigger").GetComponent<CaseUnstuckerTrigger>().OnTriggerStay(playerCollider);
        AssertNear(start, Player.position);
        Assert.False(empty.transform.Find("OpenAlertParent").gameObject.activeSelf);
        Assert.Null(empty.transform.Find("Deathcatcher"));

        // Activating the opener disables the unstucker and every wall, and the trigger stops
        // pushing.
        caseEnemy.GetCaseOpener().SetActive(true);
        Time.Step();
        Assert.False(unstucker.enabled);
        Assert.All(walls, c => Assert.False(c.enabled));
        trigger.OnTriggerStay(playerCollider);
        AssertNear(start, Player.position);
    }

    [Fact]
    public void NavMeshDebugShowsAndHidesEveryNavCube()
    {
        // A nav cube placed with no parent goes under the surface. A cube under an inactive group
        // is still found because inactive children are included. Both renderers start off, and the
        // debug component switches all of them on and off.
        var surface = ObjectFuncs.NemesisNavMeshCreate();
        var floor = ObjectFuncs.PlaceNavCube(new Vector3(40f, 1f, 44f), "Floor", new Vector3(0f, -1f, 0f), GeneralFuncs.Quat_0);
        var stairsGroup = GeneralFuncs.MakeEmpty(surface.transform, "Stairs");
        stairsGroup.SetActive(false);
        ObjectFuncs.PlaceNavCube(new Vector3(24.5f, 1f, 8.5f), "StairsLeft", new Vector3(18.5f, -1f, 8f), Quaternion.Euler(0f, 0f, 26.5f), stairsGroup.transform);

        Assert.Same(surface.transform, floor.parent);
        var renderers = surface.GetComponentsInChildren<Renderer>(true);
        Assert.Equal(2, renderers.Length);
        Assert.All(renderers, r => Assert.False(r.enabled));

        var debug = surface.GetComponent<NemesisNavMeshDebug>();
        debug.ShowRenderers();
        Assert.All(renderers, r => Assert.True(r.enabled));
        debug.HideRenderers();
        Assert.All(renderers, r => Assert.False(r.enabled));
    }

    [Fact]
    public void BreakParticlePlaceholderRemovesItsObjectOnceEnabled()
    {
        // The placeholder survives a frame while inactive. Once enabled, one frame destroys it,
        // and Unity's == then reports the destroyed object as null.
        var placeholder = Inactive("Break");
        placeholder.AddComponent<BreakParticlePlaceholder>();
        Time.Step();
        Assert.False(placeholder == null);

        placeholder.SetActive(true);
        Time.Step();
        Assert.True(placeholder == null);
    }
}
