// Stand-in for the host game's assembly: the enemies. An enemy is an EnemyIdentifier with an
// Enemy and its own class; hurting it to zero health runs its death, which turns on its
// activate-on-death objects and reports to the Deathcatchers. The methods the plug-in patches do
// the plain part of the game's work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// Damage runs from Enemy.GetHurt, which lowers health by the multiplier and copies it to the
/// EnemyIdentifier; at zero or below, unless dontDie is set, it goes through HandleDeath to Death,
/// which the dead flag lets through once, and then ProcessDeath. ProcessDeath counts a kill with
/// parent ActivateNextWave objects unless the enemy is a puppet or excluded, drops it from
/// EnemyTracker, and passes it to active Deathcatchers whose own enemy lives. A Deathcatcher keeps
/// an enemy only if EnemyTracker registered it in Awake, once per original. Once respawnCooldown
/// seconds have built up in Update, it copies each kept enemy whose original still exists into a
/// puppet at the spot where it was caught.
/// </summary>
public enum EnemyType
{
    Filth, Stray, Schism, Soldier, Stalker, Sisyphus, Ferryman, MirrorReaper, Drone, Streetcleaner, Swordsmachine,
    Mindflayer, Turret, Gutterman, Guttertank, Centaur, MaliciousFace, Cerberus, Idol, Mannequin, Deathcatcher,
    HideousMass, Virtue, Providence, Power, CancerousRodent, Gabriel, GabrielSecond, V2, V2Second, BigJohnator,
    Minotaur, MinosPrime, SisyphusPrime,
}

public class EnemyIdentifier : MonoBehaviour
{
    public EnemyType enemyType;
    public float health = 10f;
    public bool dead;
    public bool puppet;
    public bool spawnIn = true;
    public GameObject spawnEffect;
    public bool dontCountAsKills;
    public bool immuneToFriendlyFire;
    public string overrideFullName;
    public string hitter = "";
    public bool stationary;
    public bool sandified;
    public bool bossBar;
    public Idol idol;
    public Deathcatcher dcatch;
    public GameObject[] activateOnDeath = Array.Empty<GameObject>();
    public UnityEvent onDeath = new();

    public bool speedBuff;
    public bool healthBuff;
    public bool damageBuff;
    public float speedBuffModifier = 1.5f;
    public float healthBuffModifier = 1.5f;
    public float damageBuffModifier = 1.5f;
    public int speedBuffRequests;
    public int healthBuffRequests;
    public int damageBuffRequests;
    public bool hasRadianceEffected;
    public float totalSpeedModifier = 1f;
    public float totalHealthModifier = 1f;
    public float totalDamageModifier = 1f;
    public bool started;

    public bool Dead => dead;

    /// <summary>Buffs the enemy was given before it started count as requests.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        started = true;
        if (speedBuff) speedBuffRequests++;
        if (healthBuff) healthBuffRequests++;
        if (damageBuff) damageBuffRequests++;
        UpdateBuffs(false, true);
    }

    /// <summary>Turns the buff requests into the buff flags and the radiance effect.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBuffs(bool visualsOnly = false, bool particle = true)
    {
        speedBuff = speedBuffRequests > 0;
        healthBuff = healthBuffRequests > 0;
        damageBuff = damageBuffRequests > 0;
        if (speedBuff || healthBuff || damageBuff || OptionsManager.forceRadiance)
        {
            if (!hasRadianceEffected)
            {
                hasRadianceEffected = true;
                if (particle) Instantiate(MonoSingleton<DefaultReferenceManager>.Instance.radianceEffect, transform.position, Quaternion.identity);
            }
        }
        else hasRadianceEffected = false;
        if (!visualsOnly) UpdateModifiers();
    }

    public void UpdateModifiers()
    {
        totalSpeedModifier = speedBuff ? speedBuffModifier : 1f;
        totalHealthModifier = healthBuff ? healthBuffModifier : 1f;
        totalDamageModifier = damageBuff ? damageBuffModifier : 1f;
    }

    public void BossBar(bool enable)
    {
        bossBar = enable;
        if (enable) gameObject.GetOrAddComponent<BossHealthBar>();
    }

    public void Sandify(bool ignorePrevious = false) => sandified = true;

    public void Death()
    {
        if (dead) return;
        ProcessDeath();
    }

    /// <summary>The enemy dies: its activate-on-death objects turn on, onDeath runs, and every
    /// Deathcatcher hears of it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessDeath()
    {
        dead = true;
        health = 0f;
        foreach (var go in activateOnDeath)
            if (go != null) go.SetActive(true);
        onDeath?.Invoke();
        if (!dontCountAsKills && !puppet)
            foreach (var wave in GetComponentsInParent<ActivateNextWave>(true)) wave.AddDeadEnemy();
        MonoSingleton<EnemyTracker>.Instance?.enemies.Remove(this);
        foreach (var deathcatcher in FindObjectsByType<Deathcatcher>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
            if (!deathcatcher.GetComponent<EnemyIdentifier>().dead) deathcatcher.EnemyDeath(this);
    }

    public void Awake()
    {
        idol = GetComponent<Idol>();
        dcatch = GetComponent<Deathcatcher>();
        MonoSingleton<EnemyTracker>.Instance?.AddEnemy(this);
    }
}

