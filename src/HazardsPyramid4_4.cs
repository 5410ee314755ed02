/*
 * Every cooldownMax seconds, drops a virtue beam 2.5 units above the player's current position,
 * aimed along this object's up axis, using the shared creator from Hazards4_4. Unlike the arena
 * hazards, this timer never pauses.
 */
using UnityEngine;
using UnityEngine.AI;
using static BillionNemesis.Func.EnemyFuncs;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.ObjectActivatorFuncs;
using static BillionNemesis.Func.ObjectFuncs;
namespace BillionNemesis
{
    public class HazardsPyramid4_4 : MonoBehaviour
    {
        public float cooldown = 0.5f;
        public float cooldownMax = 1f;

        public Enemy v2;

        public float difficultySpeedModifier = 1f;

        public void Start()
        {
            StartDifficulty();
        }

        public void StartDifficulty()
        {
            var difficultyPref = MonoSingleton<PrefsManager>.Instance.GetInt("difficulty", 0);
            difficultySpeedModifier = GetDifficultyModifier(difficultyPref);
            // Uses the same difficulty table as the arena. At difficulty 0 the interval is 1 / 0.4
            // = 2.5 s, and the first beam comes after 1.25 s.
            cooldownMax /= difficultySpeedModifier;
            cooldown = 0.5f * cooldownMax;
        }

        public static float GetDifficultyModifier(int difficulty)
        {
            return difficulty switch
            {
                4 => 1f,
                3 => 0.8f,
                2 => 0.7f,
                1 => 0.5f,
                0 => 0.4f,
                _ => 1.1f
            };
        }

        public void Update()
        {
            cooldown += Time.deltaTime;

            if (cooldown < cooldownMax) return;
            cooldown = 0f;

            // The player's position is read at the moment of firing, so the beam marks where the
            // player stood, not where they are heading.
            var playerPos = MonoSingleton<NewMovement>.Instance.transform.position + 2.5f * Vector3.up;
            Hazards4_4.VirtueBeamCreate(1f, 0.5f, 2f, playerPos, playerPos + transform.up, v2, 0.25f);
        }
    }
}
