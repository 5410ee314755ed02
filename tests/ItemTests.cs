/*
 * Exercises altars, doors, coins, pickups and breakable objects, built with the mod's helper
 * functions or by adding game components to paths, and then driven through the game's own calls
 * such as CheckItem, Break, OnTriggerEnter and PickedUp. Time.Step between calls lets the added
 * components start and update before results are read. Most tests load Level 6-2; one altar check
 * first runs in the empty start scene to show the unchanged result.
 */
using System.Collections.Generic;
using System.Linq;
using BillionNemesis.Func;
using UnityEngine;
using Xunit;

namespace BillionNemesis.Tests;

/// <summary>Altars, doors, coins, pickups and breakables, through the game's own calls.</summary>
public class ItemTests : HostTest
{
    private static Door MakeDoor(string path) => Path(path).AddComponent<Door>();

    /// <summary>A blue-skull altar placed as the level patches place them; gives its zone.</summary>
    private static ItemPlaceZone Altar(bool hasItem, Door[] doors = null, Door[] reverseDoors = null, bool? ignoreInactive = null) =>
        ObjectFuncs.PlaceAltar(ItemType.SkullBlue, Path("Room").transform, hasItem, Vector3.zero, Quaternion.identity,
            doors, reverseDoors, ignoreInactiveZones: ignoreInactive).GetComponentInChildren<ItemPlaceZone>(true);

    [Fact]
    public void PlacingTheSkullOnAnAltarOpensItsDoorAndTakingItAwayLocksIt()
    {
        SceneHelper.LoadScene("Level 6-2");
        var door = MakeDoor("Room/Door");
        // An empty altar locks its door once a step has run.
        var zone = Altar(false, [door]);
        Time.Step();
        Assert.True(door.locked);

        // An ItemIdentifier of the matching type parented under the zone counts as placed when
        // CheckItem runs, and its ipz then points back at the zone.
        var skull = new GameObject("Skull").AddComponent<ItemIdentifier>();
        skull.itemType = ItemType.SkullBlue;
        skull.transform.SetParent(zone.transform);
        zone.CheckItem(false);
        Time.Step();
        Assert.Same(zone, skull.ipz);
        Assert.False(door.locked);
        Assert.True(door.open);

        // Unparenting the skull and checking again locks and closes the door.
        skull.transform.SetParent(null);
        zone.CheckItem(false);
        Time.Step();
        Assert.True(door.locked);
        Assert.False(door.open);
    }

    [Fact]
    public void DoorHelpersStayLockedOnMixedAltarsUnlessReversedAndCanLeaveInactiveAltarsOut()
    {
        SceneHelper.LoadScene("Level 6-2");
        var door = MakeDoor("Room/Door");
        var reverseDoor = MakeDoor("Room/Reverse Door");
        var full = Altar(true, [door], [reverseDoor], ignoreInactive: true);
        var empty = Altar(false, [door], [reverseDoor]);
        full.CheckItem(false);
        empty.CheckItem(false);
        Time.Step();

        // Both altars share one DoorAltarHelper on the door, which lists the zones in the order
        // they were placed.
        var helper = Assert.Single(door.GetComponentsInChildren<DoorAltarHelper>());
        Assert.Equal(new[] { full, empty }, helper.itemPlaceZones);
        // With one altar full and one empty, the door stays locked while the reverse door unlocks.
        Assert.True(door.locked);
        Assert.False(reverseDoor.locked);

        // The second altar passed no ignoreInactiveZones, so the first one's choice still holds.
        empty.transform.parent.gameObject.SetActive(false);
        // With the empty altar's parent turned off, only the full altar counts: the door opens and
        // the reverse door locks.
        Time.Step();
        Assert.False(door.locked);
        Assert.True(door.open);
        Assert.True(reverseDoor.locked);
    }

