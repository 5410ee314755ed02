/*
 * Static helpers that build wave enemies and then adjust them. InstantiateEnemy reads a prefab's
 * name and picks a base prefab from LevelAssets.Enemies. It clones that prefab under the wave
 * transform, renames custom variants with the SpawnerArmExtras strict name, and wraps the result
 * in a NemesisEnemy. AddEnemy and AddEnemyNoTrigger build on it: they call InstantiateEnemy, run
 * FixUpEnemy, leave the object inactive, and register it with the given wave or arena triggers.
 * Most other helpers set fields or add components on the enemy's EnemyIdentifier and return their
 * input, so calls can be chained. The MasterShader and MasterShaderKeywords caches are shared
 * across all calls and are used to reshade the rodent.
 */
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using HarmonyLib;
using SpawnerArmExtras;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BillionNemesis.Func
{
    public static class EnemyFuncs
    {
        /// <summary>
        /// Cached shader, null until MasterShader is first read or set.
        /// </summary>
        private static Shader masterShader;
        public static Shader MasterShader
        {
            // Lazily copies the shader from the first SkinnedMeshRenderer under the Filth prefab.
            // Reading .material rather than .sharedMaterial makes Unity create a per-renderer
            // material instance on that prefab's renderer.
            get
            {
                // Unity's overloaded == also treats a destroyed shader as null, so a destroyed
                // cached shader is read again from Filth.
                if (masterShader == null)
                {
                    var skinnedMeshRenderer = LevelAssets.Enemies["Filth"]
                        .GetComponentInChildren<SkinnedMeshRenderer>();
                    masterShader = skinnedMeshRenderer.material.shader;
                }

                return masterShader;
            }
            // Setting null makes the next get read the shader from the Filth prefab again.
            set => masterShader = value;
        }

        private static string[] masterShaderKeywords;
        public static string[] MasterShaderKeywords
        {
            get
            {
                // A string array is not a Unity object, so the plain `is null` check is enough
                // here; assigning null through the setter forces a re-read.
                if (masterShaderKeywords is null)
                {
                    var skinnedMeshRenderer = LevelAssets.Enemies["Filth"]
                        .GetComponentInChildren<SkinnedMeshRenderer>();
                    // FixUpEnemy assigns this keyword array to the rodent's material, right after
                    // assigning MasterShader.
                    masterShaderKeywords = skinnedMeshRenderer.material.shaderKeywords;
                }

                return masterShaderKeywords;
            }
            set => masterShaderKeywords = value;
        }

        // General methods that touch nothing but the enemy itself
        public static NemesisEnemy InstantiateEnemy(GameObject enemyObject, Vector3 position,
            Quaternion rotation, Transform waveTransform)
        {
            // Strips the placeholder suffix, so "Phaser NemesisPlaceholder" becomes "Phaser". Most
            // flags below compare this stripped name, but the rodent, bomb, Fuchsia and
            // DeathcatcherCase flags search the raw name with Contains.
            string name = enemyObject.name.Replace(" NemesisPlaceholder", "");

            bool isRodent = enemyObject.name.Contains("Very Cancerous Rodent");
            bool isBomb = enemyObject.name.Contains("BombEnemySpawner");
            bool isMortar = name == "BlackHoleLauncher";
            bool isTower = name == "Watchtower";
            // Fuchsia counts as custom only when the raw name ends with the placeholder suffix; a
            // name without that suffix takes the plain cloning path.
            bool isFuchsia = enemyObject.name.Contains("Fuchsia") && enemyObject.name.EndsWith(" NemesisPlaceholder");
            bool isShuffler = name == "ShockwaveShuffler";
            // Idol-like and deathcatcher-like variants are recognised by membership in LevelAssets
            // name lists, not by fixed strings.
            bool isIdollike = LevelAssets.CustomEnemyIdollikeNames.Contains(name);
            bool isPhaser = name == "Phaser";
            bool isFlanger = name == "Flanger";
            bool isQuaternion = name == "Quaternion";
            bool isDeathcatcherlike = LevelAssets.CustomEnemyDeathcatcherlikeNames.Contains(name);
            bool isAbsorbsmachine = name == "Absorbsmachine";
            bool isHarpoonGun = name == "HarpoonGun";

            bool isDeathcatcherCase = enemyObject.name.Contains("DeathcatcherCase");
            // True for any raw name containing "DeathcatcherCase" and for any stripped name ending
            // in "Case", such as "EmptyCase" or "IdolCase". This flag alone decides whether a
            // CaseUnstucker is added after the branches.
            bool isCase = isDeathcatcherCase || name.EndsWith("Case");
            // Replace removes every "Case" substring, so "FooCase" is looked up as "Foo" in the
            // deathcatcher-like list.
            bool isCustomDeathcatcherCase = name.EndsWith("Case") &&
                                            LevelAssets.CustomEnemyDeathcatcherlikeNames.Contains(name.Replace("Case", ""));
            // && binds tighter than ||, so "IdolCase" matches by itself, and any other "XCase"
            // matches when X is in the idol-like list.
            bool isCustomIdolCase = name == "IdolCase" ||
                                    name.EndsWith("Case") && LevelAssets.CustomEnemyIdollikeNames.Contains(name.Replace("Case", ""));

            bool isCustom = isRodent || isBomb || isCase || isMortar || isTower || isFuchsia || isShuffler || isIdollike ||
                            isPhaser || isFlanger || isQuaternion || isDeathcatcherlike || isAbsorbsmachine || isHarpoonGun;

            // With no custom flag set, the prefab is cloned as it is and keeps Unity's default
            // "(Clone)" name.
            if (!isCustom)
            {
                var instantiatedObject = Object.Instantiate(enemyObject, position, rotation);

                instantiatedObject.transform.SetParent(waveTransform);
                return new NemesisEnemy(instantiatedObject);
            }

            // Custom variants append this strict name between the variant name and "(Clone)", e.g.
            // "Phaser" + strictName + "(Clone)".
            string strictName = SpawnerArmExtras.Plugin.SpawnedStrictName;
            NemesisEnemy nemesisEnemy = null;

            // The branches are tested in order and only the first match runs. For example, a raw
            // name containing "DeathcatcherCase" is handled by the plain case branch before the
            // custom-case tests are reached.
            if (isRodent)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["VeryCancerousRodent"],
                    position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                nemesisEnemy = new NemesisEnemy(instantiatedObject);

                // Wraps the rodent in a parent named "RodentScale" with scale 0.67, so a rodent at
                // local scale 1 ends up at 0.67 in world scale.
                MakeEnemyScale(nemesisEnemy, 0.67f * Vector3.one, "Rodent");
            }

            else if (isBomb)
            {
                // An empty "BombSpawner" holder is created under the wave at the spawn point, and
                // the bomb clone is placed inside it.
                var bombEnemySpawner = GeneralFuncs.MakeEmpty(waveTransform, "BombSpawner");
                bombEnemySpawner.transform.position = position;

                // This moves the passed source object itself, not only the clone.
                enemyObject.transform.position = position;
                var instantiatedObject = Object.Instantiate(enemyObject, Vector3.zero, rotation);
                instantiatedObject.transform.SetParent(bombEnemySpawner.transform);
                // The clone is then placed 250 units straight above the spawn point in world
                // space, e.g. a position of (0, 10, 0) gives (0, 260, 0).
                instantiatedObject.transform.position = position + 250f * Vector3.up;
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isDeathcatcherCase)
            {
                // This branch and the custom-case, EmptyCase and idol-case branches all start from
                // the DeathcatcherCase prefab, use a glass transparency of 0.55, and differ only
                // in what sits inside the case.
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["DeathcatcherCase"], position, rotation).transform;
                instantiatedObject.SetParent(waveTransform);
                // The name is fixed to "DeathcatcherCase(Clone)" whatever the raw name held around
                // "DeathcatcherCase".
                instantiatedObject.name = "DeathcatcherCase(Clone)";
                SpawnerArmExtras.Util.SetCaseGlassTransparency(instantiatedObject, 0.55f);
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isCustomDeathcatcherCase)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["DeathcatcherCase"], position, rotation).transform;
                instantiatedObject.SetParent(waveTransform);

                // For "FooCase" this gives "Foo". That name goes to the inner Deathcatcher child
                // with the strict name appended, and to the case root as "FooCase(Clone)".
                string deathcatcherName = name.Replace("Case", "");

                var deathcatcher = instantiatedObject.Find("Deathcatcher");
                deathcatcher.name = deathcatcherName + strictName;
                instantiatedObject.name = deathcatcherName + "Case(Clone)";

                SpawnerArmExtras.Util.SetCaseGlassTransparency(instantiatedObject, 0.55f);
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (name == "EmptyCase")
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["DeathcatcherCase"], position, rotation).transform;
                instantiatedObject.SetParent(waveTransform);
                instantiatedObject.name = "EmptyCase(Clone)";
                SpawnerArmExtras.Util.SetCaseGlassTransparency(instantiatedObject, 0.55f);

                // EmptyCase hides the alert and removes the inner Deathcatcher. Object.Destroy is
                // deferred to the end of the frame, so the child still exists for the rest of this
                // call.
                instantiatedObject.Find("OpenAlertParent").gameObject.SetActive(false);
                var deathcatcher = instantiatedObject.Find("Deathcatcher");
                Object.Destroy(deathcatcher.gameObject);

                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isCustomIdolCase)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["DeathcatcherCase"], position, rotation).transform;
                instantiatedObject.SetParent(waveTransform);

                instantiatedObject.name = "IdolCase(Clone)";
                SpawnerArmExtras.Util.SetCaseGlassTransparency(instantiatedObject, 0.55f);

                // The idol case reuses the Deathcatcher case shell: it removes the inner
                // Deathcatcher and moves OpenAlertParent to local (2.5, 2.5, 2.5), directly above
                // where the idol is placed.
                Object.Destroy(instantiatedObject.Find("Deathcatcher").gameObject);
                instantiatedObject.Find("OpenAlertParent").localPosition = new Vector3(2.5f, 2.5f, 2.5f);

                // With a parent argument, position and rotation are taken in world space;
                // localPosition is then set to (2.5, 0, 2.5) inside the case.
                var idol = Object.Instantiate(LevelAssets.Enemies["Idol"], position, rotation,
                    instantiatedObject).transform;
                // Puts the idol at child index 6 of the case.
                idol.SetSiblingIndex(6);
                idol.localPosition = new Vector3(2.5f, 0, 2.5f);
                // "IdolCase" gives "Idol"; a name such as "FooCase" gives "Foo".
                string idolName = name.Replace("Case", "");

                idol.name = idolName + strictName;
                instantiatedObject.name = idolName + "Case(Clone)";
                // Links the case's IdolCase component to the Idol component on the newly created
                // idol.
                instantiatedObject.GetOrAddComponent<IdolCase>().idol = idol.GetComponent<Idol>();
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
                // Idol cases get the same onlyChangeTargetWhenDead limiter as the free idol-like
                // variants below.
                AddIdolOnlyChangeTargetWhenDead(nemesisEnemy);
            }

            else if (isMortar)
            {
                // The BlackHoleLauncher reuses the Mortar prefab. The other branches reuse prefabs
                // in the same way, telling variants apart only by the name they get.
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Mortar"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "BlackHoleLauncher" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isTower)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Tower"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Watchtower" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);

                // Non-uniform scale wrapper named "WatchtowerScale": the tower is 1.5 times wider
                // on the X and Z axes and twice as tall.
                MakeEnemyScale(nemesisEnemy, new Vector3(1.5f, 2f, 1.5f), "Watchtower");
            }

            else if (isFuchsia)
            {
                // Modifiers come from substrings of the raw name and can both apply. For example,
                // "Fuchsia Up NemesisPlaceholder" becomes "Fuchsia" + strictName + "
                // PushUp(Clone)". "Up" also matches inside longer words.
                string modifiedName = "";
                if (enemyObject.name.Contains("Up"))
                    modifiedName += " PushUp";
                if (enemyObject.name.Contains("Down"))
                    modifiedName += " PushDown";

                // Fuchsia, Phaser and Flanger are built from EyeYellow; ShockwaveShuffler,
                // Quaternion and HarpoonGun are built from Eye.
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["EyeYellow"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Fuchsia" + strictName + modifiedName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isShuffler)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Eye"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "ShockwaveShuffler" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isIdollike)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Idol"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                // Idol-like variants keep their listed name instead of a fixed string.
                instantiatedObject.name = name + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
                AddIdolOnlyChangeTargetWhenDead(nemesisEnemy);
            }

            else if (isPhaser)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["EyeYellow"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Phaser" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isFlanger)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["EyeYellow"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Flanger" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isQuaternion)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Eye"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Quaternion" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isDeathcatcherlike)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Deathcatcher"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                // Deathcatcher-like variants keep their listed name, like the idol-like ones.
                instantiatedObject.name = name + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            else if (isAbsorbsmachine)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Mortar"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "Absorbsmachine" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
                // Vertex lighting is turned off on the whole Absorbsmachine hierarchy right after
                // it is created.
                ObjectManipulationFuncs.SetVertexLighting(nemesisEnemy.transform, false);
            }
            else if (isHarpoonGun)
            {
                var instantiatedObject = Object.Instantiate(LevelAssets.Enemies["Eye"], position, rotation);
                instantiatedObject.transform.SetParent(waveTransform);
                instantiatedObject.name = "HarpoonGun" + strictName + "(Clone)";
                nemesisEnemy = new NemesisEnemy(instantiatedObject);
            }

            // Every variant flagged as a case gets a CaseUnstucker once its branch has built it.
            if (isCase)
                nemesisEnemy.gameObject.GetOrAddComponent<CaseUnstucker>();

            return nemesisEnemy;
        }

        /// <summary>
        /// Wraps the enemy in a new empty parent under nemesisEnemy.parent and puts the scale on
        /// that parent. The world scale is the product of the two, while the enemy's own localScale
        /// keeps its original value.
        /// </summary>
        public static NemesisEnemy MakeEnemyScale(NemesisEnemy nemesisEnemy, Vector3 localScale, string scaleName)
        {
            var enemy = nemesisEnemy.transform;

            // SetParent keeps world transforms by default and would rewrite localScale to cancel
            // the wrapper's scale. Saving the scale here and restoring it after reparenting is
            // what makes the wrapper's scale take effect.
            var originalScale = enemy.localScale;
            var enemyScale = GeneralFuncs.MakeEmpty(nemesisEnemy.parent, scaleName + "Scale").transform;
            enemyScale.localScale = localScale;
            // The wrapper sits at the enemy's world position, so zeroing the enemy's localPosition
            // leaves it exactly where it was.
            enemyScale.position = enemy.position;

            enemy.SetParent(enemyScale);
            enemy.localPosition = Vector3.zero;
            enemy.localScale = originalScale;

            // ParentPuppetTo receives the wrapper's name, e.g. "RodentScale".
            AddParentPuppetTo(nemesisEnemy, scaleName + "Scale");
            // The wrapper is stored on the NemesisEnemy so later code can reach it.
            nemesisEnemy.enemyScale = enemyScale;

            return nemesisEnemy;
        }

        /// <summary>
        /// Extension on the wave transform. It instantiates the enemy, sets its spawn effect and
        /// boss bar, runs FixUpEnemy, deactivates it, and then registers it with wave counters and
        /// arenas.
        /// </summary>
        public static NemesisEnemy AddEnemy(this Transform waveTransform, GameObject enemyObject, Vector3 position,
            Quaternion rotation, ActivateNextWave[] anwsToAddEnemyCount = null,
            ActivateArena[] arenaSources = null, bool spawnEffect = true, bool bossBar = false)
        {
            // A null array becomes an empty one, so the loop below just does nothing.
            anwsToAddEnemyCount ??= new ActivateNextWave[0];

            var instantiatedObject = InstantiateEnemy(enemyObject, position, rotation, waveTransform);
            // spawnIn and the boss bar are set before FixUpEnemy, which can then replace
            // eid.spawnEffect for "Power" enemies.
            instantiatedObject.eid.spawnIn = spawnEffect;
            instantiatedObject.eid.BossBar(bossBar);
            
            FixUpEnemy(instantiatedObject);

            // Deactivated before it is added to the arrays below, so the arenas and waves that
            // list it hold an inactive object.
            instantiatedObject.gameObject.SetActive(false);

            // Each listed ActivateNextWave counts one more enemy per call, e.g. adding three
            // enemies with the same array raises each enemyCount by 3.
            foreach (var anw in anwsToAddEnemyCount)
                anw.enemyCount++;
            
            // When arenaSources is null, every ActivateArena under the wave, including inactive
            // ones, gets the enemy. Passing an empty array opts out, as AddCerberusStatue does.
            arenaSources ??= waveTransform.GetComponentsInChildren<ActivateArena>(true);
            foreach (var arena in arenaSources)
                Util.ArrayAdd(ref arena.enemies, instantiatedObject.gameObject, -1);

            return instantiatedObject;
        }

        /// <summary>
        /// Same setup as AddEnemy, but no arena is searched. The enemy is appended to the
        /// nextEnemies arrays of the given ActivateNextWave and ActivateNextWaveHP sources instead.
        /// </summary>
        public static NemesisEnemy AddEnemyNoTrigger(this Transform waveTransform, GameObject enemyObject, Vector3 position,
            Quaternion rotation, ActivateNextWave[] anwsToAddEnemyCount = null,
            ActivateNextWave[] anwSources = null,  ActivateNextWaveHP[] anwhSources = null,
            bool spawnEffect = true, bool bossBar = false)
        {
            anwsToAddEnemyCount ??= new ActivateNextWave[0];
            anwSources ??= new ActivateNextWave[0];
            anwhSources ??= new ActivateNextWaveHP[0];

            var instantiatedObject = InstantiateEnemy(enemyObject, position, rotation, waveTransform);
            instantiatedObject.eid.spawnIn = spawnEffect;
            instantiatedObject.eid.BossBar(bossBar);
            
            FixUpEnemy(instantiatedObject);

            instantiatedObject.gameObject.SetActive(false);

            foreach (var anw in anwsToAddEnemyCount)
                anw.enemyCount++;

            foreach (var anw in anwSources)
                Util.ArrayAdd(ref anw.nextEnemies, instantiatedObject.gameObject, -1);

            foreach (var anwh in anwhSources)
                Util.ArrayAdd(ref anwh.nextEnemies, instantiatedObject.gameObject, -1);

            return instantiatedObject;
        }

        /// <summary>
        /// Per-type fixes run after instantiation. Only the first matching branch of the if/else
        /// chain runs; the Elite check and the two Plugin settings after it apply to every enemy.
        /// </summary>
        public static void FixUpEnemy(NemesisEnemy nemesisEnemy)
        {
            nemesisEnemy.eid.damageBuffModifier = 1f;
            
            // Non-"WithSpawnEffect" Power enemies get a SpawnHeavy particle as their spawn effect.
            // It is scaled to (3, 7, 3) and offset along its up vector.
            if (nemesisEnemy.name.Contains("Power") && !nemesisEnemy.name.Contains("WithSpawnEffect"))
            {
                var powerSpawnEffect = Object.Instantiate(LevelAssets.Particles["SpawnHeavy"], nemesisEnemy.transform.position, Quaternion.identity).transform;
                powerSpawnEffect.SetParent(nemesisEnemy.transform);
                powerSpawnEffect.localScale = new Vector3(3f, 7f, 3f);
                powerSpawnEffect.localPosition -= powerSpawnEffect.up;
                nemesisEnemy.eid.spawnEffect = powerSpawnEffect.gameObject;
            }
            
            else if (nemesisEnemy.name.Contains("Very Cancerous Rodent"))
            {
                // The rodent gets 40 health and has its Radiation child hidden. Its MeshRenderer
                // then takes the Filth shader and keywords; the keywords are assigned first,
                // because that replaces the whole list, and the three keywords enabled afterwards
                // add to it.
                SetEnemyHealth(nemesisEnemy, 40f);
                nemesisEnemy.transform.Find("Radiation").gameObject.SetActive(false);

                var rodentRenderer = nemesisEnemy.transform.Find("VeryCancerousRodent").GetComponent<MeshRenderer>();
                rodentRenderer.material.shader = MasterShader;
                rodentRenderer.material.shaderKeywords = MasterShaderKeywords;
                rodentRenderer.material.EnableKeyword("ENEMY");
                rodentRenderer.material.EnableKeyword("_FOG_ON");
                rodentRenderer.material.EnableKeyword("PORTAL_CLIP_PLANE");
            }
            else if (nemesisEnemy.eid.TryGetComponent<V2>(out var v2))
            {
                // V2 itself is set not to die while the shared enemy component may die, and the
                // boss version is turned off.
                v2.dontDie = true;
                v2.bossVersion = false;
                nemesisEnemy.enemy.dontDie = false;
                v2.GetOrAddComponent<CommonBoss>();
            }
            else if (nemesisEnemy.eid.GetComponent<Sisyphus>() != null)
            {
                // Sisyphus-based enemies jump on spawn and get InsurrectionistNoStomped.
                SetInsurrectionistJump(nemesisEnemy, true);
                AddInsurrectionistNoStomped(nemesisEnemy);
            }
            else if (nemesisEnemy.eid.TryGetComponent<Minotaur>(out var minotaur))
            {
                minotaur.GetOrAddComponent<MinotaurNoSlowdown>();
                minotaur.GetOrAddComponent<CommonBoss>();
            }
            else if (nemesisEnemy.eid.name.Contains("Elite Stray"))
                ObjectManipulationFuncs.SetVertexLighting(nemesisEnemy.transform, false);

            // Any name containing "Elite" gets its damage buff turned on with modifier 1,
            // whichever branch above ran.
            if (nemesisEnemy.eid.name.Contains("Elite"))
            {
                nemesisEnemy.eid.damageBuffModifier = 1f;
                nemesisEnemy.eid.damageBuff = true;
            }

            // Global plugin settings apply to every enemy built here.
            if (Plugin.DisableEnemyFriendlyFire)
                nemesisEnemy.eid.immuneToFriendlyFire = true;
            
            if (Plugin.DisableEnemyVertexLighting)
                ObjectManipulationFuncs.SetVertexLighting(nemesisEnemy.transform, false);
        }

        
        // Change moded enemies behavior
        public static NemesisEnemy SetIdolTarget(this NemesisEnemy targetEnemy, NemesisEnemy idol, bool dontChangeTarget = true)
        {
            var idolComponent = idol.eid.GetComponent<Idol>();
            idolComponent.overrideTarget = targetEnemy.eid;
            if (dontChangeTarget)
                idolComponent.GetOrAddComponent<IdolTargetLimiter>().dontChangeTarget = true;

            return targetEnemy;
        }
        
        /// <summary>
        /// Gives every idol in the array the same target and flag.
        /// </summary>
        public static NemesisEnemy SetIdolTarget(this NemesisEnemy targetEnemy, NemesisEnemy[] idols, bool dontChangeTarget = true)
        {
            foreach (var idol in idols)
                SetIdolTarget(targetEnemy, idol, dontChangeTarget);

            return targetEnemy;
        }

        /// <summary>
        /// Sets onlyChangeTargetWhenDead on the idol's IdolTargetLimiter; InstantiateEnemy calls
        /// this for idol-like variants and idol cases.
        /// </summary>
        public static NemesisEnemy AddIdolOnlyChangeTargetWhenDead(NemesisEnemy idol)
        {
            idol.eid.GetOrAddComponent<IdolTargetLimiter>().onlyChangeTargetWhenDead = true;
            return idol;
        }

        public static NemesisEnemy[] AddIdolOnlyChangeTargetWhenDead(NemesisEnemy[] idols)
        {
            foreach (var idol in idols)
                AddIdolOnlyChangeTargetWhenDead(idol);

            return idols;
        }

        /// <summary>
        /// Only non-null arrays overwrite the limiter's fields, so separate calls can set the
        /// excluded and included lists one at a time without clearing each other.
        /// </summary>
        public static NemesisEnemy SetIdolAllowedTypes(NemesisEnemy idol,
            EnemyType[] excludedEnemyTypes = null, EnemyType[] includedEnemyTypes = null,
            RealType[] excludedRealTypes = null, RealType[] includedRealTypes = null)
        {
            var idolTargetLimiter = idol.eid.GetOrAddComponent<IdolTargetLimiter>();
            if (excludedEnemyTypes is not null)
                idolTargetLimiter.excludedEnemyTypes = excludedEnemyTypes;
            if (includedEnemyTypes is not null)
                idolTargetLimiter.includedEnemyTypes = includedEnemyTypes;
            if (excludedRealTypes is not null)
                idolTargetLimiter.excludedRealTypes = excludedRealTypes;
            if (includedRealTypes is not null)
                idolTargetLimiter.includedRealTypes = includedRealTypes;
            
            return idol;
        }
        
        public static NemesisEnemy[] SetIdolAllowedTypes(NemesisEnemy[] idols,
            EnemyType[] excludedEnemyTypes = null, EnemyType[] includedEnemyTypes = null,
            RealType[] excludedRealTypes = null, RealType[] includedRealTypes = null)
        {
            foreach (var idol in idols)
                SetIdolAllowedTypes(idol, excludedEnemyTypes, includedEnemyTypes, excludedRealTypes, includedRealTypes);

            return idols;
        }
        
        /// <summary>
        /// Adds the SpawnerArmExtras DontIdol component to the enemy's eid.
        /// </summary>
        public static NemesisEnemy DontIdol(NemesisEnemy nemesisEnemy)
        {
            nemesisEnemy.eid.GetOrAddComponent<SpawnerArmExtras.DontIdol>();
            return nemesisEnemy;
        }

        public static NemesisEnemy[] DontIdol(NemesisEnemy[] nemesisEnemies)
        {
            foreach (var nemesisEnemy in nemesisEnemies)
                DontIdol(nemesisEnemy);

            return nemesisEnemies;
        }
        
        /// <summary>
        /// Writes jumpOnSpawn on the enemy's sisy component; FixUpEnemy calls this with true for
        /// every Sisyphus.
        /// </summary>
        public static NemesisEnemy SetInsurrectionistJump(NemesisEnemy insurrectionist, bool jumpOnSpawn)
        {
            var insurrectionistComponent = insurrectionist.enemy.sisy;
            insurrectionistComponent.jumpOnSpawn = jumpOnSpawn;

            return insurrectionist;
        }

        /// <summary>
        /// Each parameter left null keeps the component's current value; only values that are given
        /// are written. For example, passing just lasersRotation changes that field alone. The
        /// Shuffler, Puppeteer, Scorch, Quaternion and Absorbsmachine setters below follow the same
        /// rule.
        /// </summary>
        public static NemesisEnemy SetFuchsiaValues(this NemesisEnemy fuchsia,
            float? cycleOffsetTime = null, float? lasersRotation = null, bool? pushForceFollowsRotation = null,
            int? laserEnvironmentMask = null)
        {
            FuchsiaSetValues fuchsiaSetValues = fuchsia.eid.GetOrAddComponent<FuchsiaSetValues>();
            if (cycleOffsetTime != null)
                fuchsiaSetValues.cycleOffsetTime = (float)cycleOffsetTime;
            if (lasersRotation != null)
                fuchsiaSetValues.lasersRotation = (float)lasersRotation;
            if (pushForceFollowsRotation != null)
                fuchsiaSetValues.pushForceFollowsRotation = (bool)pushForceFollowsRotation;
            if (laserEnvironmentMask != null)
                fuchsiaSetValues.laserEnvironmentMask = (int)laserEnvironmentMask;

            return fuchsia;
        }

        /// <summary>
        /// Same optional-field pattern, on ShockwaveShufflerSetValues.
        /// </summary>
        public static NemesisEnemy SetShockwaveShufflerValues(this NemesisEnemy shockwaveShuffler,
            float? cooldown = null, float? cooldownOffset = null,
            float? shockwaveSpeed = null, float? shockwaveMaxSize = null, float? shockwaveHeightMultiplier = null)
        {
            ShockwaveShufflerSetValues shockwaveShufflerSetValues =
                shockwaveShuffler.eid.GetOrAddComponent<ShockwaveShufflerSetValues>();
            if (cooldown != null)
                shockwaveShufflerSetValues.cooldown = (float)cooldown;
            if (cooldownOffset != null)
                shockwaveShufflerSetValues.cooldownOffset = (float)cooldownOffset;
            if (shockwaveSpeed != null)
                shockwaveShufflerSetValues.shockwaveSpeed = (float)shockwaveSpeed;
            if (shockwaveMaxSize != null)
                shockwaveShufflerSetValues.shockwaveMaxSize = (float)shockwaveMaxSize;
            if (shockwaveHeightMultiplier != null)
                shockwaveShufflerSetValues.shockwaveHeightMultiplier = (float)shockwaveHeightMultiplier;
            
            return shockwaveShuffler;
        }
        
        /// <summary>
        /// Same optional-field pattern; the nullable enum is unwrapped by a cast.
        /// </summary>
        public static NemesisEnemy SetPuppeteerValues(NemesisEnemy puppeteer,
            bool? killPuppetsOnDeath = null, float? cooldownMultiplier = null,
            PuppetOffset? puppetOffsetType = null, float? puppetOffsetDistance = null)
        {
            PuppeteerSetValues puppeteerSetValues = puppeteer.eid.GetOrAddComponent<PuppeteerSetValues>();
            if (killPuppetsOnDeath != null)
                puppeteerSetValues.killPuppetsOnDeath = (bool)killPuppetsOnDeath;
            if (cooldownMultiplier != null)
                puppeteerSetValues.cooldownMultiplier = (float)cooldownMultiplier;
            if (puppetOffsetType != null)
                puppeteerSetValues.puppetOffsetType = (PuppetOffset)puppetOffsetType;
            if (puppetOffsetDistance != null)
                puppeteerSetValues.puppetOffsetDistance = (float)puppetOffsetDistance;
            
            return puppeteer;
        }
        
        /// <summary>
        /// Same optional-field pattern, on ScorchSetValues.
        /// </summary>
        public static NemesisEnemy SetScorchValues(NemesisEnemy scorch,
            float? lavaMinDistance = null, Vector3? lavaPositionOffset = null,
            int? lavaRenderQueue = null)
        {
            ScorchSetValues scorchSetValues = scorch.eid.GetOrAddComponent<ScorchSetValues>();
            if (lavaMinDistance != null)
                scorchSetValues.lavaMinDistance = (float)lavaMinDistance;
            if (lavaPositionOffset != null)
                scorchSetValues.lavaPositionOffset = (Vector3)lavaPositionOffset;
            if (lavaRenderQueue != null)
                scorchSetValues.lavaRenderQueue = (int)lavaRenderQueue;
            
            return scorch;
        }

        public static NemesisEnemy SetQuaternionValues(this NemesisEnemy quaternion,
            float? laserPillarDistance = null, bool? laserPillarUseArea = null,
            Vector3? laserPillarAreaCenter = null, float? laserPillarAreaRadius = null,
            GameObject[] laserPillarRequireAnyActive = null)
        {
            QuaternionSetValues quaternionSetValues = quaternion.eid.GetOrAddComponent<QuaternionSetValues>();
            if (laserPillarDistance != null)
                quaternionSetValues.laserPillarDistance = (float)laserPillarDistance;
            if (laserPillarUseArea != null)
                quaternionSetValues.laserPillarUseArea = (bool)laserPillarUseArea;            
            if (laserPillarAreaCenter != null)
                quaternionSetValues.laserPillarAreaCenter = (Vector3)laserPillarAreaCenter;            
            if (laserPillarAreaRadius != null)
                quaternionSetValues.laserPillarAreaRadius = (float)laserPillarAreaRadius;
            // The GameObject array is stored by reference, so later changes to the caller's array
            // are seen by the component.
            if (laserPillarRequireAnyActive != null)
                quaternionSetValues.laserPillarRequireAnyActive = laserPillarRequireAnyActive;

            return quaternion;
        }

        /// <summary>
        /// Same optional-field pattern, on AbsorbsmachineSetValues.
        /// </summary>
        public static NemesisEnemy SetAbsorbsmachineValues(NemesisEnemy absorbsmachine,
            float? whiteHoleReachTime = null, Vector3? whiteHoleRelativePosition = null)
        {
            AbsorbsmachineSetValues absorbsmachineSetValues = absorbsmachine.eid.GetOrAddComponent<AbsorbsmachineSetValues>();
            if (whiteHoleReachTime != null)
                absorbsmachineSetValues.whiteHoleReachTime = (float)whiteHoleReachTime;
            if (whiteHoleRelativePosition != null)
                absorbsmachineSetValues.whiteHoleRelativePosition = (Vector3)whiteHoleRelativePosition;
            
            return absorbsmachine;
        }
        
        
        // Change unmoded enemies behavior
        public static NemesisEnemy ApplyRadiance(this NemesisEnemy nemesisEnemy, bool isNerf = false,
            bool buffSpeed = false, bool buffHealth = false, bool buffDamage = false,
            float? speedMult = null, float? healthMult = null, float? damageMult = null,
            float nerfHaloScaleMultiplier = 1f)
        {
            var eid = nemesisEnemy.eid;
            // All three buff flags are always overwritten, so a call with default arguments turns
            // every buff off.
            eid.speedBuff = buffSpeed; eid.healthBuff = buffHealth; eid.damageBuff = buffDamage;

            // Multipliers change only when given. A damageMult passed here replaces the 1 that
            // FixUpEnemy set earlier.
            if (speedMult is not null) eid.speedBuffModifier = (float)speedMult;
            if (healthMult is not null) eid.healthBuffModifier = (float)healthMult;
            if (damageMult is not null) eid.damageBuffModifier = (float)damageMult;

            if (isNerf) AddRadianceNerfHalo(nemesisEnemy, nerfHaloScaleMultiplier);
            return nemesisEnemy;
        }

        public static NemesisEnemy ApplySand(NemesisEnemy nemesisEnemy)
        {
            // Calls Sandify on the eid with false.
            nemesisEnemy.eid.Sandify(false);

            return nemesisEnemy;
        }

        public static NemesisEnemy ApplyPuppet(NemesisEnemy nemesisEnemy)
        {
            // Sets the eid's puppet flag.
            nemesisEnemy.eid.puppet = true;
            return nemesisEnemy;
        }

        public static NemesisEnemy SetEnemyName(NemesisEnemy nemesisEnemy, string newName)
        {
            // The healthbar is rebuilt afterwards, so an existing boss bar shows the new name.
            nemesisEnemy.eid.overrideFullName = newName;
            UpdateEnemyHealthbar(nemesisEnemy.eid);
            return nemesisEnemy;
        }
        
        public static NemesisEnemy SetEnemyHealth(NemesisEnemy nemesisEnemy, float newHealth)
        {
            // Health is written to the eid and to the enemy, including originalHealth. The
            // DontOverwriteHealth component is added, and an existing boss bar is rebuilt.
            nemesisEnemy.eid.health = newHealth;
            nemesisEnemy.enemy.health = newHealth;
            nemesisEnemy.enemy.originalHealth = newHealth;
            nemesisEnemy.eid.GetOrAddComponent<DontOverwriteHealth>();
            UpdateEnemyHealthbar(nemesisEnemy.eid);

            return nemesisEnemy;
        }

        /// <summary>
        /// Does nothing when the enemy has no BossHealthBar. Otherwise it destroys every bar on it
        /// and adds a fresh one, calling Awake directly. Object.Destroy is deferred, so the old
        /// bars stay attached until the end of the frame.
        /// </summary>
        public static EnemyIdentifier UpdateEnemyHealthbar(EnemyIdentifier eid)
        {
            var healthBar = eid.GetComponent<BossHealthBar>();
            if (healthBar == null)
                return eid;
            
            foreach (BossHealthBar oldHealthBar in eid.GetComponents<BossHealthBar>())
                Object.Destroy(oldHealthBar);

            CreateHealthBar(eid)?.Awake();

            return eid;
        }

        public static BossHealthBar CreateHealthBar(EnemyIdentifier eid) 
        {
            // Always adds a new bar. Only CancerousRodent (green) and Idol (RGB 1, 0.753, 0) get a
            // secondary bar; every other type gets the default bar.
            var healthBar = eid.gameObject.AddComponent<BossHealthBar>();
            switch (eid.enemyType)
            {
                case EnemyType.CancerousRodent:
                    healthBar.SetSecondaryBarColor(Color.green);
                    healthBar.secondaryBar = true;
                    break;
                case EnemyType.Idol:
                    healthBar.SetSecondaryBarColor(new Color(1f, 0.7529412f, 0f));
                    healthBar.secondaryBar = true;
                    break;
            }
            return healthBar;
        }
        
        public static GroundCheckEnemy SetEnemyGroundCheck(NemesisEnemy nemesisEnemy, List<Collider> toIgnore)
        {
            // Takes the first GroundCheckEnemy in the hierarchy, including inactive children, and
            // stores the caller's list by reference.
            var groundCheck = nemesisEnemy.transform.GetComponentInChildren<GroundCheckEnemy>(true);
            groundCheck.toIgnore = toIgnore;
            return groundCheck;
        }
        
        /// <summary>
        /// Every enemy in the array shares the same toIgnore list instance.
        /// </summary>
        public static void SetEnemyGroundCheck(NemesisEnemy[] nemesisEnemies, List<Collider> toIgnore)
        {
            foreach (var nemesisEnemy in nemesisEnemies)
                SetEnemyGroundCheck(nemesisEnemy, toIgnore);
        }


        // Make munity gameObjects do work and create unity components of my own
        public static void AddRadianceNerfHalo(NemesisEnemy nemesisEnemy, float nerfHaloScaleMultiplier = 1f)
        {
            var enemyTransform = nemesisEnemy.eid.transform;
            var nerfHalo = Object.Instantiate(LevelAssets.Particles["RageEffect"].transform.Find("ChargeEffect"), enemyTransform.position,
                    Quaternion.identity, enemyTransform);

            nerfHalo.name = "RadianceNerfHalo";
            foreach (var particleSystem in nerfHalo.GetComponentsInChildren<ParticleSystem>(true))
                particleSystem.gameObject.SetActive(false);
            
            var material = nerfHalo.GetComponent<Renderer>().material;
            material.SetTexture("_MainTex", LevelAssets.Textures["RadianceNerfHalo"]);
            material.color = Color.white;

            var nerfHaloComponent = nerfHalo.GetOrAddComponent<RadianceNerfHalo>();
            nerfHaloComponent.scaleMultiplier = nerfHaloScaleMultiplier;
        }
        
        public static MoveTo AddMover(GameObject parentObject, Transform targetTransform, float speed = 20f)
        {
            // AddComponent, not GetOrAdd, so each call adds another MoveTo on the same object.
            MoveTo mover = parentObject.AddComponent<MoveTo>();
            mover.targetTransform = targetTransform;
            mover.speed = speed;
            
            return mover;
        }
        
        /// <summary>
        /// All three stop flags are rewritten on every call, so leaving a parameter at its default
        /// turns that stop back on.
        /// </summary>
        public static StopEnemyMovement AddStopper(this NemesisEnemy nemesisEnemy,
            bool stopDashing = true, bool stopWalking = true, bool stopTeleporting = true)
        {
            var stopper = nemesisEnemy.eid.gameObject.GetOrAddComponent<StopEnemyMovement>();
            stopper.stopDashing = stopDashing;
            stopper.stopWalking = stopWalking;
            stopper.stopTeleporting = stopTeleporting;
            return stopper;
        }
        
        public static TeleportOnCondition AddTeleportOnCondition(this NemesisEnemy nemesisEnemy,
            bool processPassively = true, bool processIfEnemyDead = false, bool onDeadcaught = true, bool returnOnFirstSuccess = true)
        {
            // AddComponent lets several TeleportOnCondition components live on one enemy.
            var teleportOnCondition = nemesisEnemy.gameObject.AddComponent<TeleportOnCondition>();
            teleportOnCondition.processPassively = processPassively;
            teleportOnCondition.processIfEnemyDead = processIfEnemyDead;
            teleportOnCondition.onDeadcaught = onDeadcaught;
            teleportOnCondition.returnOnFirstSuccess = returnOnFirstSuccess;
            
            // The key equals the count of TeleportOnCondition.GlobalConditions at the time of this
            // call, e.g. 3 when it holds three entries.
            teleportOnCondition.globalConditionKey = TeleportOnCondition.GlobalConditions.Count;
            
            return teleportOnCondition;
        }

        /// <summary>
        /// Sets the offset only when one is given; otherwise the component keeps its current
        /// offset.
        /// </summary>
        public static TeleportToPlayer AddTeleportToPlayer(NemesisEnemy nemesisEnemy, Vector3? offset = null)
        {
            var teleportToPlayer = nemesisEnemy.eid.GetOrAddComponent<TeleportToPlayer>();
            if (offset is not null)
                teleportToPlayer.offset = (Vector3)offset;
            
            return teleportToPlayer;
        }

        /// <summary>
        /// Disables the eid, destroys the enemy component, and destroys the first component of type
        /// T in the hierarchy. The destroys take effect at the end of the frame.
        /// </summary>
        public static NemesisEnemy RemoveEnemyLogic<T>(NemesisEnemy nemesisEnemy) where T : Component
        {
            nemesisEnemy.eid.enabled = false;
            Object.Destroy(nemesisEnemy.enemy);
            Object.Destroy(nemesisEnemy.transform.GetComponentInChildren<T>());

            return nemesisEnemy;
        }
        
        /// <summary>
        /// A MaliciousFace enemy also gets DontCatch on the face's parent transform, not only on
        /// the eid.
        /// </summary>
        public static DontCatch AddDontCatch(this NemesisEnemy nemesisEnemy)
        {
            var dontCatch = nemesisEnemy.eid.GetOrAddComponent<DontCatch>();

            if (nemesisEnemy.eid.TryGetComponent<MaliciousFace>(out var face))
            {
                var parent = face.transform.parent;
                parent.GetOrAddComponent<DontCatch>();
            }
            return dontCatch;
        }
        
        public static DontEnrage AddDontEnrage(NemesisEnemy nemesisEnemy)
        {
            var dontEnrage = nemesisEnemy.eid.GetOrAddComponent<DontEnrage>();
            
            return dontEnrage;
        }

        /// <summary>
        /// Stores the name given to ParentPuppetTo. MakeEnemyScale passes the name of its scale
        /// wrapper here.
        /// </summary>
        public static ParentPuppetTo AddParentPuppetTo(NemesisEnemy nemesisEnemy, string objectName)
        {
            var parentPuppetTo = nemesisEnemy.eid.gameObject.GetOrAddComponent<ParentPuppetTo>();
            parentPuppetTo.objectName = objectName;

            return parentPuppetTo;
        }
        
        /// <summary>
        /// Default distance limit is 22.5.
        /// </summary>
        public static PowerStayClose AddPowerStayClose(NemesisEnemy power, float distanceLimit = 22.5f)
        {
            var powerStayClose = power.eid.GetOrAddComponent<PowerStayClose>();
            powerStayClose.distanceLimit = distanceLimit;
            
            return powerStayClose;
        }
        
        public static PowerNoJuggle AddPowerNoJuggle(NemesisEnemy power)
        {
            var powerNoJuggle = power.eid.GetOrAddComponent<PowerNoJuggle>();
            return powerNoJuggle;
        }
        
        public static InsurrectionistNoStomped AddInsurrectionistNoStomped(NemesisEnemy insurrectionist)
        {
            var insurrectionistNoStomped = insurrectionist.eid.GetOrAddComponent<InsurrectionistNoStomped>();
            return insurrectionistNoStomped;
        }
        
        public static void AddInsurrectionistNoStomped(NemesisEnemy[] insurrectionists)
        {
            foreach (var insurrectionist in insurrectionists)
                AddInsurrectionistNoStomped(insurrectionist);
        }
        
        /// <summary>
        /// Returns the direct child named "Opener" of the case enemy's transform.
        /// </summary>
        public static GameObject GetCaseOpener(this NemesisEnemy caseEnemy)
        {
            var opener = caseEnemy.transform.Find("Opener");
            return opener.gameObject;
        }

        /// <summary>
        /// InstantiateEnemy picks its branch from the prefab's own name, not from the "EmptyCase"
        /// dictionary key used here.
        /// </summary>
        public static NemesisEnemy InstantiateEmptyCase(Vector3 position, Quaternion rotation, Transform waveTransform)
        {
            var caseEnemy = InstantiateEnemy(LevelAssets.Enemies["EmptyCase"], position, rotation, waveTransform);
            return caseEnemy;
        }

        /// <summary>
        /// The statue is added with an empty arena array and no spawn effect, so the statue itself
        /// is not added to any arena. Each given arena instead receives the StatueActivator child.
        /// The quick-spawn flag and the wake-up speed multiplier go to the statue's StatueFake.
        /// </summary>
        public static NemesisEnemy AddCerberusStatue(Transform waveTransform, Vector3 position, Quaternion rotation,
            ActivateNextWave[] anwsToAdd = null, ActivateArena[] arenaSources = null,
            float wakeUpSpeedMultiplier = 1f, bool quickSpawn = true)
        {
            anwsToAdd ??= new ActivateNextWave[0];
            arenaSources ??= new ActivateArena[0];
            
            var statue = AddEnemy(waveTransform, LevelAssets.Enemies["CerberusStatue"], position, rotation, anwsToAdd, new ActivateArena[0], false);

            var statueActivator = statue.transform.Find("StatueActivator").gameObject;
            foreach (var arena in arenaSources)
                Util.ArrayAdd(ref arena.enemies, statueActivator, -1);

            var statueFake = statue.transform.GetComponentInChildren<StatueFake>(true);
            statueFake.quickSpawn = quickSpawn;
            // A new StatueSpeed is added on each call, carrying the wake-up multiplier.
            statueFake.gameObject.AddComponent<StatueSpeed>().multiplier = wakeUpSpeedMultiplier;
            
            // AddEnemy leaves enemies inactive; the statue is turned back on, so its root is
            // active when this returns.
            statue.gameObject.SetActive(true);

            return statue;
        }
    }
}
