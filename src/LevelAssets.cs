/*
 * Loads game prefabs, particles, audio, materials and textures once and caches them in static
 * dictionaries keyed by short names that the rest of the plugin looks up. GetAllAssets runs
 * fifteen loaders in a fixed order. Most loaders fetch Addressables assets synchronously through
 * Ass; some first ask the SpawnerArmExtras prefab registry through GetSpawnerPrefab and fall back
 * to the stock address when it has no entry. Textures are read from resources embedded in the
 * plugin through Util. Two steps sit outside GetAllAssets: SetUpCustomEnemyPlaceholders, which
 * fills still-null custom enemy slots with empty persistent GameObjects and so belongs after the
 * enemy loaders, and GetAudioClipsMusicBundle, which reads music from a separate bundle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using System.Linq;
using SpawnerArmExtras;

namespace BillionNemesis
{
    /// <summary>
    /// Every member is static, so one set of dictionaries is shared by the whole plugin and filled
    /// in place by the Get methods.
    /// </summary>
    public static class LevelAssets
    {

        /// <summary>
        /// Stays null until GetAudioClipsMusicBundle gets a bundle from Util.GetBundle; it keeps
        /// that reference afterwards.
        /// </summary>
        public static AssetBundle MusicBundle = null;

        /// <summary>
        /// Starts an Addressables load for the key and blocks on WaitForCompletion, so the caller
        /// gets a finished result before its next line runs; every loader below relies on this
        /// synchronous behaviour. The key is any Addressables key, not only an asset path, as the
        /// VirtueInsignia entry shows.
        /// </summary>
        public static T Ass<T>(string path)
        {
            return Addressables.LoadAssetAsync<T>(path).WaitForCompletion();
        }
        /// <summary>
        /// GameObject shortcut for Ass, used for every prefab in this class.
        /// </summary>
        public static GameObject AssGO(string path)
        {
            return Ass<GameObject>(path);
        }

        /// <summary>
        /// Returns the prefab registered under the key in EnemyAssets.Prefabs, or null when the key
        /// is absent. That null return is what lets the loaders write GetSpawnerPrefab(...) ??
        /// AssGO(...) and fall back to the stock asset.
        /// </summary>
        public static GameObject GetSpawnerPrefab(string key)
        {
            if (EnemyAssets.Prefabs.TryGetValue(key, out var prefab))
            {
                return prefab;
            }
            return null;
        }

        /// <summary>
        /// The numbers in each loader's log line (1/15 to 15/15) follow this call order, so adding
        /// or removing a step means renumbering those messages. Custom enemy placeholders and the
        /// music bundle are not part of this sequence and must be started separately.
        /// </summary>
        public static void GetAllAssets()
        {
            GetEnemiesHusks();
            GetEnemiesMachines();
            GetEnemiesDemons();
            GetEnemiesAngels();
            GetEnemiesOther();
            GetEnemiesBosses();
            GetEnemiesFromBundles();
            GetObjectsMain();
            GetObjectsSecondary();
            GetObjectsObstacles();
            GetParticles();
            GetAudioClips();
            GetMaterials();
            GetTextures();
            GetDebugObjects();
        }

        public static void GetEnemiesHusks()
        {
            // Dictionary writes use the indexer, so they replace the seeded null entries, and a
            // key that was never seeded is simply added.
            Plugin.Logger.LogInfo("Getting husk enemy assets... (1/15)");

            Enemies["Filth"] = AssGO("Assets/Prefabs/Enemies/Filth.prefab");
            Enemies["Stray"] = AssGO("Assets/Prefabs/Enemies/Stray.prefab");
            Enemies["Stalker"] = AssGO("Assets/Prefabs/Enemies/Stalker.prefab");
            Enemies["Schism"] = AssGO("Assets/Prefabs/Enemies/Schism.prefab");
            Enemies["Soldier"] = AssGO("Assets/Prefabs/Enemies/Soldier.prefab");
            // Keys are the names callers use and need not match the prefab file: Insurrectionist
            // loads Sisyphus.prefab.
            Enemies["Insurrectionist"] = AssGO("Assets/Prefabs/Enemies/Sisyphus.prefab");
            Enemies["Ferryman"] = AssGO("Assets/Prefabs/Enemies/Ferryman.prefab");
            Enemies["MirrorReaper"] = AssGO("Assets/Prefabs/Enemies/MirrorReaperCyberGrind.prefab");
        }

        public static void GetEnemiesMachines()
        {
            Plugin.Logger.LogInfo("Getting machine enemy assets... (2/15)");

            Enemies["Drone"] = AssGO("Assets/Prefabs/Enemies/Drone.prefab");
            Enemies["Streetcleaner"] = AssGO("Assets/Prefabs/Enemies/Streetcleaner.prefab");
            Enemies["Swordsmachine"] = AssGO("Assets/Prefabs/Enemies/SwordsMachine NonBoss.prefab");
            Enemies["Mindflayer"] = AssGO("Assets/Prefabs/Enemies/Mindflayer.prefab");
            Enemies["Sentry"] = AssGO("Assets/Prefabs/Enemies/Turret.prefab");
            Enemies["Gutterman"] = AssGO("Assets/Prefabs/Enemies/Gutterman.prefab");
            Enemies["Guttertank"] = AssGO("Assets/Prefabs/Enemies/Guttertank.prefab");
            Enemies["RocketLauncher"] = AssGO("Assets/Prefabs/Enemies/CentaurRocketLauncherStand.prefab");
            Enemies["RocketLauncherNoStand"] = AssGO("Assets/Prefabs/Enemies/CentaurRocketLauncher.prefab");
            // Because ?? evaluates its right side only when the left is null, a registry entry
            // named CentaurMortar is stored and the Addressables load is skipped entirely. Only
            // when the registry has no entry is the stock prefab loaded.
            Enemies["Mortar"] = GetSpawnerPrefab("CentaurMortar") ?? AssGO("Assets/Prefabs/Enemies/CentaurMortar.prefab");
            Enemies["Tower"] = GetSpawnerPrefab("CentaurTower") ?? AssGO("Assets/Prefabs/Enemies/CentaurTower.prefab");
        }

        public static void GetEnemiesDemons()
        {
            Plugin.Logger.LogInfo("Getting demon enemy assets... (3/15)");

            // Registry keys can differ from the dictionary key; MaliciousFace is looked up with
            // the key as written, but the Eye entries below use DroneFlesh names.
            Enemies["MaliciousFace"] = GetSpawnerPrefab("MaliciousFace") ?? AssGO("Assets/Prefabs/Enemies/Malicious Face.prefab");
            Enemies["Cerberus"] = AssGO("Assets/Prefabs/Enemies/Cerberus.prefab");
            Enemies["CerberusStatue"] = AssGO("Assets/Prefabs/Enemies/CerberusStatue.prefab");
            Enemies["CerberusStatueWhite"] = AssGO("Assets/Prefabs/Enemies/CerberusStatueWhite.prefab");
            Enemies["Idol"] = GetSpawnerPrefab("Idol") ?? AssGO("Assets/Prefabs/Enemies/Idol.prefab");
            Enemies["Mannequin"] = AssGO("Assets/Prefabs/Enemies/Mannequin.prefab");
            Enemies["MannequinPoser"] = AssGO("Assets/Prefabs/Enemies/MannequinPoserWithEnemy.prefab");
            Enemies["Deathcatcher"] = GetSpawnerPrefab("Deathcatcher") ?? AssGO("Assets/Prefabs/Enemies/Deathcatcher.prefab");
            Enemies["DeathcatcherCase"] = GetSpawnerPrefab("DeathcatcherCase") ?? AssGO("Assets/Prefabs/Enemies/DeathcatcherCase.prefab");
            Enemies["DeathcatcherClosed"] = AssGO("Assets/Prefabs/Enemies/DeathcatcherClosed.prefab");
            Enemies["HideousMass"] = AssGO("Assets/Prefabs/Enemies/Mass.prefab");
        }

        public static void GetEnemiesAngels()
        {
            Plugin.Logger.LogInfo("Getting angel enemy assets... (4/15)");

            Enemies["Virtue"] = GetSpawnerPrefab("Virtue") ?? AssGO("Assets/Prefabs/Enemies/Virtue.prefab");
            Enemies["Providence"] = AssGO("Assets/Prefabs/Enemies/Providence.prefab");
            Enemies["PowerEffect"] = AssGO("Assets/Prefabs/Enemies/PowerWithSpawnEffect.prefab");
            Enemies["Power"] = AssGO("Assets/Prefabs/Enemies/Power.prefab");
        }

        public static void GetEnemiesOther()
        {
            Plugin.Logger.LogInfo("Getting other enemy assets... (5/15)");

            // Eye, EyeYellow and EyeMalicious map to the registry keys DroneFlesh,
            // DroneFleshCamera and DroneSkull, with variant prefabs as the fallbacks.
            Enemies["Eye"] = GetSpawnerPrefab("DroneFlesh") ?? AssGO("Assets/Prefabs/Enemies/DroneFlesh.prefab");
            Enemies["EyeYellow"] = GetSpawnerPrefab("DroneFleshCamera") ?? AssGO("Assets/Prefabs/Enemies/DroneFleshCamera Variant.prefab");
            Enemies["EyeMalicious"] = GetSpawnerPrefab("DroneSkull") ?? AssGO("Assets/Prefabs/Enemies/DroneSkull Variant.prefab");
            Enemies["VeryCancerousRodent"] = AssGO("Assets/Prefabs/Enemies/Very Cancerous Rodent.prefab");
            // The four bomb spawner entries come from the Spawners subfolder rather than the main
            // Enemies folder.
            Enemies["BombSpawner"] = AssGO("Assets/Prefabs/Enemies/Spawners/BombEnemySpawner.prefab");
            Enemies["BombSpawnerBreaker"] = AssGO("Assets/Prefabs/Enemies/Spawners/BombEnemySpawnerBreaker Variant.prefab");
            Enemies["BombSpawnerGutterman"] = AssGO("Assets/Prefabs/Enemies/Spawners/BombEnemySpawnerGutterman Variant.prefab");
            Enemies["BombSpawnerGuttertank"] = AssGO("Assets/Prefabs/Enemies/Spawners/BombEnemySpawnerGuttertank Variant.prefab");
        }

        public static void GetEnemiesBosses()
        {
            Plugin.Logger.LogInfo("Getting boss enemy assets... (6/15)");

            Plugin.Logger.LogInfo("Getting EVIL ASS SHIT 9000");
            Enemies["Gabriel"] = AssGO("Assets/Prefabs/Enemies/Gabriel.prefab");
            Enemies["Gabriel2"] = AssGO("Assets/Prefabs/Enemies/Gabriel 2nd.prefab");
            Enemies["V2"] = AssGO("Assets/Prefabs/Enemies/V2.prefab");
            Enemies["V2.2"] = AssGO("Assets/Prefabs/Enemies/V2 Green Arm Variant.prefab");
            Enemies["BigJohninator"] = AssGO("Assets/Prefabs/Enemies/Big Johninator.prefab");
            Enemies["Minotaur"] = AssGO("Assets/Prefabs/Enemies/Minotaur.prefab");
            Enemies["MinosPrime"] = AssGO("Assets/Prefabs/Enemies/MinosPrime.prefab");
            Enemies["SisyphusPrime"] = AssGO("Assets/Prefabs/Enemies/SisyphusPrime.prefab");
        }

        public static void GetEnemiesFromBundles()
        {
            Plugin.Logger.LogInfo("Getting bundled enemy assets... (7/15)");

            // These entries have no Addressables fallback. When the registry lacks a key the slot
            // is set to null, and SetUpCustomEnemyPlaceholders later fills the elite slots that
            // stay null.
            Enemies["Geryon"] = GetSpawnerPrefab("Geryon");
            Enemies["EliteFilth"] = GetSpawnerPrefab("EliteFilth");
            Enemies["EliteStray"] = GetSpawnerPrefab("EliteStray");
            Enemies["EliteSchism"] = GetSpawnerPrefab("EliteSchism");
            Enemies["EliteSoldier"] = GetSpawnerPrefab("EliteSoldier");
            Enemies["EliteDrone"] = GetSpawnerPrefab("EliteDrone");
            Enemies["EliteStreetcleaner"] = GetSpawnerPrefab("EliteStreetcleaner");
            Enemies["EliteMaliciousFace"] = GetSpawnerPrefab("EliteMaliciousFace");
            Enemies["EliteVirtue"] = GetSpawnerPrefab("EliteVirtue");
            Enemies["EliteProvidence"] = GetSpawnerPrefab("EliteProvidence");
        }

        public static void SetUpCustomEnemyPlaceholders()
        {
            var unsolvedCustomEnemyNames = new List<string>();
            foreach (var customEnemyName in CustomEnemyNames)
            {
                // The indexer throws KeyNotFoundException for a name that is not a key in Enemies,
                // so every entry in CustomEnemyNames needs a seeded key there; all current names
                // have one.
                if (Enemies[customEnemyName] == null)
                    unsolvedCustomEnemyNames.Add(customEnemyName);
            }

            // The message is logged only when at least one placeholder will be created, which is
            // why the names are collected in a first pass.
            if (unsolvedCustomEnemyNames.Count > 0)
                Plugin.Logger.LogInfo("Setting up custom enemy assets...");

            foreach (var customEnemyName in unsolvedCustomEnemyNames)
            {
                // Creates a GameObject in the active scene that holds only its Transform and has a
                // name such as "Watchtower NemesisPlaceholder".
                var prefab = new GameObject(customEnemyName + " NemesisPlaceholder");
                // Without this the object would be destroyed when the scene unloads, and the
                // stored reference would then compare equal to null under Unity's overloaded
                // equality.
                Object.DontDestroyOnLoad(prefab);
                // If this method runs a second time, the filled slots are no longer null, so no
                // duplicate placeholders are made.
                Enemies[customEnemyName] = prefab;
            }
        }

        public static void GetObjectsMain()
        {
            Plugin.Logger.LogInfo("Getting object assets... (8/15)");

            // Objects follows the same pattern as Enemies: the Altar and AltarBlue entries prefer
            // a registry prefab, and the other entries always load from Addressables.
            Objects["Checkpoint"] = AssGO("Assets/Prefabs/Levels/Checkpoint.prefab");
            Objects["CheckpointReusable"] = AssGO("Assets/Prefabs/Levels/CheckpointReusable.prefab");
            Objects["Altar"] = GetSpawnerPrefab("Altar") ?? AssGO("Assets/Prefabs/Levels/Interactive/Altar.prefab");
            Objects["AltarBlue"] = GetSpawnerPrefab("AltarBlue") ?? AssGO("Assets/Prefabs/Levels/Interactive/Altar (Blue).prefab");
            Objects["AltarRed"] = AssGO("Assets/Prefabs/Levels/Interactive/Altar (Red).prefab");
            Objects["AltarTorch"] = AssGO("Assets/Prefabs/Levels/Interactive/Altar (Torch) Variant.prefab");
            Objects["HookpointGreen"] = AssGO("Assets/Prefabs/Levels/Interactive/GrapplePoint.prefab");
            Objects["HookpointBlue"] = AssGO("Assets/Prefabs/Levels/Interactive/GrapplePointSlingshot Variant.prefab");
            Objects["HookpointProvidence"] = AssGO("Assets/Prefabs/Levels/Interactive/GrapplePointSlingshotProvidence.prefab");
            Objects["HookpointYellow"] = AssGO("Assets/Prefabs/Levels/Interactive/GrapplePoint Switch Variant.prefab");
            Objects["JumpPad"] = AssGO("Assets/Prefabs/Levels/Interactive/JumpPad.prefab");
            Objects["JumpPadSmall"] = AssGO("Assets/Prefabs/Levels/Interactive/JumpPadSmall Variant.prefab");
            Objects["JumpPadSteam"] = AssGO("Assets/Prefabs/Levels/Interactive/JumpPadSteam Variant.prefab");
        }

        public static void GetObjectsSecondary()
        {
            Plugin.Logger.LogInfo("Getting secondary object assets... (9/15)");

            Objects["ElectricityBox"] = AssGO("Assets/Prefabs/Levels/Interactive/ElectricityBox.prefab");
            Objects["TeslaCoils"] = AssGO("Assets/Prefabs/Levels/Interactive/Tesla Coils.prefab");
            // The Terminal keys load the Shop prefabs.
            Objects["Terminal"] = AssGO("Assets/Prefabs/Levels/Shop.prefab");
            Objects["TerminalTestament"] = AssGO("Assets/Prefabs/Levels/Shop Testament.prefab");
            Objects["TerminalPrime"] = AssGO("Assets/Prefabs/Levels/Shop Prime.prefab");
            Objects["TerminalPrime1"] = AssGO("Assets/Prefabs/Levels/Shop Prime 1.prefab");
            Objects["Book"] = AssGO("Assets/Prefabs/Items/Book.prefab");
            Objects["Plank"] = AssGO("Assets/Prefabs/Levels/Interactive/Plank.prefab");
            Objects["PlankBlocker"] = AssGO("Assets/Prefabs/Levels/Interactive/Plank (Blocker) Variant.prefab");
            Objects["PierPlatform"] = AssGO("Assets/Prefabs/Levels/PierPlatform.prefab");
            Objects["PierStairs"] = AssGO("Assets/Prefabs/Levels/PierStairs.prefab");
            Objects["Metal"] = AssGO("Assets/Prefabs/Sandbox/Procedural Metal Cube Variant.prefab");
            // Lava is the only sandbox object that checks the registry first.
            Objects["Lava"] = GetSpawnerPrefab("Lava") ?? AssGO("Assets/Prefabs/Sandbox/Lava.prefab");
            Objects["Invisible"] = AssGO("Assets/Prefabs/Sandbox/Procedural Invisible Cube Variant.prefab");
            Objects["SandboxCube"] = AssGO("Assets/Prefabs/Sandbox/Procedural Cube.prefab");
            Objects["NoPass"] = AssGO("Assets/Prefabs/Decals/NoPass.prefab");
        }

        public static void GetObjectsObstacles()
        {
            Plugin.Logger.LogInfo("Getting obstacle object assets... (10/15)");

            Objects["Crusher"] = AssGO("Assets/Prefabs/Levels/Obstacles/Crusher Symmetrical.prefab");
            Objects["Fan"] = AssGO("Assets/Prefabs/Levels/Obstacles/Fan.prefab");
            Objects["Grinder"] = AssGO("Assets/Prefabs/Levels/Obstacles/Grinders.prefab");
            Objects["EnergyBeam"] = AssGO("Assets/Prefabs/Levels/Obstacles/EnergyBeamHuge.prefab");
            // BrainBeam can come from the registry; its obstacle variant always comes from the
            // stock path.
            Objects["BrainBeam"] = GetSpawnerPrefab("BrainBeam") ?? AssGO("Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Centaur Brain Beam.prefab");
            Objects["BrainBeamObstacle"] = AssGO("Assets/Prefabs/Attacks and Projectiles/Hitscan Beams/Centaur Brain Beam Obstacle Variant.prefab");
            // Loaded by a bare address instead of an asset path, which Addressables accepts as a
            // key.
            Objects["VirtueInsignia"] = AssGO("Virtue Insignia");
        }

        public static void GetParticles()
        {
            Plugin.Logger.LogInfo("Getting particle assets... (11/15)");

            Particles["SpawnHeavy"] = AssGO("Assets/Particles/Spawn Effects/SpawnEffect Heavy.prefab");
            Particles["RageEffect"] = AssGO("Assets/Particles/Enemies/RageEffect.prefab");
            Particles["Break"] = AssGO("Assets/Particles/Breaks/BreakParticle.prefab");
            Particles["BreakBig"] = AssGO("Assets/Particles/Breaks/BreakParticleBig.prefab");
            Particles["BreakMetal"] = AssGO("Assets/Particles/Breaks/BreakParticleMetal.prefab");
        }

        public static void GetAudioClips()
        {
            Plugin.Logger.LogInfo("Getting audio assets... (12/15)");

            // Clips and soundtrack assets go into two dictionaries because each is typed to its
            // own asset type.
            AudioClips["Shutdown"] = Ass<AudioClip>("Assets/Sounds/Weapons/Bluezone-Autobots-shutdown-003.wav");
            SoundtrackSongs["MirrorRim"] = Ass<SoundtrackSong>("Assets/Data/Soundtrack/Levels/Act 3/Fraud/Mirror Rim.asset");
        }

        public static void GetAudioClipsMusicBundle()
        {
            // Any exception from getting the bundle or loading from it is caught, so a missing
            // bundle only produces a warning and the music entries keep their earlier values,
            // which is null by default.
            try
            {
                // MusicBundle is assigned before the loads, so it keeps the bundle even if a later
                // LoadAsset call fails.
                MusicBundle = Util.GetBundle("nemesismusic.bundle");

                // AssetBundle.LoadAsset returns null for a name that is not in the bundle, so a
                // wrong path leaves a null clip without an exception. If GetBundle returned null,
                // this line throws NullReferenceException, which the catch handles.
                AudioClips["P-E I WILL YOU TO DIE"] = MusicBundle.LoadAsset<AudioClip>("Assets/Music/BillionNemesis/P-E I WILL YOU TO DIE.wav");
                AudioClips["P-E ENTROPY FLESH ABYSS"] = MusicBundle.LoadAsset<AudioClip>("Assets/Music/BillionNemesis/P-E ENTROPY FLESH ABYSS.wav");
            }
            catch (System.Exception e)
            {
                Plugin.Logger.LogWarning("No budnle\n" + e);
            }
        }

        public static void GetMaterials()
        {
            Plugin.Logger.LogInfo("Getting materials... (13/15)");

            // Materials are typed loads through Ass rather than AssGO.
            Materials["ArenaWall"] = Ass<Material>("Assets/Materials/ArenaWall.mat");
            Materials["BlackNonPSX"] = Ass<Material>("Assets/Materials/Black/Black Non-PSX.mat");
        }

        public static void GetTextures()
        {
            Plugin.Logger.LogInfo("Getting hellevator textures... (14/15)");

            // Each name serves both as the dictionary key and as the file name inside the embedded
            // resource path.
            var names = new string[] {
                "Logo",
                "IconThorn",
                "La_creatura",
                "RadianceNerf",
                "RadianceNerfHalo",
                "TheodoreRoosevelt"
            };
            foreach (var name in names)
                Textures[name] = Util.LoadEmbeddedTexture($"BillionNemesis.Assets.Other.{name}.png", name);
            // Repeat makes the texture tile when UVs go beyond the 0 to 1 range. This line assumes
            // the load above returned a texture; a null entry would throw here.
            Textures["IconThorn"].wrapMode = TextureWrapMode.Repeat;

            names = new string[] {
                "corpses",
                "corpses-decayed",
                "corpses-decayeds",
                "corpsessmall",
                "flesh",
                "flesh1",
                "flesh1s",
                "flesh1-shiny",
                "flesh2",
                "flesh2Small",
                "flesh3",
                "flesh3s",
                "flesh3B",
                "flesh5",
                "minced",
                "minced2s",
                "teeth2a",
                "teeth-bottom",
                "teeth-front",
                "teeth-fronts",
                "teeth-lit",
                "veins1s",
                "veins5"
            };
            // Names loaded here but not seeded in Textures, such as flesh5 and minced2s, are added
            // by the indexer instead of replacing a null entry.
            foreach (var name in names)
                Textures[name] = Util.LoadEmbeddedTexture($"BillionNemesis.Assets.Gluttony.{name}.png", name);
            // The skybox is the only texture read from the Heresy folder, so it is loaded on its
            // own.
            Textures["HeresySkybox"] = Util.LoadEmbeddedTexture($"BillionNemesis.Assets.Heresy.HeresySkybox.png", "HeresySkybox");

            names = new string[] {
                "final door2L",
                "final door2LB 2",
                "final door2LB",
                "finalframeL2",
                "finalframeL2B",
                "finalframeL3",
                "finalframeT 1",
                "finalframeT",
                "finalframeTB"
            };
            foreach (var name in names)
                Textures[name] = Util.LoadEmbeddedTexture($"BillionNemesis.Assets.Elevator.{name}.png", name);

            Plugin.Logger.LogInfo("Getting batch hellevator textures... (14.5/15)");

            // Copies the keys to an array first, so the loop can assign to Textures while it
            // iterates without enumerating the dictionary it is changing.
            foreach (var name in Textures.Keys.ToArray())
            {
                // Only keys that begin with "batch " are handled; in the seeded set these are the
                // twenty batch entries.
                if (!name.StartsWith("batch "))
                {
                    continue;
                }

                // For the key "batch 2-3", removing "batch " leaves "2-3", so the first character
                // is '2'. An empty remainder gives the default char '\0', which matches no case
                // below.
                var layerChar = name.Replace("batch ", "").FirstOrDefault();
                // Maps the layer digit 0 to 5 to the name of its resource folder; any other
                // character maps to the empty string.
                var layerText = layerChar switch
                {
                    '0' => "_0_Prelude",
                    '1' => "_1_Limbo",
                    '2' => "_2_Lust",
                    '3' => "_3_Gluttony",
                    '4' => "_4_Greed",
                    '5' => "_5_Wrath",
                    _ => "",
                };

                // The load below still runs with the empty folder segment, so the only signal that
                // a key is malformed is this warning plus whatever the loader does with a name it
                // cannot find.
                if (layerText == "")
                    Plugin.Logger.LogWarning("Couldn't find layer number in batch texture key");
                // For "batch 2-3" the resource name is
                // BillionNemesis.Assets.BatchMaterialEnvironment._2_Lust.batch 2-3.png, and the
                // result replaces the same key's entry.
                Textures[name] = Util.LoadEmbeddedTexture($"BillionNemesis.Assets.BatchMaterialEnvironment.{layerText}.{name}.png", name);
            }
        }

        public static void GetDebugObjects()
        {
            Plugin.Logger.LogInfo("Getting debug object assets... (15/15)");

            // Debug objects have their own dictionary, loaded last as step 15.
            DebugObjects["AxisPoint"] = AssGO("Assets/Prefabs/Sandbox/Previews/Axis Point Variant.prefab");
        }

        /// <summary>
        /// Seeds every known enemy name with null so that the keys exist before any loader runs.
        /// Keys that no loader here sets, such as Gabriel3 and LuciferPrime, and that are not
        /// custom names, stay null, so callers must handle a null value.
        /// </summary>
        public static Dictionary<string, GameObject> Enemies = new Dictionary<string, GameObject>()
        {
            { "Filth", null },
            { "Stray", null },
            { "Stalker", null },
            { "Schism", null },
            { "Soldier", null },
            { "Insurrectionist", null },
            { "Ferryman", null },
            { "MirrorReaper", null },
            { "Drone", null },
            { "Streetcleaner", null },
            { "Swordsmachine", null },
            { "Mindflayer", null },
            { "Sentry", null },
            { "Gutterman", null },
            { "Guttertank", null },
            { "RocketLauncher", null },
            { "RocketLauncherNoStand", null },
            { "Mortar", null },
            { "Tower", null },
            { "MaliciousFace", null },
            { "Cerberus", null },
            { "CerberusStatue", null },
            { "CerberusStatueWhite", null },
            { "Idol", null },
            { "Mannequin", null },
            { "MannequinPoser", null },
            { "Deathcatcher", null },
            { "DeathcatcherCase", null },
            { "DeathcatcherClosed", null },
            { "HideousMass", null },
            { "Virtue", null },
            { "Providence", null },
            { "PowerEffect", null },
            { "Power", null },
            { "Eye", null },
            { "EyeYellow", null },
            { "EyeMalicious", null },
            { "VeryCancerousRodent", null },
            { "BombSpawner", null },
            { "BombSpawnerBreaker", null },
            { "BombSpawnerGutterman", null },
            { "BombSpawnerGuttertank", null },
            { "Gabriel", null },
            { "Gabriel2", null },
            { "Gabriel3", null },
            { "V2", null },
            { "V2.2", null },
            { "BigJohninator", null },
            { "Minotaur", null },
            { "Geryon", null },
            { "MinosPrime", null },
            { "SisyphusPrime", null },
            { "LuciferPrime", null },

            // Nemesis 2 enemies
            { "NullifierCase", null },
            { "DisarmerCase", null },
            { "JumpblockCase", null },
            { "DashblockCase", null },
            { "EmptyCase", null },
            { "IdolCase", null },
            { "EnragerCase", null },
            { "LumenCase", null },
            { "PuppeteerCase", null },
            { "SanderCase", null },
            { "ScorchCase", null },
            { "Watchtower", null },
            { "BlackHoleLauncher", null },
            { "FuchsiaUpDown", null },
            { "FuchsiaUp", null },
            { "FuchsiaDown", null },
            { "Fuchsia", null },
            { "ShockwaveShuffler", null },
            { "Enrager", null },
            { "Lumen", null },
            { "Puppeteer", null },
            { "Sander", null },
            { "Scorch", null },
            { "Phaser", null },
            { "Flanger", null },
            { "Quaternion", null },
            { "Nullifier", null },
            { "Disarmer", null },
            { "Jumpblock", null },
            { "Dashblock", null },
            { "Absorbsmachine", null },

            // Nemesis 3 enemies
            { "EliteFilth", null },
            { "EliteStray", null },
            { "EliteSchism", null },
            { "EliteSoldier", null },
            { "EliteDrone", null },
            { "EliteStreetcleaner", null },
            { "EliteMaliciousFace", null },
            { "EliteVirtue", null },
            { "EliteProvidence", null },
            { "HarpoonGun", null },
        };

        /// <summary>
        /// Names from CustomEnemyNames that each also have a matching "Case" entry (EnragerCase and
        /// so on). No code in this class reads this list.
        /// </summary>
        public static string[] CustomEnemyIdollikeNames =
        {
            "Enrager",
            "Lumen",
            "Puppeteer",
            "Sander",
            "Scorch"
        };

        /// <summary>
        /// Another subset of CustomEnemyNames, likewise paired with "Case" entries. No code in this
        /// class reads it.
        /// </summary>
        public static string[] CustomEnemyDeathcatcherlikeNames =
        {
            "Nullifier",
            "Disarmer",
            "Jumpblock",
            "Dashblock"
        };

        /// <summary>
        /// The enemy slots SetUpCustomEnemyPlaceholders may fill. Each name must also be a key in
        /// Enemies, or the placeholder pass throws when it reads that slot.
        /// </summary>
        public static string[] CustomEnemyNames =
        {
            // Set 2
            "NullifierCase",
            "DisarmerCase",
            "JumpblockCase",
            "DashblockCase",
            "EmptyCase",
            "IdolCase",
            "EnragerCase",
            "LumenCase",
            "PuppeteerCase",
            "SanderCase",
            "ScorchCase",
            "Watchtower",
            "BlackHoleLauncher",
            "FuchsiaUpDown",
            "FuchsiaUp",
            "FuchsiaDown",
            "Fuchsia",
            "ShockwaveShuffler",
            "Enrager",
            "Lumen",
            "Puppeteer",
            "Sander",
            "Scorch",
            "Phaser",
            "Flanger",
            "Quaternion",
            "Nullifier",
            "Disarmer",
            "Jumpblock",
            "Dashblock", 
            "Absorbsmachine",

            // Set 3
            "EliteFilth",
            "EliteStray",
            "EliteSchism",
            "EliteSoldier",
            "EliteDrone",
            "EliteStreetcleaner",
            "EliteMaliciousFace",
            "EliteVirtue",
            "EliteProvidence",
            "HarpoonGun"
        };

        /// <summary>
        /// Seeded object keys. The loaders write all of them; only a failed load or a null registry
        /// result leaves an entry null.
        /// </summary>
        public static Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>()
        {
            { "Checkpoint", null },
            { "CheckpointReusable", null },
            { "Altar", null },
            { "AltarBlue", null },
            { "AltarRed", null },
            { "AltarTorch", null },
            { "HookpointGreen", null },
            { "HookpointBlue", null },
            { "HookpointYellow", null },
            { "HookpointProvidence", null },
            { "JumpPad", null },
            { "JumpPadSmall", null },
            { "JumpPadSteam", null },
            { "ElectricityBox", null },
            { "TeslaCoils", null },
            { "Terminal", null },
            { "TerminalTestament", null },
            { "TerminalPrime", null },
            { "TerminalPrime1", null },
            { "Book", null },
            { "Plank", null },
            { "PlankBlocker", null },
            { "PierPlatform", null },
            { "PierStairs", null },
            { "Metal", null },
            { "Lava", null },
            { "Invisible", null },
            { "SandboxCube", null },
            { "NoPass", null },
            { "Crusher", null },
            { "Fan", null },
            { "Grinder", null },
            { "EnergyBeam", null },
            { "BrainBeam", null },
            { "BrainBeamObstacle", null },
            { "VirtueInsignia", null }
        };

        /// <summary>
        /// Particle prefabs, all loaded from Addressables with no registry lookup.
        /// </summary>
        public static Dictionary<string, GameObject> Particles = new Dictionary<string, GameObject>()
        {
            { "SpawnHeavy", null },
            { "RageEffect", null },
            { "Break", null },
            { "BreakBig", null },
            { "BreakMetal", null }
        };

        /// <summary>
        /// Shutdown is filled by GetAudioClips. The two music keys are filled only by
        /// GetAudioClipsMusicBundle and stay null if it is not called or fails.
        /// </summary>
        public static Dictionary<string, AudioClip> AudioClips = new Dictionary<string, AudioClip>()
        {
            { "Shutdown", null },
            { "P-E I WILL YOU TO DIE", null },
            { "P-E ENTROPY FLESH ABYSS", null }
        };

        /// <summary>
        /// Holds SoundtrackSong assets, which are loaded with their own type through Ass.
        /// </summary>
        public static Dictionary<string, SoundtrackSong> SoundtrackSongs = new Dictionary<string, SoundtrackSong>()
        {
            { "MirrorRim", null }
        };

        /// <summary>
        /// Material entries filled by GetMaterials.
        /// </summary>
        public static Dictionary<string, Material> Materials = new Dictionary<string, Material>()
        {
            { "ArenaWall", null },
            { "BlackNonPSX", null }
        };

        /// <summary>
        /// Seeded texture keys. The batch entries at the end are the only ones GetTextures resolves
        /// by key prefix instead of by an explicit name list, so a new batch texture needs only a
        /// seeded key here, plus a matching embedded resource.
        /// </summary>
        public static Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>()
        {
            { "Logo", null },
            { "IconThorn", null },
            { "La_creatura", null },
            { "RadianceNerf", null },
            { "RadianceNerfHalo", null },
            { "TheodoreRoosevelt", null },

            { "corpses", null },
            { "corpses-decayed", null },
            { "corpses-decayeds", null },
            { "corpsessmall", null },
            { "flesh", null },
            { "flesh1", null },
            { "flesh1s", null },
            { "flesh1-shiny", null },
            { "flesh2", null },
            { "flesh2Small", null },
            { "flesh3", null },
            { "flesh3s", null },
            { "flesh3B", null },
            { "minced", null },
            { "teeth2a", null },
            { "teeth-bottom", null },
            { "teeth-front", null },
            { "teeth-fronts", null },
            { "teeth-lit", null },
            { "veins1s", null },
            { "veins5", null },
            { "HeresySkybox", null },

            { "final door2L", null },
            { "final door2LB 2", null },
            { "final door2LB", null },
            { "finalframeL2", null },
            { "finalframeL2B", null },
            { "finalframeL3", null },
            { "finalframeT 1", null },
            { "finalframeT", null },
            { "finalframeTB", null },

            { "batch 0-1", null },
            { "batch 0-2", null },
            { "batch 0-3", null },
            { "batch 0-4", null },
            { "batch 0-5", null },
            { "batch 1-1", null },
            { "batch 1-2", null },
            { "batch 1-4", null },
            { "batch 2-1", null },
            { "batch 2-2", null },
            { "batch 2-3", null },
            { "batch 2-4", null },
            { "batch 3-1", null },
            { "batch 4-1", null },
            { "batch 4-2", null },
            { "batch 4-3", null },
            { "batch 4-4", null },
            { "batch 5-1", null },
            { "batch 5-2", null },
            { "batch 5-3", null },
        };

        /// <summary>
        /// Holds sandbox preview objects, loaded last by GetDebugObjects.
        /// </summary>
        public static Dictionary<string, GameObject> DebugObjects = new Dictionary<string, GameObject>()
        {
            { "AxisPoint", null }
        };

        public static List<object> Things = new List<object>();
    }
}
