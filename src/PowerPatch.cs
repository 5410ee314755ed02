/*
 * Harmony prefixes on Power. EnrageNow is skipped for a dying or dead Power, patched or not. While
 * patched, Awake is replaced by a version that caches components, fills unset defaults and
 * reparents the physics arm.
 */
using HarmonyLib;
using UnityEngine;

namespace BillionNemesis
{
[HarmonyPatch(typeof(Power))]
public static class PowerPatch
{
    [HarmonyPrefix]
    [HarmonyPatch(typeof(Power), nameof(Power.EnrageNow))]
    public static bool EnrageNowPrefix(Power __instance)
    {
        if (__instance.dying || __instance.eid.dead)
            return false;

        return true;
    }

    [HarmonyPrefix]
    [HarmonyPatch(typeof(Power), nameof(Power.Awake))]
    public static bool AwakePrefix(Power __instance)
    {
        if (!Util.IsPatched)
            return true;

        __instance.anim = __instance.GetComponent<Animator>();
        __instance.eid = __instance.GetComponent<EnemyIdentifier>();
        __instance.rb = __instance.GetComponent<Rigidbody>();
        __instance.mach = __instance.GetComponent<Enemy>();
        __instance.environmentMask = LayerMaskDefaults.Get(LMD.Environment);
        __instance.ensims = __instance.GetComponentsInChildren<EnemySimplifier>();
        __instance.aud = __instance.GetComponent<AudioSource>();
        // A pitch of -1 marks it as unset and becomes a random value from 0.95 to 1.05; any preset
        // pitch is kept.
        if (__instance.voicePitch == -1f)
        {
            __instance.voicePitch = UnityEngine.Random.Range(0.95f, 1.05f);
        }
        // A zero originalPosition is treated as unset and replaced by the current position.
        if (__instance.originalPosition == Vector3.zero)
        {
            __instance.originalPosition = __instance.transform.position;
        }
        if (__instance.stabEffect)
        {
            __instance.stabParticle = __instance.stabEffect.GetComponentInChildren<ParticleSystem>();
            __instance.stabTrail = __instance.stabEffect.GetComponentInChildren<TrailRenderer>();
            __instance.stabAudio = __instance.stabEffect.GetComponentInChildren<AudioSource>();
        }

        // An arm created here is named Nemesis PowerPhysicsArm, and an existing one is reused.
        // Either way it is moved under the Power's parent.
        if (__instance.physicsArm == null)
        {
            __instance.physicsArm = new GameObject("Nemesis PowerPhysicsArm").transform;
        }
        __instance.physicsArm.SetParent(__instance.transform.parent);
        return false;
    }
}
}