    [Fact]
    public void PatchedAltarChecksLeaveHelperDoorsAloneAndCountArenaStatusesOnlyOnRealChecks()
    {
        // Outside a changed level the game's own check opens every door, a helper's too.
        var zone = Altar(true, [MakeDoor("Room/Helper Door")]);
        zone.CheckItem(false);
        Assert.True(zone.doors[0].open);

        SceneHelper.LoadScene("Level 6-2");
        var helperDoor = MakeDoor("Room/Helper Door");
        var plainDoor = MakeDoor("Room/Plain Door");
        var status = Path("Room/Status").AddComponent<ArenaStatus>();
        var reverseStatus = Path("Room/Reverse Status").AddComponent<ArenaStatus>();
        zone = Altar(true, [helperDoor]);
        // The plain door is added after placement, so it gets no helper and opens the way the
        // game's check opens it.
        zone.doors = [helperDoor, plainDoor];
        zone.arenaStatuses = [status];
        zone.reverseArenaStatuses = [reverseStatus];

        // CheckItem(true) changes no status while the zone's state is unchanged.
        zone.CheckItem(true);
        Assert.Equal((0, 0), (status.currentStatus, reverseStatus.currentStatus));
        // With the skull present, CheckItem(false) opens only the plain door, turns the zone
        // collider off and moves the statuses to 1 and -1.
        zone.CheckItem(false);
        Assert.False(helperDoor.open);
        Assert.True(plainDoor.open);
        Assert.False(zone.col.enabled);
        Assert.Equal((1, -1), (status.currentStatus, reverseStatus.currentStatus));

        zone.GetComponentInChildren<ItemIdentifier>().transform.SetParent(null);
        // With the skull removed, CheckItem(true) closes the plain door but leaves
        // acceptedItemPlaced and the statuses, which only the next CheckItem(false) resets to 0.
        zone.CheckItem(true);
        Assert.False(plainDoor.open);
        Assert.True(zone.acceptedItemPlaced);
        Assert.Equal((1, -1), (status.currentStatus, reverseStatus.currentStatus));

        zone.CheckItem(false);
        Assert.False(zone.acceptedItemPlaced);
        Assert.True(zone.col.enabled);
        Assert.Equal((0, 0), (status.currentStatus, reverseStatus.currentStatus));
    }

    [Fact]
    public void BreakablesHoldWhileABlockingEnemyLivesAndDropDeadOrDisabledBlockers()
    {
        SceneHelper.LoadScene("Level 6-2");
        var box = Object.Instantiate(LevelAssets.Objects["ElectricityBox"]).GetComponent<Breakable>();
        var allower = ObjectActivatorFuncs.AddBreakableAllower(Path("Room/Allower"), box);
        var enemies = Enumerable.Range(0, 3).Select(_ => Path("Room/Wave").transform.AddEnemy(LevelAssets.Enemies["Filth"], Vector3.zero, Quaternion.identity)).ToArray();
        // Each of the three Filth gets a blocker, expected to be registered with the box's
        // allower.
        var blockers = enemies.Select(ObjectActivatorFuncs.AddEnemyBlockBreakables).ToArray();
        foreach (var enemy in enemies) enemy.gameObject.SetActive(true);
        Time.Step();
        Assert.Equal(blockers, allower.enemyBlocks);
        // While blockers remain, Break leaves the box in place with broken set.
        box.Break();
        Assert.True(box.broken);

        // A killed blocker is destroyed and a disabled one dropped, leaving only blockers[2] in
        // the list.
        enemies[0].enemy.GetHurt(null, Vector3.zero, 999f, 0f);
        blockers[1].enabled = false;
        Time.Step();
        Assert.Same(blockers[2], Assert.Single(allower.enemyBlocks));
        Assert.True(blockers[0] == null);
        Assert.True(box.broken);

        enemies[2].enemy.GetHurt(null, Vector3.zero, 999f, 0f);
        Time.Step();
        // Once the list is empty, broken is cleared and the next Break destroys the box.
        Assert.Empty(allower.enemyBlocks);
        Assert.False(box.broken);
        box.Break();
        Time.Step();
        Assert.True(box == null);
    }

