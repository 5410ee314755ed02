// Stand-in for the host game's assembly: singletons, the game's scene load (which builds what
// every level has: the player, the stats manager with the level's number and the managers),
// the player, the managers and the game's extension methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each MonoSingleton&lt;T&gt; caches one instance, which MakeCurrent sets and which Instance
/// otherwise fills with the first loaded T it finds, inactive ones included. SceneHelper's static
/// constructor registers its scene-file names with Addressables.sceneNames and
/// GameLevel.BuildCommon with SceneManager.commonContents; LoadScene sets CurrentLevelNumber before
/// loading, and BuildCommon reads it. BuildCommon creates a PrefsManager kept across loads when
/// none is found, and stops for a level number of 0 or an inactive scene; otherwise it builds the
/// controller with its managers, the tagged player with its camera, and the rank text.
/// GameExtensions keeps each Rigidbody's gravity in a static dictionary, falling back to
/// Physics.gravity.
/// </summary>
public abstract class MonoSingleton : MonoBehaviour
{
    public virtual void MakeCurrent() { }
}

public abstract class MonoSingleton<T> : MonoSingleton where T : MonoSingleton<T>
{
    private static T instance;

    /// <summary>The current instance, found among the loaded objects when none was made current.</summary>
    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).FirstOrDefault();
            return instance == null ? null : instance;
        }
    }

    public override void MakeCurrent() => instance = (T)this;
}

/// <summary>The game's scene loading and the current level.</summary>
public static class SceneHelper
{
    /// <summary>The layers' level counts (0 to 9), which number the levels: 0-1 is 1, 1-1 is 6.</summary>
    private static readonly int[] levelsInLayer = { 5, 4, 4, 2, 4, 4, 2, 4, 4, 2 };

    /// <summary>Scene files that are stored under another name than the level's.</summary>
    private static readonly Dictionary<string, string> sceneFiles = new()
    {
        ["Level P-1"] = "005a4f2ce549277458596ee0f0d6e88c",
        ["Level P-2"] = "1f290c2101e628540bf9c6d1d2140750",
        ["Level P-3"] = "HELLO",
    };

    static SceneHelper()
    {
        foreach (var pair in sceneFiles) UnityEngine.AddressableAssets.Addressables.sceneNames[pair.Key] = pair.Value;
        SceneManager.commonContents.Add(GameLevel.BuildCommon);
    }

    public static string CurrentScene { get; private set; }
    public static string PendingScene { get; private set; }
    public static int CurrentLevelNumber { get; private set; }
    public static bool IsPlayingCustom { get; set; }

    /// <summary>The level number of a level's name: "Level 1-4" is 9, "Level 0-E" is 100, "Level P-2" is 667.</summary>
    public static int GetLevelNumber(string levelName)
    {
        if (levelName == null || !levelName.StartsWith("Level ") || levelName.Length < 9) return 0;
        char layer = levelName[6];
        char level = levelName[8];
        if (layer == 'P') return 665 + (level - '0');
        if (level == 'E') return 100 + (layer - '0');
        if (!char.IsDigit(layer) || !char.IsDigit(level)) return 0;
        return levelsInLayer.Take(layer - '0').Sum() + (level - '0');
    }

    /// <summary>Loads a scene as the game does: the pending scene is known while it loads, and the
    /// current scene and level number are set before the scene's events are raised.</summary>
    public static void LoadScene(string sceneName)
    {
        PendingScene = sceneName;
        CurrentLevelNumber = GetLevelNumber(sceneName);
        CurrentScene = sceneFiles.TryGetValue(sceneName, out var file) ? file : sceneName;
        try
        {
            SceneManager.LoadScene(CurrentScene);
        }
        finally
        {
            PendingScene = null;
        }
    }
}

