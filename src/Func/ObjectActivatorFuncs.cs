/*
 * Extension and static helpers that attach trigger and state components to a GameObject: object
 * activators, HUD messages, checkpoint, door, arena, breakable, portal and gravity helpers. Each
 * one copies its arguments onto the new component's fields. AddObjectActivator takes the event
 * payload built by MakeUltrakillEvent and passes the new activator to ConfigureObjectActivator for
 * its remaining fields. Each helper returns the component, or for AddCheckpointTurnOn the new
 * holder object, so callers can adjust it further.
 */
using UnityEngine;
using UnityEngine.Events;

namespace BillionNemesis.Func;

public static class ObjectActivatorFuncs
{
    public static ObjectActivator AddObjectActivator(this GameObject trigger, UltrakillEvent ukEvent, float delay = 0, bool oneTime = true, bool nonCollider = false, bool reactivateOnEnable = false, ObjectActivationCheck obac = null)
    {
        ObjectActivator objectActivator = trigger.AddComponent<ObjectActivator>();
        objectActivator.events = ukEvent;
        objectActivator.delay = delay;
        objectActivator.oneTime = oneTime;
        objectActivator.nonCollider = nonCollider;
        objectActivator.reactivateOnEnable = reactivateOnEnable;
        objectActivator.obac = obac;
        // ConfigureObjectActivator runs with its defaults here, so ignoreColliders becomes null
        // and notIfEnemiesDisabled, dontUseEventsIfEnemiesDisabled, disableOnExit and
        // activateOnDisable become false. To set them, call ConfigureObjectActivator again on the
        // returned activator.
        ConfigureObjectActivator(objectActivator);
        return objectActivator;
    }

    /// <summary>
    /// Writes all five fields on every call, so any argument left out resets that field to its
    /// default rather than keeping an earlier value.
    /// </summary>
    public static ObjectActivator ConfigureObjectActivator(ObjectActivator activator, Collider[] ignoreColliders = null, bool notIfEnemiesDisabled = false, bool dontUseEventsIfEnemiesDisabled = false, bool disableOnExit = false, bool activateOnDisable = false)
    {
        activator.ignoreColliders = ignoreColliders;
        activator.notIfEnemiesDisabled = notIfEnemiesDisabled;
        activator.dontUseEventsIfEnemiesDisabled = dontUseEventsIfEnemiesDisabled;
        activator.disableOnExit = disableOnExit;
        activator.activateOnDisable = activateOnDisable;
        return activator;
    }

    public static UltrakillEvent MakeUltrakillEvent(GameObject[] toActivateObjects = null, GameObject[] toDisActivateObjects = null, UnityEvent onActivate = null, UnityEvent onDisActivate = null)
    {
        // Null UnityEvents are replaced by fresh empty ones so onActivate and onDisActivate are
        // never null, while null object arrays are stored as given.
        UltrakillEvent ultrakillEvent = new()
        {
            toActivateObjects = toActivateObjects,
            toDisActivateObjects = toDisActivateObjects,
            onActivate = onActivate ?? new(),
            onDisActivate = onDisActivate ?? new()
        };
        return ultrakillEvent;
    }

    /// <param name="notOneTime">For if colliderless is set true</param>
    public static HudMessage AddHudMessage(this GameObject trigger, string message, bool timed = true, float timerTime = 5, bool silent = false, bool colliderless = false, string message2 = "", bool notOneTime = false, bool deactivating = false)
    {
        HudMessage hudMessage = trigger.AddComponent<HudMessage>();
        hudMessage.message = message;
        hudMessage.timed = timed;
        hudMessage.timerTime = timerTime;
        hudMessage.silent = silent;
        hudMessage.colliderless = colliderless;
        hudMessage.message2 = message2;
        hudMessage.notOneTime = notOneTime;
        hudMessage.deactivating = deactivating;
        // playerPref is set to an empty string whatever the arguments are.
        hudMessage.playerPref = "";
        return hudMessage;
    }

    public static CheckPointActivator AddCheckpointActivator(GameObject obj, CheckPoint checkpoint)
    {
        CheckPointActivator checkpointActivator = obj.AddComponent<CheckPointActivator>();
        checkpointActivator.checkpoint = checkpoint;
        return checkpointActivator;
    }

