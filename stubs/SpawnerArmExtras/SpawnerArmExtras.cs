// Stand-in for the maker's companion spawner mod (SpawnerArmExtras): its prefab table, its custom
// enemies' settings components, and the helpers the plug-in calls. Its prefabs come from its own
// asset bundles, which are not on this machine, so the table starts empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SpawnerArmExtras
{
    public static class Plugin
    {
        /// <summary>Put between a spawned custom enemy's name and "(Clone)".</summary>
        public const string SpawnedStrictName = " SpawnerArmStrict";
    }

    public static class EnemyAssets
    {
        public static Dictionary<string, GameObject> Prefabs = new();
    }

    public enum AltarColor { Blue, Red, Green, White }
    public enum RealType { None }
    public enum PuppetOffset { None }

    public static class Util
    {
        /// <summary>Colours the altar and gives the skull type it takes.</summary>
        public static ItemType RecolorAltar(AltarColor color, Transform altar, bool hasSkull)
        {
            Color tint = color switch { AltarColor.Red => Color.red, AltarColor.Green => Color.green, AltarColor.White => Color.white, _ => Color.blue };
            foreach (var renderer in altar.GetComponentsInChildren<Renderer>(true))
                foreach (var material in renderer.materials) material.color = tint;
            return Enum.TryParse("Skull" + color, out ItemType type) ? type : ItemType.SkullBlue;
        }

        /// <summary>Sets the alpha of the glass of an enemy case.</summary>
        public static void SetCaseGlassTransparency(Transform caseTransform, float alpha)
        {
            foreach (var renderer in caseTransform.GetComponentsInChildren<Renderer>(true).Where(r => r.name.Contains("Glass")))
                foreach (var material in renderer.materials)
                {
                    Color c = material.color;
                    material.color = new Color(c.r, c.g, c.b, alpha);
                }
        }
    }

    /// <summary>Puts an object on the given layer once it has started.</summary>
    public class OutdoorsDelayed : MonoBehaviour
    {
        public int layer;

        public void Start()
        {
            foreach (var t in GetComponentsInChildren<Transform>(true))
                if (LayerMask.LayerToName(t.gameObject.layer) == "Environment") t.gameObject.layer = layer;
        }
    }

    public class DontIdol : MonoBehaviour { }
    public class DontOverwriteHealth : MonoBehaviour { }
    public class MinotaurNoSlowdown : MonoBehaviour { }

    public class IdolTargetLimiter : MonoBehaviour
    {
        public bool dontChangeTarget;
        public bool onlyChangeTargetWhenDead;
        public EnemyType[] excludedEnemyTypes = Array.Empty<EnemyType>();
        public EnemyType[] includedEnemyTypes = Array.Empty<EnemyType>();
        public RealType[] excludedRealTypes = Array.Empty<RealType>();
        public RealType[] includedRealTypes = Array.Empty<RealType>();
    }

    public class FuchsiaSetValues : MonoBehaviour
    {
        public float cycleOffsetTime;
        public float lasersRotation;
        public bool pushForceFollowsRotation;
        public int laserEnvironmentMask;
    }

    public class ShockwaveShufflerSetValues : MonoBehaviour
    {
        public float cooldown;
        public float cooldownOffset;
        public float shockwaveSpeed;
        public float shockwaveMaxSize;
        public float shockwaveHeightMultiplier = 1f;
    }

    public class PuppeteerSetValues : MonoBehaviour
    {
        public bool killPuppetsOnDeath;
        public float cooldownMultiplier = 1f;
        public PuppetOffset puppetOffsetType;
        public float puppetOffsetDistance;
    }

    public class ScorchSetValues : MonoBehaviour
    {
        public float lavaMinDistance;
        public Vector3 lavaPositionOffset;
        public int lavaRenderQueue;
    }

    public class QuaternionSetValues : MonoBehaviour
    {
        public float laserPillarDistance;
        public bool laserPillarUseArea;
        public Vector3 laserPillarAreaCenter;
        public float laserPillarAreaRadius;
        public GameObject[] laserPillarRequireAnyActive = Array.Empty<GameObject>();
    }

    public class AbsorbsmachineSetValues : MonoBehaviour
    {
        public float whiteHoleReachTime;
        public Vector3 whiteHoleRelativePosition;
    }

    /// <summary>The Phaser's attack: blue beams fired along a wall after a wind-up.</summary>
    public static class PhaserSpawned
    {
        /// <summary>How fast the custom enemies act at a difficulty (4, the hardest, is 1).</summary>
        public static float GetDifficultyModifier(int difficulty) => difficulty switch { >= 4 => 1f, 3 => 0.85f, 2 => 0.7f, 1 => 0.55f, _ => 0.4f };

        public static IEnumerator ShootBlueBeamsCoroutine(float windUp, Vector3 position, Vector3 up, float spacing, float speedModifier)
        {
            yield return new WaitForSeconds(windUp);
            for (int i = -2; i <= 2; i++)
            {
                var beam = new GameObject("BlueBeam");
                beam.transform.position = position + i * spacing * Vector3.Cross(up, Vector3.forward).normalized;
                beam.transform.up = up;
            }
        }
    }

    /// <summary>The Flanger's attack: an orange beam fired from a point.</summary>
    public static class FlangerSpawned
    {
        public static GameObject ShootOrangeBeam(Vector3 position, float speedModifier)
        {
            var beam = new GameObject("OrangeBeam");
            beam.transform.position = position;
            return beam;
        }
    }
}