/// <summary>What every level of the game has.</summary>
internal static class GameLevel
{
    internal static void BuildCommon(Scene scene)
    {
        // The preferences live as long as the game runs.
        if (MonoSingleton<PrefsManager>.Instance == null)
        {
            var prefs = new GameObject("PrefsManager");
            UnityEngine.Object.DontDestroyOnLoad(prefs);
            prefs.AddComponent<PrefsManager>();
        }

        int levelNumber = SceneHelper.CurrentLevelNumber;
        if (levelNumber == 0 || SceneManager.GetActiveScene() != scene) return;

        var controller = new GameObject("GameController");
        var stats = controller.AddComponent<StatsManager>();
        stats.levelNumber = levelNumber;
        stats.MakeCurrent();
        controller.AddComponent<MusicManager>();
        controller.AddComponent<TimeController>();
        controller.AddComponent<PlayerTracker>();
        controller.AddComponent<ChallengeManager>();
        controller.AddComponent<EnemyTracker>();
        controller.AddComponent<BloodsplatterManager>();
        controller.AddComponent<DefaultReferenceManager>();
        controller.AddComponent<AssistController>();
        stats.asscon = AssistController.Instance;

        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        var movement = player.AddComponent<NewMovement>();
        var cameraObject = new GameObject("Main Camera");
        cameraObject.transform.SetParent(player.transform, false);
        var camera = cameraObject.AddComponent<Camera>();
        movement.cc = cameraObject.AddComponent<CameraController>();
        movement.cc.cam = camera;
        movement.rb = player.GetComponent<Rigidbody>();
        movement.gc = player.AddComponent<GroundCheck>();
        movement.MakeCurrent();

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<StyleHUD>();
        var finalRank = new GameObject("FinalRank");
        finalRank.transform.SetParent(canvas.transform, false);
        stats.fr = finalRank.AddComponent<FinalRank>();
        var rankBackground = new GameObject("Rank");
        rankBackground.transform.SetParent(finalRank.transform, false);
        rankBackground.AddComponent<UnityEngine.UI.Image>();
        var totalRank = new GameObject("Text");
        totalRank.transform.SetParent(rankBackground.transform, false);
        stats.fr.totalRank = totalRank.AddComponent<TextMeshProUGUI>();
    }
}

public enum PlayerType { FPS, Platformer }

public class PlayerTracker : MonoSingleton<PlayerTracker>
{
    public PlayerType playerType = PlayerType.FPS;
    public Transform GetPlayer() => NewMovement.Instance?.transform;
}

public class GroundCheck : MonoBehaviour
{
    public bool heavyFall;
}

public class NewMovement : MonoSingleton<NewMovement>
{
    public CameraController cc;
    public Rigidbody rb;
    public GroundCheck gc;
    public int hp = 100;
    public bool dead;
    public int sameCheckpointRestarts;
    public bool activated = true;

    /// <summary>Changes the direction of the player's gravity.</summary>
    public void SwitchGravity(Vector3 newGravity, bool instant = false, bool transformCamera = true)
    {
        rb.SetCustomGravity(newGravity);
        rb.SetCustomGravityMode(true);
        if (transformCamera) cc.gravityVec = newGravity.normalized;
    }

    /// <summary>Brings the player back to life at full health.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Respawn()
    {
        hp = 100;
        dead = false;
        rb.velocity = Vector3.zero;
    }

    public void GetHealth(int health, bool silent, bool fromExplosion = false, bool bloodsplatter = true) => hp = Math.Min(100, hp + health);
    public void ActivatePlayer() => activated = true;
}

public class CameraController : MonoSingleton<CameraController>
{
    public Camera cam;
    public bool activated = true;
    public Quaternion gravityRotation = Quaternion.identity;
    public Vector3 gravityVec = Vector3.down;
    public Quaternion rotationOffset = Quaternion.identity;
    public float transitionRotationZ;
    public float transitionRotationZSmooth;
    public float tiltRotationZ;
    public float tiltRotationZSmooth;
    public float rotationX;
    public float rotationY;
    public float cameraShaking;

    public void ResetCamera(float degreesY, float degreesX = 0f)
    {
        rotationY = degreesY;
        rotationX = degreesX;
    }

    public void ApplyRotations(bool applyToCamera = true) => transform.localRotation = Quaternion.Euler(rotationX, rotationY, 0f);
    public void Transform(Matrix4x4 matrix, Vector3 gravity) => gravityVec = gravity.normalized;
    public void StopShake() => cameraShaking = 0f;
}