/// <summary>The game's component that takes damage for an enemy.</summary>
public class Enemy : MonoBehaviour
{
    public EnemyIdentifier eid;
    public float health = 10f;
    public float originalHealth = 10f;
    public bool dontDie;
    public float terminalVelocityTimer;
    public bool musicRequested;
    public Sisyphus sisy;
    public Ferryman fm;
    public bool limp;

    public void Awake()
    {
        eid = GetComponent<EnemyIdentifier>();
        sisy = GetComponent<Sisyphus>();
        fm = GetComponent<Ferryman>();
    }

    /// <summary>Takes the damage; at zero health the enemy dies unless it may not.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHurt(GameObject target, Vector3 force, float multiplier, float critMultiplier, Vector3 hurtPos = default, GameObject sourceWeapon = null, bool fromExplosion = false)
    {
        if (eid == null) eid = GetComponent<EnemyIdentifier>();
        health -= multiplier;
        eid.health = health;
        if (health <= 0f && !dontDie) HandleDeath(target, force, fromExplosion, multiplier);
    }

    public void HandleDeath(GameObject target, Vector3 force, bool fromExplosion, float multiplier)
    {
        if (eid == null) eid = GetComponent<EnemyIdentifier>();
        limp = true;
        health = Math.Min(health, 0f);
        eid.Death();
    }
}

public class EnemyTracker : MonoSingleton<EnemyTracker>
{
    public List<EnemyIdentifier> enemies = new();

    /// <summary>What each spawned enemy was made from (its prefab), by the enemy's instance id.</summary>
    public Dictionary<int, GameObject> spawnedEnemies = new();

    public void AddEnemy(EnemyIdentifier eid)
    {
        if (!enemies.Contains(eid)) enemies.Add(eid);
        spawnedEnemies[eid.GetInstanceID()] = eid.gameObject;
    }
}

public class EnemySimplifier : MonoBehaviour { }

/// <summary>The Very Cancerous Rodent's warping of the screen around it.</summary>
public class ScreenDistortionField : MonoBehaviour { }

public class DoubleRender : MonoBehaviour
{
    public Material radiantMat = new((Shader)null);
}

public class GroundCheckEnemy : MonoBehaviour
{
    public List<Collider> toIgnore = new();
}

public class BossHealthBar : MonoBehaviour
{
    public bool secondaryBar;
    public Color secondaryBarColor = Color.white;
    public bool barVisible;
    public string bossName;

    public void Awake()
    {
        var eid = GetComponent<EnemyIdentifier>();
        bossName = eid?.overrideFullName ?? eid?.enemyType.ToString();
        barVisible = true;
    }

    public void SetSecondaryBarColor(Color color) => secondaryBarColor = color;
    public void DisappearBar() => barVisible = false;
}

/// <summary>A target an enemy aims at.</summary>
public class EnemyTarget
{
    public Transform targetTransform;

    public static EnemyTarget TrackPlayer() => new() { targetTransform = NewMovement.Instance?.transform };

    public Vector3 GetNavPoint() => targetTransform != null ? targetTransform.position : Vector3.zero;
}

