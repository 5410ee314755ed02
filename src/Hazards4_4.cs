/*
 * Runs a cycling arena hazard sequence. Update fills a cooldown, and each time it is full it picks
 * the next hazard type and starts that hazard's coroutine. Start must scale timing by the
 * difficulty setting before building the laser wall and the lava, because their movers take the
 * speed modifier when they are created. Each hazard coroutine sets doingHazard while it runs,
 * which pauses the cooldown, and most clear it before their cleanup ends, so the next timer starts
 * during teardown. Selection draws from a pool without repeats and refills the pool once it is
 * empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using static BillionNemesis.Func.EnemyFuncs;
using static BillionNemesis.Func.GeneralFuncs;
using static BillionNemesis.Func.ObjectActivatorFuncs;
using static BillionNemesis.Func.ObjectFuncs;
namespace BillionNemesis
{
    public class Hazards4_4 : MonoBehaviour
    {
        /// <summary>
        /// Full hazard pool. unusedHazardTypes starts as a copy of this list and is rebuilt from a
        /// fresh copy when it empties; the shown code only ever removes from the copy.
        /// </summary>
        public static readonly List<HazardType> allHazardTypes = new()
        {
            HazardType.LaserWall,
            HazardType.VirtueBeams,
            HazardType.PhaserBlueBeams,
            HazardType.FlangerOrangeBeams,
            HazardType.Lava,
        };

        /// <summary>
        /// Half the arena width. Hazards are placed at plus or minus roomHalf along this object's
        /// right and forward axes, and the laser wall travels 2 * roomHalf.
        /// </summary>
        public float roomHalf = 60f;
        public float cooldown = 1.125f;
        /// <summary>
        /// Seconds between hazards. StartDifficulty divides this by the difficulty modifier:
        /// difficulty 0 gives 2.25 / 0.4 = 5.625 s, and difficulty 4 keeps 2.25 s.
        /// </summary>
        public float cooldownMax = 2.25f;

        public Enemy v2;

        /// <summary>
        /// Every hazard wait is divided by this value and every mover speed is multiplied by it, so
        /// a smaller value slows everything by the same factor.
        /// </summary>
        public float difficultySpeedModifier = 1f;

        /// <summary>
        /// While true, Update stops adding to the cooldown, so no new hazard can be scheduled in
        /// the middle of one.
        /// </summary>
        public bool doingHazard = false;
        public HazardType hazardType = HazardType.None;
        public List<HazardType> unusedHazardTypes = new(allHazardTypes);

        public Transform laserParent;
        public MoveTo laserParentMover;
        public ContinuousBeam[] beams;

        public Transform lava;
        public MoveTo lavaMover;
        public MoveTo lavaUnmover;

        public void Start()
        {
            // StartDifficulty must run first, because both creators pass difficultySpeedModifier
            // into their movers' speed as they build them.
            StartDifficulty();
            CreateLaserWall();
            CreateLava();
        }

        public void StartDifficulty()
        {
            var difficultyPref = MonoSingleton<PrefsManager>.Instance.GetInt("difficulty", 0);
            difficultySpeedModifier = GetDifficultyModifier(difficultyPref);
            cooldownMax /= difficultySpeedModifier;
            // Starts half full, so the first hazard comes after half an interval, for example
            // 2.8125 s at difficulty 0.
            cooldown = 0.5f * cooldownMax;
        }

        public static float GetDifficultyModifier(int difficulty)
        {
            // Lower settings give smaller factors and so longer waits. Any value outside 0 to 4
            // gets 1.1, which is faster than the highest listed setting.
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
            if (!doingHazard) cooldown += Time.deltaTime;

            if (cooldown < cooldownMax) return;
            // Reset before launching. StartCoroutine runs the hazard up to its first yield at
            // once, which sets doingHazard and holds the timer at zero until the hazard clears it.
            cooldown = 0f;

            DoHazard(GetNextHazardType(hazardType));
        }

        public HazardType GetNextHazardType(HazardType lastHazard)
        {
            // The first pick is always the laser wall, and it is only removed from the pool on the
            // following call.
            if (lastHazard == HazardType.None)
            {
                hazardType = HazardType.LaserWall;
                return hazardType;
            }

            // Removing the last hazard before picking prevents an immediate repeat, except right
            // after a refill, when the full list can return the same hazard again.
            unusedHazardTypes.Remove(lastHazard);
            if (unusedHazardTypes.Count == 0) unusedHazardTypes = new(allHazardTypes);

            // The int overload excludes the upper bound, so every remaining index can be drawn.
            int index = UnityEngine.Random.Range(0, unusedHazardTypes.Count);
            hazardType = unusedHazardTypes[index];
            return hazardType;
        }

        public void DoHazard(HazardType hazard)
        {
            StartCoroutine(GetHazardCoroutine(hazard));
        }

        public IEnumerator GetHazardCoroutine(HazardType hazard)
        {
            // Returns null for None or any unlisted type.
            return hazard switch
            {
                HazardType.LaserWall => LaserWallFull(),
                HazardType.VirtueBeams => VirtueBeamsFull(),
                HazardType.PhaserBlueBeams => PhaserBlueBeamsFull(),
                HazardType.FlangerOrangeBeams => FlangerOrangeBeamsFull(),
                HazardType.Lava => LavaFull(),
                _ => null,
            };
        }

        public IEnumerator LaserWallFull()
        {
            doingHazard = true;

            // Random.Range on ints gives -4 to 4, so the wall is shifted sideways by -40 to 40 in
            // steps of 10, which moves where the gap in the laser row lands.
            var randomX = 10f * Random.Range(-4, 5);
            var position = (-roomHalf * transform.forward) + (randomX * transform.right);
            Func.GeneralFuncs.DoFlash(transform.position + position + 20f * transform.up, 25f, 1f);

            yield return new WaitForSeconds(0.50f / difficultySpeedModifier);

            // Reset to the back wall on every run, because the mover left it at the far side the
            // previous time.
            laserParent.localPosition = position;

            laserParent.gameObject.SetActive(true);
            // Lasers are built harmless, and damage is switched on only while the wall is live.
            SetLaserDamage();
            laserParentMover.enabled = true;

            // The mover covers 2 * roomHalf at 24 * modifier units per second, which takes 5 /
            // modifier seconds and matches the 3.25 + 1.75 waits. doingHazard is cleared partway,
            // so the next cooldown runs during the tail of the sweep.
            yield return new WaitForSeconds(3.25f / difficultySpeedModifier);

            doingHazard = false;
            yield return new WaitForSeconds(1.75f / difficultySpeedModifier);

            // Parks the wall so that it neither moves nor hurts and stays hidden until the next
            // run sets it up again.
            laserParentMover.enabled = false;
            SetLaserDamage(0f);
            laserParent.gameObject.SetActive(false);
        }

        public void CreateLaserWall()
        {
            laserParent = new GameObject("LaserParent").transform;
            laserParent.gameObject.SetActive(false);
            laserParent.SetParent(transform);
            // The wall starts at the back edge of the room, on the negative forward side.
            laserParent.localPosition = -roomHalf * transform.forward;
            laserParent.localRotation = Quaternion.identity;

            float offset = 120f;
            var up = 40f * transform.up;
            var oppositeZ = roomHalf * transform.forward;

            // Places a laser every 2.5 units from offset 120 down to -117.5 and skips offsets
            // within 5 of the center. That leaves 91 lasers with one gap, which LaserWallFull
            // shifts sideways.
            while (offset > -120f)
            {
                if (Mathf.Abs(offset) > 5f) LaserWallPlaceLaser(laserParent, transform.position + offset * transform.right - oppositeZ + up);
                offset -= 2.5f;
            }

            // Speed is roomHalf * 2 / 5 * modifier, for example 24 units per second at modifier 1,
            // and the mover moves only along Z.
            laserParentMover = Func.EnemyFuncs.AddMover(laserParent.gameObject, laserParent.transform, roomHalf * 2f / 5f * difficultySpeedModifier);
            laserParentMover.enabled = false;
            laserParentMover.MoveXYZ(false, false, true);
            // Only the Z target matters because X and Y movement is off. The target is this
            // object's z plus the forward-scaled half width, which is the opposite wall.
            laserParentMover.TargetXYZ(0f, 0f, transform.position.z + oppositeZ.z);

            // Cached with inactive children included, because the parent is still inactive at this
            // point. SetLaserDamage works on this array.
            beams = laserParent.GetComponentsInChildren<ContinuousBeam>(true);
        }

        public void LaserWallPlaceLaser(Transform laserParent, Vector3 position)
        {
            var spawnPillarBeam = Instantiate(LevelAssets.Objects["BrainBeam"], position, Quaternion.Euler(90f, 0f, 0f));
            spawnPillarBeam.transform.SetParent(laserParent);

            var script = spawnPillarBeam.GetComponent<ContinuousBeam>();
            // Starts at zero damage, and SetLaserDamage raises it only during a sweep.
            script.damage = 0f;
            script.safeEnemyType = EnemyType.V2Second;
            script.canHitEnemy = false;
        }

        /// <summary>
        /// The default of 30 arms the wall, and passing 0 disarms it.
        /// </summary>
        public void SetLaserDamage(float damage = 30f)
        {
            foreach (var beam in beams)
            {
                beam.damage = damage;
            }
        }

        public IEnumerator VirtueBeamsFull()
        {
            doingHazard = true;

            float x = roomHalf - 10f;
            float z = roomHalf;
            var zOffset = 0;
            var zOffsetAdd = 1;

            // Drops a grid of virtue beams. x runs 50, 30 and so on down to -50, then wraps back
            // to 50 while z steps from 60 down to -60. That gives 42 beams 0.05 s apart, about 2.1
            // s, and this timing is not scaled by difficulty.
            while (z >= -roomHalf)
            {
                Vector3 position = transform.position + 2f * transform.up + x * transform.right + z * transform.forward + 5f * zOffset * transform.forward;
                VirtueBeamCreate(1f, 0.5f, 2f, position, position + transform.up, v2, 0.25f);
                yield return new WaitForSeconds(0.05f);
                x -= 20f;

                if (x < -(roomHalf - 10f))
                {
                    x = roomHalf - 10f;
                    z -= 20f;
                }

                // zOffset cycles 0, 1, 0, -1 and repeats, so successive beams shift by 0, +5, 0
                // and -5 units along forward.
                if (zOffset == 1) zOffsetAdd = -1;
                else if (zOffset == -1) zOffsetAdd = 1;
                zOffset += zOffsetAdd;
            }

            yield return new WaitForSeconds(1f);
            doingHazard = false;
        }

        public static GameObject VirtueBeamCreate(float scaleMult, float windUpSpeedMult, float explosionLength, Vector3 position, Vector3 lookAtPosition, Enemy enemy, float lightIntensityMultiplier = 1f)
        {
            var insignia = Instantiate(LevelAssets.Objects["VirtueInsignia"], position, Quaternion.identity);
            // The insignia is kept inactive while it is configured and activated only at the end,
            // so its logic on activation sees the settings below.
            insignia.SetActive(false);
            insignia.transform.localScale *= scaleMult;

            var script = insignia.GetComponent<VirtueInsignia>();
            script.noTracking = true;
            script.target = EnemyTarget.TrackPlayer();
            script.parentEnemy = enemy;
            script.hadParent = true;
            script.windUpSpeedMultiplier = windUpSpeedMult;
            script.explosionLength = explosionLength;

            // Rounds the prefab's damage to a whole number.
            script.damage = Mathf.RoundToInt(script.damage);

            foreach (var light in insignia.GetComponentsInChildren<Light>(true))
            {
                light.intensity *= lightIntensityMultiplier;
            }

            // Faces lookAtPosition, then gets a fixed local turn of -90 on X and 180 on Z. Callers
            // pass the position plus up.
            insignia.transform.LookAt(lookAtPosition);
            insignia.transform.Rotate(-90f, 0f, 180f);

            insignia.SetActive(true);
            return insignia;
        }

        public IEnumerator PhaserBlueBeamsFull()
        {
            doingHazard = true;

            // Three volleys fire in turn from the right, left and back walls. Each has a flash 10
            // units inside the wall and a warning of 0.4 / modifier seconds.
            var rightWallPos = transform.position + (roomHalf * transform.right) + (20f * transform.up);
            Func.GeneralFuncs.DoFlash(rightWallPos - 10f * transform.right, 40f, 1f);
            yield return new WaitForSeconds(0.40f / difficultySpeedModifier);
            // Yielding the returned IEnumerator runs the whole volley before the next wall starts.
            yield return PhaserBlueBeamsShoot(rightWallPos);

            yield return new WaitForSeconds(0.1f / difficultySpeedModifier);
            var leftWallPos = transform.position - (roomHalf * transform.right) + (20f * transform.up);
            Func.GeneralFuncs.DoFlash(leftWallPos + 10f * transform.right, 40f, 1f);
            yield return new WaitForSeconds(0.40f / difficultySpeedModifier);
            yield return PhaserBlueBeamsShoot(leftWallPos);

            yield return new WaitForSeconds(0.1f / difficultySpeedModifier);
            var backWallPos = transform.position - (roomHalf * transform.forward) + (20f * transform.up);
            Func.GeneralFuncs.DoFlash(backWallPos + 10f * transform.forward, 40f, 1f);
            yield return new WaitForSeconds(0.40f / difficultySpeedModifier);
            yield return PhaserBlueBeamsShoot(backWallPos);

            doingHazard = false;
        }

        public IEnumerator PhaserBlueBeamsShoot(Vector3 position)
        {
            return SpawnerArmExtras.PhaserSpawned.ShootBlueBeamsCoroutine(0.55f / difficultySpeedModifier, position, transform.up, 25f, difficultySpeedModifier);
        }

        public IEnumerator FlangerOrangeBeamsFull()
        {
            doingHazard = true;

            // Two rounds of four closely spaced shots come from the midpoints of the right, front,
            // left and back walls, with a 1.6 / modifier pause after each round.
            for (int i = 0; i <= 1; i++)
            {
                FlangerOrangeBeamsShoot(transform.position + roomHalf * transform.right);
                yield return new WaitForSeconds(0.05f / difficultySpeedModifier);

                FlangerOrangeBeamsShoot(transform.position + roomHalf * transform.forward);
                yield return new WaitForSeconds(0.05f / difficultySpeedModifier);

                FlangerOrangeBeamsShoot(transform.position - roomHalf * transform.right);
                yield return new WaitForSeconds(0.05f / difficultySpeedModifier);

                FlangerOrangeBeamsShoot(transform.position - roomHalf * transform.forward);
                yield return new WaitForSeconds(1.6f / difficultySpeedModifier);
            }

            doingHazard = false;
        }

        public void FlangerOrangeBeamsShoot(Vector3 position)
        {
            SpawnerArmExtras.FlangerSpawned.ShootOrangeBeam(position, difficultySpeedModifier);
        }

        public IEnumerator LavaFull()
        {
            doingHazard = true;

            // Snaps the lava back to its raised height, so every run starts from the same place
            // wherever the last one stopped.
            var localPos = new Vector3(-60f, 45f, -60f);
            lava.localPosition = localPos;

            // Only one mover may be enabled at a time, because both drive the same object's Y
            // toward different targets.
            lavaUnmover.enabled = false;
            lavaMover.enabled = true;
            // The descent is 35 units at 17.5 * modifier units per second, so it takes 2 /
            // modifier seconds and matches this wait.
            yield return new WaitForSeconds(2f / difficultySpeedModifier);

            doingHazard = false;
            yield return new WaitForSeconds(1.5f / difficultySpeedModifier);

            lavaMover.enabled = false;
            lavaUnmover.enabled = true;
        }

        public void CreateLava()
        {
            var localPos = new Vector3(-60f, 45f, -60f);
            lava = transform.PlaceCube(Vector3.one, BlockType.Lava, transform.position + localPos, Quaternion.identity);
            lava.localScale = new(120f, 40f, 120f);

            var hurtZone = lava.GetComponentInChildren<HurtZone>(true);
            // The lava hurts only the player, 35 damage with a 1 s hurt cooldown, even through
            // invincibility.
            hurtZone.affected = AffectedSubjects.PlayerOnly;
            hurtZone.enemyDamageOverride = 0f;
            hurtZone.setDamage = 35f;
            hurtZone.hurtCooldown = 1f;
            hurtZone.ignoreInvincibility = true;

            lavaMover = AddMover(lava.gameObject, lava, 17.5f * difficultySpeedModifier);
            lavaMover.enabled = false;
            lavaMover.MoveXYZ(false, true, false);
            // Lowers the lava to 10 units above this object (45 - 35). lavaUnmover returns it to
            // the full 45.
            lavaMover.TargetXYZ(0f, transform.position.y + localPos.y - 35f, 0f);

            lavaUnmover = AddMover(lava.gameObject, lava, 17.5f * difficultySpeedModifier);
            lavaUnmover.enabled = false;
            lavaUnmover.MoveXYZ(false, true, false);
            lavaUnmover.TargetXYZ(0f, transform.position.y + localPos.y, 0f);
        }
    }
}
