/*
 * Tests whether a tracked transform's position lies past a threshold on one axis, optionally only
 * while the target is stuck or at terminal velocity. CheckAxis records the target's position, runs
 * the matching axis check and stores the outcome in Success. Each axis check compares the position
 * against value, then applies the filters in ExtraProcessEarlyResult. A null target can still be
 * tested against its last recorded position.
 */
using UnityEngine;

namespace BillionNemesis
{
public class TeleportConditionAxis
{
    public TeleportConditionAxis(Transform checkTarget, char axis = 'y', float value = -25f, bool greater = false, bool orEqual = true, bool onlyIfStuck = false, bool onlyIfTerminalVelocity = false, bool useLastTargetPositionIfNull = true, bool canChangeTargetToPuppet = true)
    {
        Success = false;

        this.checkTarget = checkTarget;
        this.axis = axis;
        this.value = value;
        this.greater = greater;
        this.orEqual = orEqual;
        this.onlyIfStuck = onlyIfStuck;
        this.onlyIfTerminalVelocity = onlyIfTerminalVelocity;
        this.useLastTargetPositionIfNull = useLastTargetPositionIfNull;
        this.canChangeTargetToPuppet = canChangeTargetToPuppet;

        // An invalid axis is logged and replaced with 'y', so the checks always have an axis to
        // read.
        switch (axis)
        {
            case 'x':
            case 'y':
            case 'z':
                break;
            default:
                Plugin.Logger.LogWarning($"(new) TeleportConditionAxis must have axis 'x', 'y' or 'z', not {axis}. Resetting to 'y'");
                this.axis = 'y';
                break;
        }
    }

    public bool Success { get; private set; }
    public Transform checkTarget;
    public Vector3 lastTargetPosition;
    public Vector3 beforeLastTargetPosition;
    public char axis = 'y';
    public float value = -25f;
    public bool greater = false;
    public bool orEqual = true;
    public bool onlyIfStuck = false;
    public bool onlyIfTerminalVelocity = false;
    public bool useLastTargetPositionIfNull = true;
    public bool canChangeTargetToPuppet = true;

    public bool CheckAxis()
    {
        // With no target and no fallback, the result is false and Success keeps its previous
        // value.
        if (checkTarget == null && !useLastTargetPositionIfNull)
            return false;

        if (checkTarget != null)
            lastTargetPosition = checkTarget.position;
        
        bool earlyResult;

        switch (axis)
        {
            case 'x':
                earlyResult = CheckX();
                break;
            case 'y':
                earlyResult = CheckY();
                break;
            case 'z':
                earlyResult = CheckZ();
                break;
            default:
                Plugin.Logger.LogWarning($"(FixedUpdate) TeleportConditionAxis must have axis 'x', 'y' or 'z', not {axis}. Resetting to 'y'");
                axis = 'y';
                earlyResult = CheckY();
                break;
        }

        // This is updated only after the check, so during the check beforeLastTargetPosition still
        // holds the previous call's position. The stuck filter therefore compares consecutive
        // calls.
        if (checkTarget != null)
            beforeLastTargetPosition = checkTarget.position;

        Success = earlyResult;
        return Success;
    }

    public bool CheckX()
    {
        bool earlyResult;

        if (greater)
            earlyResult = lastTargetPosition.x > value;
        else
            earlyResult = lastTargetPosition.x < value;
        
        if (orEqual)
            earlyResult = earlyResult || lastTargetPosition.x == value;

        earlyResult = ExtraProcessEarlyResult(earlyResult);

        return earlyResult;
    }

    public bool CheckY()
    {
        bool earlyResult;

        // With the defaults (greater false, orEqual true, value -25), a y of -30 or -25 passes and
        // -20 fails.
        if (greater)
            earlyResult = lastTargetPosition.y > value;
        else
            earlyResult = lastTargetPosition.y < value;
                
        if (orEqual)
            earlyResult = earlyResult || lastTargetPosition.y == value;

        earlyResult = ExtraProcessEarlyResult(earlyResult);

        return earlyResult;
    }

    public bool CheckZ()
    {
        bool earlyResult;

        if (greater)
            earlyResult = lastTargetPosition.z > value;
        else
            earlyResult = lastTargetPosition.z < value;
                
        if (orEqual)
            earlyResult = earlyResult || lastTargetPosition.z == value;

        earlyResult = ExtraProcessEarlyResult(earlyResult);

        return earlyResult;
    }

    public bool ExtraProcessEarlyResult(bool earlyResult)
    {
        // The stuck filter applies only when the target is not mid-action. Unity's Vector3
        // equality is approximate, so a very small movement still counts as stuck.
        if (onlyIfStuck && !IsTargetInAction())
            earlyResult = earlyResult && beforeLastTargetPosition == lastTargetPosition;

        if (onlyIfTerminalVelocity)
            earlyResult = earlyResult && IsTargetTerminalVelocity();
                
        return earlyResult;
    }

    /// <summary>
    /// The first matching component decides, checked in this order: Sisyphus, Ferryman,
    /// SwordsMachine, then StatueBoss. Targets with none of these are never in action.
    /// </summary>
    public bool IsTargetInAction()
    {
        if (checkTarget == null)
            return false;
        
        if (checkTarget.TryGetComponent(out Sisyphus sisyphus))
            return sisyphus.inAction || sisyphus.swinging;
        
        if (checkTarget.TryGetComponent(out Ferryman ferryman))
            return ferryman.inAction;
        
        if (checkTarget.TryGetComponent(out SwordsMachine swordsMachine))
            return swordsMachine.inAction || swordsMachine.inSemiAction;
        
        if (checkTarget.TryGetComponent(out StatueBoss statueBoss))
            return statueBoss.inAction;
        
        return false;
    }

    public bool IsTargetTerminalVelocity()
    {
        if (checkTarget == null)
            return false;
        
        if (!checkTarget.TryGetComponent(out Enemy enemy))
            return false;
        
        // Terminal velocity counts once the enemy's terminalVelocityTimer reaches 1; a target
        // without an Enemy never qualifies.
        return enemy.terminalVelocityTimer >= 1f;
    }
}
}