public class Drone : MonoBehaviour
{
    public bool enraged;
    public bool semiStationary;
    public Vector3 lastDodge;
    public bool targeting;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Enrage() => enraged = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dodge(Vector3 direction)
    {
        lastDodge = direction;
        transform.position += direction.normalized * 5f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessTargeting() => targeting = true;
}

public class V2 : MonoBehaviour
{
    public bool bossVersion = true;
    public bool dontDie;
    public bool enraged;
    public string enrageName;
    public bool escaping;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (bossVersion) GetComponent<EnemyIdentifier>()?.BossBar(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Enrage(string enrageName)
    {
        enraged = true;
        this.enrageName = enrageName;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BeginEscape() => escaping = true;
}

public class Power : MonoBehaviour
{
    public Animator anim;
    public EnemyIdentifier eid;
    public Rigidbody rb;
    public Enemy mach;
    public LayerMask environmentMask;
    public EnemySimplifier[] ensims;
    public AudioSource aud;
    public float voicePitch = -1f;
    public Vector3 originalPosition;
    public GameObject stabEffect;
    public ParticleSystem stabParticle;
    public TrailRenderer stabTrail;
    public AudioSource stabAudio;
    public Transform physicsArm;
    public bool dying;
    public bool enraged;
    public bool juggled;
    public int teleports;
    public float sinceLastVision;
    public ULTRAKILL.Enemy.Vision vision = new();
    public ULTRAKILL.Enemy.TargetQuery targetQuery = new();
    public ULTRAKILL.Enemy.TargetData lastTargetData;
    public ULTRAKILL.Enemy.TargetHandle targetHandle;

    /// <summary>Gathers its parts and makes a physics arm of its own.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        anim = GetComponent<Animator>();
        eid = GetComponent<EnemyIdentifier>();
        rb = GetComponent<Rigidbody>();
        mach = GetComponent<Enemy>();
        aud = GetComponent<AudioSource>();
        if (voicePitch == -1f) voicePitch = 1f;
        if (physicsArm == null)
        {
            physicsArm = new GameObject("PowerPhysicsArm").transform;
            physicsArm.SetParent(transform);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnrageNow() => enraged = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void JuggleStart() => juggled = true;

    public void JuggleStop(bool hurt = false) => juggled = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate() => sinceLastVision += Time.fixedDeltaTime;

    /// <summary>Teleports next to the player.</summary>
    public void Teleport(bool closeRange = false, bool longrange = false, bool firstTime = false, bool horizontal = false, bool vertical = false, bool forceTeleport = false)
    {
        teleports++;
        var player = NewMovement.Instance;
        if (player != null) transform.position = player.transform.position + (closeRange ? 5f : 15f) * Vector3.forward;
    }
}

public class Sisyphus : MonoBehaviour
{
    public enum AttackType { OverheadSlam, SlamBoulder }

    public Collider col;
    public bool inAction;
    public bool swinging;
    public bool jumpOnSpawn;
    public AttackType m_AttackType;
    public Transform m_StartPose;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        col = GetComponent<Collider>();
        if (m_StartPose == null)
        {
            m_StartPose = new GameObject("StartPose").transform;
            m_StartPose.SetParent(transform, false);
        }
    }

    /// <summary>Landing on an enemy kills it.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FallKillEnemy(EnemyIdentifier eid)
    {
        eid.hitter = "enemy";
        eid.GetComponent<Enemy>()?.GetHurt(gameObject, Vector3.down, 999f, 0f);
    }
}

public class Minotaur : MonoBehaviour { }
public class Ferryman : MonoBehaviour
{
    public bool inAction;
    public bool lightningOnly;
}
public class MaliciousFace : MonoBehaviour { }
public class Idol : MonoBehaviour
{
    public EnemyIdentifier overrideTarget;
}

public class Guttertank : MonoBehaviour
{
    public bool started;
    public void Start() => started = true;
}

public class MirrorReaper : MonoBehaviour
{
    public bool dying;
    public int teleports;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Death() => dying = true;

    /// <summary>Teleports to a point.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Teleport(Vector3 point)
    {
        teleports++;
        transform.position = point;
    }

    /// <summary>Teleports behind the player.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Teleport()
    {
        var player = NewMovement.Instance;
        Teleport(player != null ? player.transform.position - 10f * player.transform.forward : transform.position);
    }
}

public class CancerousRodent : MonoBehaviour
{
    public Enemy enemy;

    /// <summary>The end of its death: the body is left behind.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeathEnd()
    {
        if (enemy.musicRequested) MonoSingleton<MusicManager>.Instance.PlayCleanMusic();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        if (enemy != null && enemy.musicRequested) MonoSingleton<MusicManager>.Instance?.PlayCleanMusic();
    }
}

public class SwordsMachine : MonoBehaviour
{
    public EnemyIdentifier eid;
    public GameObject teleportEffect;
    public Transform secondPhasePosTarget;
    public CheckPoint cpToReset;
    public bool inAction;
    public bool inSemiAction;

    public void Awake() => eid = GetComponent<EnemyIdentifier>();

    /// <summary>Leaves for its second phase: it turns up at the second phase's spot.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TeleportAway()
    {
        GetComponent<BossHealthBar>()?.DisappearBar();
        if (teleportEffect != null) teleportEffect.SetActive(true);
        gameObject.SetActive(false);
        transform.position = secondPhasePosTarget.position;
        transform.parent = secondPhasePosTarget;
        gameObject.SetActive(true);
        if (cpToReset != null) cpToReset.UpdateRooms();
    }
}

public class StatueBoss : MonoBehaviour
{
    public bool inAction;
    public Vector3 targetPlanePos;
    public string lastAttack;

    /// <summary>Dashes at the target.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Tackle()
    {
        inAction = true;
        lastAttack = "Tackle";
        transform.position = Vector3.MoveTowards(transform.position, targetPlanePos, 10f);
    }

    public void Throw() => lastAttack = "Throw";
    public void Stomp() => lastAttack = "Stomp";
}

public class StatueFake : MonoBehaviour
{
    public Animator anim;
    public bool quickSpawn;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        if (anim == null) anim = GetComponent<Animator>() ?? gameObject.AddComponent<Animator>();
        if (quickSpawn) anim.speed = 1.5f;
    }
}

/// <summary>A wave that travels along the ground, crossing portals as links.</summary>
public class GroundWave : MonoBehaviour
{
    public bool isTraversingLink;
    public bool hasCrossed;
    public Vector3 traversalVelocity;
    public float postTeleportDistance;
    public Rigidbody rb;
    public NavMeshAgent nma;
    public EnemyTarget target;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FixedUpdate()
    {
        if (!isTraversingLink)
        {
            if (nma != null && nma.enabled && target != null) nma.SetDestination(target.GetNavPoint());
            return;
        }
        transform.position += traversalVelocity * Time.fixedDeltaTime;
        if (hasCrossed) postTeleportDistance += (traversalVelocity * Time.fixedDeltaTime).magnitude;
    }
}

public class PhysicalShockwave : MonoBehaviour
{
    public EnemyType enemyType;
    public List<GameObject> portalReplicas = new();