    [Fact]
    public void CoinsBounceOffMarkedCoinTargetsWithRepliesEndingInALoopingSpecialList()
    {
        var receiver = Path("Canvas/Hud").AddComponent<HudMessageReceiver>();
        var target = Path("Ferry/Coin Target");
        var coinActivated = target.AddComponent<CoinActivated>();
        var bounceOff = target.AddComponent<CoinAcitvatedBounceOff>();
        var coin = Path("Coin");
        coin.tag = "Coin";
        var body = coin.AddComponent<Rigidbody>();
        var coinCollider = coin.AddComponent<SphereCollider>();

        var replies = new List<string>();
        // Each of eight hits reverses the coin's velocity and records the HUD text; the replies
        // run through messages, then specialMessages, then its first entry again, so the special
        // list loops.
        for (int hit = 0; hit < 8; hit++)
        {
            body.velocity = new Vector3(1f, 2f, 3f);
            coinActivated.OnTriggerEnter(coinCollider);
            Assert.Equal(new Vector3(-1f, -2f, -3f), body.velocity);
            replies.Add(receiver.text);
        }
        Assert.Equal(bounceOff.messages.Concat(bounceOff.specialMessages).Append(bounceOff.specialMessages[0]), replies);
        // While CoinAcitvatedBounceOff is present the trigger never activates.
        Assert.False(coinActivated.activated);

        Object.Destroy(bounceOff);
        Time.Step();
        coinActivated.OnTriggerEnter(coinCollider);
        Assert.True(coinActivated.activated);
    }

    [Fact]
    public void ConstantLockersRelockTheirDoorAndUnlockItOnDisableOnlyWhenAllowed()
    {
        var door = MakeDoor("Room/Door");
        var keptDoor = MakeDoor("Room/Kept Door");
        var locker = ObjectActivatorFuncs.AddDoorConstantLocker(Path("Room/Locker"), door);
        // With unlockOnDisable false, turning the locker off leaves its door locked.
        var keeper = ObjectActivatorFuncs.AddDoorConstantLocker(Path("Room/Keeper"), keptDoor, unlockOnDisable: false);
        Time.Step();
        // A manual unlock is undone by the locker on the next step.
        door.Unlock();
        Time.Step();
        Assert.True(door.locked);

        locker.gameObject.SetActive(false);
        keeper.gameObject.SetActive(false);
        Assert.False(door.locked);
        Assert.True(keptDoor.locked);
    }

    [Fact]
    public void DualWieldPickupsAreMarkedOnlyWithGunsAndElectricWeaponsHoldMarkedActivatorsShut()
    {
        SceneHelper.LoadScene("Level 6-2");
        var pickup = Path("Pickup").AddComponent<DualWieldPickup>();
        // Without a GunControl in the scene, picking up adds no DualWieldUsed marker.
        pickup.PickedUp();
        Assert.Null(pickup.GetComponent<DualWieldUsed>());
        Path("Guns").AddComponent<GunControl>();
        pickup.PickedUp();
        Assert.NotNull(pickup.GetComponent<DualWieldUsed>());

        var light = Path("Room/Light");
        light.SetActive(false);
        var activator = Path("Room/Trigger").AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent([light]));
        activator.gameObject.AddComponent<NoElectricityChecker>();
        Time.Step();
        var player = NewMovement.Instance.GetComponent<Collider>();
        // With weapon.rai0 set to 1 the player registers in the trigger but the light stays off;
        // the preference is reset in finally so the last call can fire the activator.
        PrefsManager.Instance.SetInt("weapon.rai0", 1);
        try
        {
            activator.OnTriggerEnter(player);
            Assert.Equal(1, activator.playerIn);
            Assert.False(light.activeSelf);
        }
        finally
        {
            PrefsManager.Instance.SetInt("weapon.rai0", 0);
        }
        activator.OnTriggerEnter(player);
        Assert.True(light.activeSelf);
    }
}