    public static GameObject AddCheckpointTurnOn(CheckPoint checkpoint)
    {
        // The holder is created under the checkpoint at its position and deactivated before
        // CheckPointTurnOn is added, so the component stays dormant until the caller activates the
        // returned GameObject.
        GameObject turnOn = GeneralFuncs.MakeEmpty(checkpoint.transform, "CheckpointTurnOn");
        turnOn.SetActive(false);
        CheckPointTurnOn checkpointTurnOn = turnOn.AddComponent<CheckPointTurnOn>();
        checkpointTurnOn.checkpoint = checkpoint;
        return turnOn;
    }

    /// <summary>
    /// unlockOnDisable defaults to true; the door reference is stored as passed.
    /// </summary>
    public static DoorConstantLocker AddDoorConstantLocker(GameObject obj, Door door, bool unlockOnDisable = true)
    {
        DoorConstantLocker doorConstantLocker = obj.AddComponent<DoorConstantLocker>();
        doorConstantLocker.door = door;
        doorConstantLocker.unlockOnDisable = unlockOnDisable;
        return doorConstantLocker;
    }

    /// <summary>
    /// statusValue defaults to 1 and oneTime to true, with isAdditive passed through unchanged.
    /// </summary>
    public static ArenaStatusUpdater AddArenaStatusUpdater(GameObject obj, ArenaStatus arenaStatus, int statusValue = 1, bool isAdditive = false, bool oneTime = true)
    {
        ArenaStatusUpdater arenaStatusUpdater = obj.AddComponent<ArenaStatusUpdater>();
        arenaStatusUpdater.arenaStatus = arenaStatus;
        arenaStatusUpdater.statusValue = statusValue;
        arenaStatusUpdater.isAdditive = isAdditive;
        arenaStatusUpdater.oneTime = oneTime;
        return arenaStatusUpdater;
    }

    public static ObacReadier AddObacReadier(GameObject obj, ObjectActivationCheck obac, bool makeReady = true, bool undoOnDisable = false)
    {
        ObacReadier obacReadier = obj.AddComponent<ObacReadier>();
        obacReadier.obac = obac;
        obacReadier.makeReady = makeReady;
        obacReadier.undoOnDisable = undoOnDisable;
        return obacReadier;
    }

    public static BreakableAllower AddBreakableAllower(GameObject obj, Breakable breakable)
    {
        BreakableAllower breakableAllower = obj.AddComponent<BreakableAllower>();
        breakableAllower.breakable = breakable;
        return breakableAllower;
    }

    public static EnemyBlockBreakables AddEnemyBlockBreakables(NemesisEnemy nemesisEnemy)
    {
        // GetOrAddComponent reuses a component already on the enemy's eid object, so repeated
        // calls for one enemy do not stack duplicates.
        var enemyBlockBreakables = nemesisEnemy.eid.GetOrAddComponent<EnemyBlockBreakables>();
        return enemyBlockBreakables;
    }

    /// <summary>
    /// The portal is referred to by its path string; entry and exit both default to true and
    /// unblock to false.
    /// </summary>
    public static PortalBlocker AddPortalBlocker(GameObject obj, string portalPath, bool unblock = false, bool entry = true, bool exit = true)
    {
        PortalBlocker portalBlocker = obj.AddComponent<PortalBlocker>();
        portalBlocker.portalPath = portalPath;
        portalBlocker.unblock = unblock;
        portalBlocker.entry = entry;
        portalBlocker.exit = exit;
        return portalBlocker;
    }

    /// <summary>
    /// direction is stored as given; instant defaults to false, while transformCamera and oneTime
    /// default to true.
    /// </summary>
    public static GravitySwitcher AddGravitySwitcher(GameObject obj, Vector3 direction, bool instant = false, bool transformCamera = true, bool oneTime = true)
    {
        GravitySwitcher gravitySwitcher = obj.AddComponent<GravitySwitcher>();
        gravitySwitcher.direction = direction;
        gravitySwitcher.instant = instant;
        gravitySwitcher.transformCamera = transformCamera;
        gravitySwitcher.oneTime = oneTime;
        return gravitySwitcher;
    }
}
