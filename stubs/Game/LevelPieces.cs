// Stand-in for the host game's assembly: the level pieces the level patches look up or add
// (hazards, glass, jump pads, followers, spinners, fog, water, music switches, challenges and the
// level-name display). Plain holders of the values the patches set, with the movement they drive.
using System;
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    public AffectedSubjects affected = AffectedSubjects.All;
    public bool enemyAffected = true;
    public bool enemiesCanDodge;
    public float damage = 999f;
    public Vector3 respawnTarget;
    public EnemyType[] unaffectedEnemyTypes = Array.Empty<EnemyType>();
}

public class Piston : MonoBehaviour { }
public class SubDoor : MonoBehaviour { }
public class DoorOpener : MonoBehaviour { }
public class Flammable : MonoBehaviour { }
public class AnimatedTexture : MonoBehaviour { }

public class Glass : MonoBehaviour
{
    public bool broken;
}

public class JumpPad : MonoBehaviour
{
    public float force = 90f;
    public bool ignoreSlam;
    public bool forceDirection;
}

public class Water : MonoBehaviour
{
    public Color clr = new(0f, 0.5f, 1f, 0.5f);
}

/// <summary>Sets the scene's fog colour when it turns on.</summary>
public class FogEnabler : MonoBehaviour
{
    public Color fogColor = Color.gray;
    public void OnEnable() => RenderSettings.fogColor = fogColor;
}

/// <summary>Turns about its own axes by speed degrees a second.</summary>
public class RotateOverTime : MonoBehaviour
{
    public float speed = 10f;
    public Vector3 axis = Vector3.up;
    public void Update() => transform.Rotate(axis * (speed * Time.deltaTime));
}

public class Spin : MonoBehaviour
{
    public Vector3 spinDirection = Vector3.up;
    public float speed = 10f;
    public bool difficultyVariance;
    public void Update() => transform.Rotate(spinDirection.normalized * (speed * Time.deltaTime));
}

/// <summary>Keeps to a target's position on the chosen axes.</summary>
public class Follow : MonoBehaviour
{
    public Transform target;
    public bool followX = true;
    public bool followY = true;
    public bool followZ = true;
    public bool mimicRotation = true;
    public bool destroyIfNoTarget;

    public void Update()
    {
        if (target == null)
        {
            if (destroyIfNoTarget) Destroy(gameObject);
            return;
        }
        Vector3 p = transform.position;
        Vector3 t = target.position;
        transform.position = new Vector3(followX ? t.x : p.x, followY ? t.y : p.y, followZ ? t.z : p.z);
        if (mimicRotation) transform.rotation = target.rotation;
    }
}

public class AlwaysLookAtCamera : MonoBehaviour
{
    public bool useYAxis = true;
    public Vector3 rotationOffset;

    public void LateUpdate()
    {
        Transform player = NewMovement.Instance?.transform;
        if (player == null) return;
        Vector3 target = useYAxis ? player.position : new Vector3(player.position.x, transform.position.y, player.position.z);
        transform.LookAt(target);
        transform.Rotate(rotationOffset);
    }
}

/// <summary>Turns its objects on when it is destroyed.</summary>
public class EventOnDestroy : MonoBehaviour
{
    public GameObject[] stuff = Array.Empty<GameObject>();

    public void OnDestroy()
    {
        foreach (var go in stuff ?? Array.Empty<GameObject>())
            if (go != null) go.SetActive(true);
    }
}

public enum ChallengeType { Basic }

/// <summary>Fails the level's challenge when the player enters it (or, with checkForNoEnemies,
/// while enemies are still alive).</summary>
public class ChallengeTrigger : MonoBehaviour
{
    public ChallengeType type;
    public bool checkForNoEnemies;
    public bool colliderless;
    public bool disableOnExit;
    public bool evenIfPlayerDead;

    public void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        if (checkForNoEnemies && MonoSingleton<EnemyTracker>.Instance?.enemies.Count == 0) return;
        var challenge = MonoSingleton<ChallengeManager>.Instance;
        if (challenge != null) challenge.challengeFailed = true;
    }
}

/// <summary>Fades the level's music out while the player is inside it.</summary>
public class MusicFadeOut : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        var music = MonoSingleton<MusicManager>.Instance;
        if (music != null && other.CompareTag("Player")) music.volume = 0f;
    }
}

/// <summary>Stops the level's music when it turns on.</summary>
public class MusicDeactivator : MonoBehaviour
{
    public bool forceOff;
    public bool oneTime;
    public bool activated;

    public void OnEnable()
    {
        if (oneTime && activated) return;
        activated = true;
        var music = MonoSingleton<MusicManager>.Instance;
        if (music == null) return;
        music.off = true;
        if (forceOff) music.forcedOff = true;
    }
}

/// <summary>Shows a layer and level name on the screen a moment after it turns on.</summary>
public class LevelNameActivator : MonoBehaviour
{
    public float delay;
    public bool customName;
    public string layerName = "";
    public string levelName = "";

    public void OnEnable() => Invoke("ShowName", delay);

    public void ShowName()
    {
        string text = customName ? layerName + levelName : GetMissionName.GetMission(SceneHelper.CurrentLevelNumber);
        HudMessageReceiver.Instance?.SendHudMessage(text);
    }
}