/// <summary>The player of the game's platformer sections, with its own camera.</summary>
public class PlatformerMovement : MonoSingleton<PlatformerMovement>
{
    public Rigidbody rb;
    public Transform playerModel;
    public Transform cameraTarget;
    public float cameraRotationY;
    public bool dead;

    public void ResetCamera(float degreesY, float degreesX = 0f) => cameraRotationY = degreesY;
    public void SnapCamera()
    {
        if (cameraTarget == null) return;
        cameraTarget.position = transform.position;
        cameraTarget.rotation = Quaternion.Euler(0f, cameraRotationY, 0f);
    }
    public void Respawn() => dead = false;
}

public class CrateCounter : MonoSingleton<CrateCounter>
{
    public int savedCrates;
    public int unsavedCrates;
    public void SaveStuff() => savedCrates += unsavedCrates;
    public void ResetUnsavedStuff() => unsavedCrates = 0;
}

public class StyleHUD : MonoSingleton<StyleHUD>
{
    public float currentMeter;
}

public class BloodsplatterManager : MonoSingleton<BloodsplatterManager>
{
    public int savedStains;
    public void SaveBloodstains() => savedStains++;
}

public class ChallengeManager : MonoSingleton<ChallengeManager>
{
    public bool challengeFailed;
    public bool challengeDone;
    public void ChallengeDone() => challengeDone = !challengeFailed;
}

public class TimeController : MonoSingleton<TimeController>
{
    public float timeScaleModifier = 1f;
    public float slowDown;
    public void SlowDown(float amount) => slowDown = amount;
}

public class AssistController : MonoSingleton<AssistController>
{
    public bool cheatsEnabled;
}

public class PrefsManager : MonoSingleton<PrefsManager>
{
    private static readonly Dictionary<string, object> prefs = new();

    public int GetInt(string key, int fallback = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : fallback;
    public void SetInt(string key, int value) => prefs[key] = value;
}

public class OptionsManager : MonoSingleton<OptionsManager>
{
    public static bool forceRadiance;
}

public class GunControl : MonoSingleton<GunControl> { }

public class WeaponWheel : MonoSingleton<WeaponWheel>
{
    public bool started;
    public void Start() => started = true;
}

/// <summary>The game's references to shared effects.</summary>
public class DefaultReferenceManager : MonoSingleton<DefaultReferenceManager>
{
    public GameObject unparryableFlash;
    public GameObject radianceEffect;

    public void Awake()
    {
        unparryableFlash = Effect("UnparryableFlash");
        radianceEffect = Effect("RadianceEffect");
    }

    private static GameObject Effect(string name) =>
        UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<GameObject>($"Assets/Particles/{name}.prefab").WaitForCompletion();
}

public enum LMD { Environment }

public static class LayerMaskDefaults
{
    /// <summary>The environment layers.</summary>
    public static LayerMask Get(LMD mask) => LayerMask.GetMask("Environment", "Outdoors");
}

/// <summary>The game's extension methods.</summary>
public static class GameExtensions
{
    private static readonly Dictionary<Rigidbody, (bool custom, Vector3 gravity)> gravities = new();

    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component =>
        gameObject.TryGetComponent(out T component) ? component : gameObject.AddComponent<T>();

    public static T GetOrAddComponent<T>(this Component component) where T : Component => component.gameObject.GetOrAddComponent<T>();

    public static float GetPitch(this AudioSource source) => source.pitch;
    public static void SetPitch(this AudioSource source, float pitch) => source.pitch = pitch;
    public static void SetSpatialBlend(this AudioSource source, float blend) => source.spatialBlend = blend;

    public static Color AlphaMultiplied(this Color color, float multiplier) => new(color.r, color.g, color.b, color.a * multiplier);

    public static void SetCustomGravityMode(this Rigidbody rb, bool useCustomGravity) =>
        gravities[rb] = (useCustomGravity, GetGravityVector(rb));

    public static void SetCustomGravity(this Rigidbody rb, Vector3 gravity) =>
        gravities[rb] = (gravities.TryGetValue(rb, out var g) && g.custom, gravity);

    public static Vector3 GetGravityVector(this Rigidbody rb) =>
        gravities.TryGetValue(rb, out var g) ? g.gravity : Physics.gravity;
}