    /// <summary>Copies the shockwave through the portals in the level.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreatePortalReplicas()
    {
        foreach (var portal in FindObjectsByType<ULTRAKILL.Portal.Portal>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            var replica = new GameObject(name + " Replica");
            replica.transform.position = portal.exit != null ? portal.exit.position : portal.transform.position;
            portalReplicas.Add(replica);
        }
    }
}

/// <summary>An enemy the Deathcatcher keeps, to bring back as a puppet.</summary>
public class CaughtEnemy
{
    public EnemyIdentifier original;
    public GameObject spawnedEnemy;
    public Vector3 position;
    public Quaternion rotation;
    public GameObject puppet;

    public CaughtEnemy(EnemyIdentifier original, GameObject spawnedEnemy)
    {
        this.original = original;
        this.spawnedEnemy = spawnedEnemy;
        position = original.transform.position;
        rotation = original.transform.rotation;
    }

    /// <summary>A new puppet stands where the enemy was caught.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePuppet(GameObject newPuppet)
    {
        puppet = newPuppet;
        newPuppet.transform.position = position;
        var eid = newPuppet.GetComponentInChildren<EnemyIdentifier>(true);
        if (eid != null) eid.puppet = true;
    }

    public override bool Equals(object obj) => obj is CaughtEnemy other && other.original == original;
    public override int GetHashCode() => original == null ? 0 : original.GetInstanceID();
}

/// <summary>Catches the enemies that die while it lives and brings them back as puppets.</summary>
public class Deathcatcher : MonoBehaviour
{
    public bool canRespawnIdols;
    public List<CaughtEnemy> deadCaughtEnemies = new();
    public float respawnCooldown = 3f;
    private float cooldown;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnemyDeath(EnemyIdentifier eid)
    {
        if (!canRespawnIdols && eid.enemyType == EnemyType.Idol) return;
        var tracker = MonoSingleton<EnemyTracker>.Instance;
        if (tracker == null || !tracker.spawnedEnemies.TryGetValue(eid.GetInstanceID(), out var spawnedEnemy)) return;
        var caught = new CaughtEnemy(eid, spawnedEnemy);
        if (!deadCaughtEnemies.Contains(caught)) deadCaughtEnemies.Add(caught);
    }

    public void Update()
    {
        cooldown += Time.deltaTime;
        if (cooldown < respawnCooldown) return;
        cooldown = 0f;
        RespawnPuppets();
    }

    /// <summary>Each caught enemy comes back as a puppet copy of the enemy.</summary>
    public void RespawnPuppets()
    {
        foreach (var caught in deadCaughtEnemies.ToArray())
        {
            if (caught.original == null) continue;
            GameObject puppet = Instantiate(caught.original.gameObject, caught.position, caught.rotation, caught.original.transform.parent);
            var eid = puppet.GetComponentInChildren<EnemyIdentifier>(true);
            eid.dead = false;
            eid.health = caught.original.GetComponent<Enemy>()?.originalHealth ?? 10f;
            caught.UpdatePuppet(puppet);
            deadCaughtEnemies.Remove(caught);
        }
    }
}

public class VirtueInsignia : MonoBehaviour
{
    public EnemyTarget target;
    public Enemy parentEnemy;
    public bool hadParent;
    public bool noTracking;
    public float windUpSpeedMultiplier = 1f;
    public float explosionLength = 1f;
    public float damage = 30f;
}

public class ContinuousBeam : MonoBehaviour
{
    public float damage = 30f;
    public bool canHitEnemy = true;
    public EnemyType safeEnemyType;
}
