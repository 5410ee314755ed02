/*
 * Rebuilds a level when it loads by pulling another level's scene in additively, grafting its
 * objects under a parent, and then adding arenas, enemies, a portal, music and triggers on top.
 * Patch resets the static state and starts the SceneSetup coroutine on the player object.
 * SceneSetup loads and strips the extra scene, runs repair steps, deletes checkpoints and then
 * calls ActualPatch. ActualPatch has to run after the load, because its room builders look up
 * objects under "Root P-1" and "Root P-3" by path. The order of activateableRooms decides which
 * rooms count as neighbours when triggers switch rooms on and off.
 */
using BepInEx;
using BillionNemesis.Func;
using Configgy;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ULTRAKILL.Cheats;
using ULTRAKILL.Portal;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.AI;
using static BillionNemesis.LevelPatches.PatchLevelP_E;
using static BillionNemesis.Func.GeneralFuncs;

namespace BillionNemesis.LevelPatches
{
    /// <summary>
    /// All state is held in static fields, so Patch resets each of them before a new run.
    /// </summary>
    public static class PatchLevelP_E
    {
        /// <summary>
        /// Logged once as a warning at the start of Patch.
        /// </summary>
        const string NobodyIsGoingToBeReadingThisRightItsNotLikeThereIsMuchOfAnythingHereAtLeastForNowNoGuaranteeThoughYouKnowButInRealityIWouldRatherDoPDashEThanAllOfTheEncoreLevelsWhichNobodyEvenKnowsThePossibleReleaseDateOf = "HI";
        /// <summary>
        /// Parent that SceneSetup gives to every kept root object of the additively loaded scene;
        /// it is then offset to (1000, 0, 1000).
        /// </summary>
        public static Transform rootP_1 = null;
        /// <summary>
        /// Empty parent placed at (2000, 0, 2000); SetupActivateableRooms adds an "idk" child to
        /// it, and the portal in P2_IntroSecondHalf leads there.
        /// </summary>
        public static Transform rootP_3 = null;
        /// <summary>
        /// Set at the end of ActualPatch from RenderSettings.skybox.
        /// </summary>
        public static Material skyboxHeresy = null;
        public static Material skyboxTreachery = null;
        /// <summary>
        /// Name passed to SceneManager.GetSceneByName after the additive load; the load itself uses
        /// the addressable key "Level P-1".
        /// </summary>
        public const string sceneNameP_1 = "005a4f2ce549277458596ee0f0d6e88c";
        public const string sceneNameP_3 = "blah blah blah";
        /// <summary>
        /// Rooms in play order; index neighbours (i - 1 and i + 1) decide which rooms stay active.
        /// Patch clears it, and SetupActivateableRooms only appends.
        /// </summary>
        public static List<Transform> activateableRooms = new List<Transform>();

        /// <summary>
        /// Entry point. It needs a live NewMovement singleton, because that object hosts the
        /// coroutine.
        /// </summary>
        public static void Patch()
        {
            Plugin.UseCustomLayerTextScrolling = true;

            // Clearing these keeps a second run from reusing transforms from an earlier scene
            // load.
            rootP_1 = null;
            rootP_3 = null;

            activateableRooms = new List<Transform>();

            skyboxHeresy = null;
            skyboxTreachery = null;

            // The music bundle is fetched only while it is still null, so later runs reuse it.
            if (LevelAssets.MusicBundle == null)
                LevelAssets.GetAudioClipsMusicBundle();

            Plugin.Logger.LogWarning(NobodyIsGoingToBeReadingThisRightItsNotLikeThereIsMuchOfAnythingHereAtLeastForNowNoGuaranteeThoughYouKnowButInRealityIWouldRatherDoPDashEThanAllOfTheEncoreLevelsWhichNobodyEvenKnowsThePossibleReleaseDateOf);

            // The work goes into a coroutine because the extra scene loads over several frames;
            // ActualPatch is passed as the completion callback.
            MonoSingleton<NewMovement>.Instance.StartCoroutine(SceneSetup(ActualPatch));
        }

        /// <summary>
        /// Order matters here. The nav mesh object is created first because P2_IntroSecondHalf
        /// parents its nav cubes under it, and BuildNavMesh runs only after every room builder has
        /// placed its cubes. SetupActivateableRooms must come before the room builders: it creates
        /// "Root P-3/idk", which P2_IntroSecondHalf and P3_idk look up, and it fills the list that
        /// RoomDeactivator reads.
        /// </summary>
        public static void ActualPatch()
        {          
            ObjectFuncs.NemesisNavMeshCreate();

            ElevatorStuff();

            PlaceDeadEnemies();

            SetupActivateableRooms();

            P2_IntroSecondHalf();
            P3_idk();
            P2_BlueSkullArena();
            P1_BossArena();

            P2_IntroFirstHalf();            

            ObjectFuncs.NemesisNavMesh.BuildNavMesh();

            MonoSingleton<NewMovement>.Instance.StartCoroutine(PatchLevel6_1.RecolorAllCyanDelayed());

            skyboxHeresy = RenderSettings.skybox;

            GeneralFuncs.DisableChandeliers();

            // Recolours every renderer under the merged scene's root, inactive ones included, such
            // as those in the disabled "Prime FirstRoom".
            foreach (Renderer r in rootP_1.GetComponentsInChildren<Renderer>(true))
                PatchLevel3_1.RecolorFleshRenderer(r, false);
        }

        /// <summary>
        /// WaitForCompletion blocks the calling frame until the addressable scene has loaded, then
        /// returns the SceneInstance. SceneSetup then yields on ActivateAsync of the returned
        /// instance.
        /// </summary>
        public static SceneInstance LoadAdditive(string levelName)
        {
            return Addressables.LoadSceneAsync(levelName, LoadSceneMode.Additive).WaitForCompletion();
        }

        public static IEnumerator SceneSetup(Action onCompleted)
        {
            // The 0.1 s waits here and below let at least one frame pass between steps.
            yield return new WaitForSeconds(0.1f);

            // The root is created inactive, so objects re-parented under it stay inactive in the
            // hierarchy until the stripping below is done and it is switched on.
            rootP_1 = new GameObject("Root P-1").transform;
            rootP_1.gameObject.SetActive(false);

            var operation = LoadAdditive("Level P-1");
            yield return operation.ActivateAsync();

            {
                // If no scene with this name is valid, nothing is moved. rootP_1 stays empty but
                // is still activated and positioned.
                Scene scene = SceneManager.GetSceneByName(sceneNameP_1);

                if (scene.IsValid())
                {
                    GameObject[] roots = scene.GetRootGameObjects();

                    // Roots with exactly these names are destroyed outright instead of being
                    // merged.
                    string[] gameControllerStuff = new string[]
                    {
                        "GameController",
                        "OnLevelStart",
                        "Canvas",
                        "Player"
                    };

                    // Kept but deactivated; ElevatorStuff still finds it through FindInactive and
                    // edits its tip text and terminal.
                    string[] disableIt = new string[]
                    {
                        "Prime FirstRoom"
                    };

                    foreach (GameObject root in roots)
                    {
                        // Contains here is LINQ's exact, case-sensitive string match against the
                        // array.
                        if (gameControllerStuff.Contains(root.name))
                        {
                            Object.Destroy(root);
                            continue;
                        }
                        // Any root holding an EventSystem, even an inactive one, is removed; Unity
                        // expects only one active EventSystem.
                        if (root.GetComponentInChildren<EventSystem>(true) != null)
                        {
                            Object.Destroy(root);
                            continue;
                        }

                        if (disableIt.Contains(root.name))
                            root.SetActive(false);

                        // Setting a parent in another scene moves the object into that scene. By
                        // default its world position is kept at this point.
                        root.transform.SetParent(rootP_1);
                    }

                    // Any object under the merged roots that carries a MonoSingleton is destroyed
                    // whole, children included, so the current scene's singletons are the ones
                    // left.
                    foreach (MonoSingleton m in rootP_1.GetComponentsInChildren<MonoSingleton>(true))
                    {
                        Object.Destroy(m.gameObject);
                    }
                }
            }

            // Moving the root shifts everything under it: an object that sat at world (0, 0, 0) in
            // the loaded scene ends up at (1000, 0, 1000).
            rootP_1.gameObject.SetActive(true);
            rootP_1.position = new Vector3(1000f, 0f, 1000f);

            rootP_3 = new GameObject("Root P-3").transform;
            rootP_3.gameObject.SetActive(false);

            rootP_3.gameObject.SetActive(true);
            // The same world point given as the portal exit position in P2_IntroSecondHalf.
            rootP_3.position = new Vector3(2000f, 0f, 2000f);

            yield return new WaitForSeconds(0.1f);

            // Repairs the current scene's managers once the merged objects have settled.
            FixupAfterLoad();

            yield return new WaitForSeconds(0.1f);

            // Runs before onCompleted, so the checkpoint that ActualPatch creates later is not
            // removed.
            FixupCheckpoints();

            // The null-conditional skips the callback when none is given.
            onCompleted?.Invoke();
        }

        /// <summary>
        /// Re-runs setup on the current scene's managers after the merge. It calls StatsManager's
        /// Awake, makes one weapon wheel the current singleton and starts it, resets the time scale
        /// modifier to 1, enables the portal manager's camera and restarts its renderer.
        /// </summary>
        public static void FixupAfterLoad()
        {
            MonoSingleton<StatsManager>.Instance.Awake();

            WeaponWheel[] wheels = Object.FindObjectsByType<WeaponWheel>(FindObjectsInactive.Include, FindObjectsSortMode.None);

            foreach (WeaponWheel wheel in wheels)
            {
                // Wheels under a root whose name contains "PlatformerController" are skipped. The
                // break keeps only the first other wheel, and FindObjectsSortMode.None gives no
                // fixed order.
                if(wheel.transform.root.name.Contains("PlatformerController"))
                {
                    continue;
                }
                (wheel as MonoSingleton).MakeCurrent();
                wheel.Start();
                break;                    
            }
            MonoSingleton<TimeController>.Instance.timeScaleModifier = 1f;
            MonoSingleton<PortalManagerV2>.Instance.mainCamera.enabled = true;
            MonoSingleton<PortalManagerV2>.Instance.render.Start();
            // GetOrAdd avoids a second NoOcclusionCulling when the patch runs again.
            MonoSingleton<NewMovement>.Instance.GetOrAddComponent<NoOcclusionCulling>();
        }

        /// <summary>
        /// Destroys every CheckPoint in all loaded scenes, inactive ones included, whether it came
        /// from the merged level or the current one.
        /// </summary>
        public static void FixupCheckpoints()
        {
            CheckPoint[] checkpoints = Object.FindObjectsByType<CheckPoint>(FindObjectsInactive.Include, FindObjectsSortMode.None);

            foreach (CheckPoint checkpoint in checkpoints)
            {
                Object.Destroy(checkpoint.gameObject);
            }
        }

        /// <summary>
        /// Fills the room list in play order: index 0 is "Intro", 1 is a new "idk" under Root P-3,
        /// 2 is the idol arena and 3 is the inner sanctum under Root P-1. It then hides every room
        /// not next to the first one. With Intro kept, rooms 0 and 1 stay on, and rooms 2 and 3 are
        /// deactivated.
        /// </summary>
        public static void SetupActivateableRooms()
        {
            activateableRooms.Add(FindInactive("Intro"));
            activateableRooms.Add(MakeEmpty(FindInactive("Root P-3"), "idk").transform);
            activateableRooms.Add(FindInactive("Main Section/Outside/4 - Idol Arena"));
            activateableRooms.Add(FindInactive("Root P-1/2 - Inner Sanctum"));
            // These two toggles are separate from the room list, so no room trigger switches them
            // back.
            FindInactive("Main Section/Outside/2-4").gameObject.SetActive(false);
            FindInactive("Main Section/Inside").gameObject.SetActive(true);

            foreach(GameObject go in GetRoomsToDeactivate(activateableRooms[0]))
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Returns every listed room that is more than one index away from roomToKeep. For [A, B,
        /// C, D] with B kept, A is skipped because its next entry is B, B itself is skipped, and C
        /// is skipped because its previous entry is B; only D is returned. If roomToKeep is not in
        /// the list, every room is returned.
        /// </summary>
        public static GameObject[] GetRoomsToDeactivate(Transform roomToKeep)
        {
            List<GameObject> roomsToDeactivate = new List<GameObject>();

            for (int i = 0; i < activateableRooms.Count; i++)
            {
                Transform room = activateableRooms[i];

                bool isNextRoom = i + 1 < activateableRooms.Count && activateableRooms[i + 1] == roomToKeep;
                bool isRoomToKeep = room == roomToKeep;
                bool isPreviousRoom = i - 1 >= 0 && activateableRooms[i - 1] == roomToKeep;

                if (isNextRoom || isRoomToKeep || isPreviousRoom)
                    continue;

                roomsToDeactivate.Add(room.gameObject);
            }

            return roomsToDeactivate.ToArray();
        }

        /// <summary>
        /// The complement of GetRoomsToDeactivate: it returns targetRoom and its immediate list
        /// neighbours. For [A, B, C, D] and B, that is A, B and C. If targetRoom is absent, the
        /// array is empty.
        /// </summary>
        public static GameObject[] GetNeighboringRooms(Transform targetRoom)
        {
            List<GameObject> roomsToDeactivate = new List<GameObject>();

            for (int i = 0; i < activateableRooms.Count; i++)
            {
                Transform room = activateableRooms[i];

                bool isNextRoom = i + 1 < activateableRooms.Count && activateableRooms[i + 1] == targetRoom;
                bool isRoomToKeep = room == targetRoom;
                bool isPreviousRoom = i - 1 >= 0 && activateableRooms[i - 1] == targetRoom;

                if (isNextRoom || isRoomToKeep || isPreviousRoom)
                    roomsToDeactivate.Add(room.gameObject);
            }

            return roomsToDeactivate.ToArray();
        }

        /// <summary>
        /// Adds an activator to trigger whose event turns on currentRoom and its neighbours and
        /// turns off the rest. Both sets are computed from the list at call time, so rooms added
        /// later are not covered.
        /// </summary>
        public static ObjectActivator RoomDeactivator(GameObject trigger, Transform currentRoom)
        {
            return trigger.AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent(GetNeighboringRooms(currentRoom), GetRoomsToDeactivate(currentRoom)), 0f, false);
        }

        /// <summary>
        /// Edits the disabled "Prime FirstRoom" from the merged level: it replaces its
        /// tip-of-the-day text and places a terminal with a message in its room.
        /// </summary>
        public static void ElevatorStuff()
        {
            #region tip of the day text

            Transform tips = FindInactive("Prime FirstRoom/Room/Shop/Canvas/Background/Main Panel/Tip of the Day/Panel/Text Inset/TipText");

            TextMeshProUGUI tipsText = tips.GetComponent<TextMeshProUGUI>();

            // TextMeshPro colour tags tint single characters inside the replacement tip.
            tipsText.text = "Revolver <color=#ff4343>do?</color>???,? locatiolal ?? da<color=#ff4343>m</color>age a headshot, 2 limg sh";

            #endregion

            #region close the drawer

            Transform parent = FindInactive("Prime FirstRoom/Room");

            // The runs of leading and trailing line breaks pad the centred message vertically on
            // the terminal.
            string text =
                "\r\n"
                + "\r\n"
                + "\r\n"
                + "\r\n"
                + "\r\n"
                + "\r\n"
                + "<align=\"center\">" +
                "<color=#ff0000>Care to try?" +
                "\r\n" +
                "\r\n" +
                "Feel free to make yourself comfortable and unwind..</color>" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\n" +
                "\r\nMusic by RAY \"NIGHTFALL\" MORROW and Velinor";

            ObjectFuncs.PlaceTerminalPrime(parent, text, new Vector3(-9f, -2f, -40.5f), Quaternion.Euler(0f, 90f, 180f));

            #endregion
        }

        /// <summary>
        /// Spawns six enemies in the opening street and kills each at once, so they lie as corpses.
        /// They are flagged not to count as kills and their audio sources are switched off. Style
        /// points and the style meter are then zeroed, clearing anything the deaths added. The try
        /// block means a missing enemy key or a missing path only logs the error; enemies spawned
        /// before the failure stay in place.
        /// </summary>
        public static void PlaceDeadEnemies()
        {
            try
            {
                Transform parent = FindInactive("Intro/1 - Opening Street");

                NemesisEnemy swordingMachinator = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(7.5f, -20f, 35f), Quat_0, parent);
                NemesisEnemy brenzo = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Sentry"], new Vector3(-15f, -19f, 45f), Quat_45, parent);
                NemesisEnemy gut = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Guttertank"], new Vector3(15f, -19f, 58f), Quat_135, parent);
                NemesisEnemy brenzo2 = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Sentry"], new Vector3(-5f, -23.25f, 83f), Quat_0, parent);
                NemesisEnemy gut2 = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Guttertank"], new Vector3(-2.5f, 14.25f, 106.5f), Quat_90, parent);
                NemesisEnemy sw = EnemyFuncs.InstantiateEnemy(LevelAssets.Enemies["Swordsmachine"], new Vector3(-2.5f, -23.25f, 120f), Quat_45, parent);

                NemesisEnemy[] deadEnemies = new NemesisEnemy[]
                {
                    swordingMachinator,
                    brenzo,
                    gut,
                    brenzo2,
                    gut2,
                    sw
                };

                foreach (NemesisEnemy enemy in deadEnemies)
                {
                    enemy.eid.dontCountAsKills = true;

                    foreach (AudioSource source in enemy.eid.GetComponentsInChildren<AudioSource>(true))
                        source.enabled = false;

                    // Start is called by hand because Unity only runs Start before the next
                    // Update, and HandleDeath follows in the same frame as instantiation.
                    if(enemy == gut || enemy == gut2)
                        enemy.eid.GetComponent<Guttertank>().Start();

                    if (enemy == swordingMachinator || enemy == sw)
                    {
                        // This path inside the Swordsmachine model hides the shotgun on its right
                        // arm. If the hierarchy differs, Find returns null and the resulting
                        // exception lands in the catch below.
                        enemy.transform.Find("RotationTransform (PortalOffset)/BodyCenterRotation (PortalOffset)/Swordsmachine_New/Armature/Control/Waist/Chest/UArm_R/LArm_R/EnemyShotgun").gameObject.SetActive(false);
                    }

                    enemy.enemy.HandleDeath(enemy.gameObject, Vector3.zero, false, 10f);

                    enemy.transform.SetVertexLighting(true);
                }

                MonoSingleton<StatsManager>.Instance.stylePoints = 0;
                MonoSingleton<StyleHUD>.Instance.currentMeter = 0;
            }
            catch(Exception e)
            {
                Plugin.Logger.LogError(e);
            }
        }

        /// <summary>
        /// Builds the first arena in the Intro alleyway. It adds nav cubes, a trigger that starts a
        /// one-second-delayed arena, one wave of enemies, removable arena walls, a level-name card,
        /// a music change and a portal to the Root P-3 room. It also wires room switching and walls
        /// in the opening street to the same trigger.
        /// </summary>
        public static void P2_IntroSecondHalf()
        {
            Transform room = MakeEmpty(FindInactive("Intro/2 - Alleyway"), "No1 - P-2 IntroSecondHalf").transform;
            Transform stuf = MakeEmpty(room, "No1 Stuff").transform;

            stuf.GetOrAddComponent<GoreZone>();

            // The cubes are parented under the nav mesh object, so ActualPatch's later
            // BuildNavMesh bakes them in.
            Transform terrainCubes = MakeEmpty(ObjectFuncs.NemesisNavMesh.transform, "No1 - P-2 IntroSecondHalf").transform;
            {
                ObjectFuncs.PlaceNavCube(new Vector3(40f, 1f, 44f), "Floor1", new Vector3(-19.5f, -24.25f, 173f), Quat_0, terrainCubes);
                ObjectFuncs.PlaceNavCube(new Vector3(20f, 1f, 20f), "Floor1small", new Vector3(20.5f, -24.25f, 188f), Quat_0, terrainCubes);
                ObjectFuncs.PlaceNavCube(new Vector3(20f, 1f, 40f), "Floor2", new Vector3(40f, -13.25f, 178f), Quat_0, terrainCubes);
                // Both stair ramps are tilted 26.5 degrees about Z and differ only in Z position.
                ObjectFuncs.PlaceNavCube(new Vector3(24.5f, 1f, 8.5f), "StairsLeft", new Vector3(18.5f, -24f, 208.25f), Quaternion.Euler(0f, 0f, 26.5f), terrainCubes);
                ObjectFuncs.PlaceNavCube(new Vector3(24.5f, 1f, 8.5f), "StairsRight", new Vector3(18.5f, -24f, 178.75f), Quaternion.Euler(0f, 0f, 26.5f), terrainCubes);
            }

            GameObject waveTrigger = ArenaFuncs.MakeTrigger(stuf, "Enemies", new Vector3(-19.5f, -22.25f, 178f), new Vector3(59.5f, 114f, 198f));
            Transform wave1 = MakeEmpty(stuf, "Wave 1").transform;

            ActivateArena arena1 = ArenaFuncs.AddArena(waveTrigger);
            ArenaFuncs.SetArenaDelay(arena1, 1f);

            ActivateNextWave nextWaveEnd = WaveFuncs.AddActivation(wave1, Array.Empty<Door>(), null, true);

            CheckPoint checkpoint = CheckpointFuncs.MakeCheckpoint("No1", new Vector3(0f, -23.25f, 170f), Quat_0,
                FindInactive("Intro").gameObject);
            // The hitbox is scaled to 40 wide and 140 tall and raised by 70, half its height; a
            // box centred on its pivot then spans from the checkpoint's origin up to 140.
            Transform checkpointHitbox = checkpoint.transform.Find("Hitbox");
            checkpointHitbox.localScale = new Vector3(40f, 140f, 1f);
            checkpointHitbox.localPosition = new Vector3(0f, 70f, 0f);

            // The alleyway wall colliders are passed below as ground-check surfaces for the two
            // Insurrectionists.
            List<Collider> coliders = FindInactive("Intro/2 - Alleyway/Walls").GetComponentsInChildren<Collider>(true).ToList();

            {

                // Links a 10 by 20 opening in this room to the "idk" room under Root P-3.
                var bonk = PortalFuncs.MakePortal("No1-No2",
                    PortalFuncs.MakePortalSide(
                        parent: room,
                        position: new Vector3(-32.5f, 18f, 268f), Quat_270)
                    ,
                    PortalFuncs.MakePortalSide(
                        parent: FindInactive("Root P-3/idk"),
                        position: new Vector3(2000f, 0f, 2000f), Quat_0),
                    new Vector2(10f, 20f));
                bonk.SetPortalVisibility(false, false, true);
            }

            ObjectFuncs.PlaceCube(room, new Vector3(0.5f, 20f, 10f), BlockType.Metal, new Vector3(-36f, 7.75f, 263f), Quat_0);

            // Created early, but its enemy count and its targets are only filled in after every
            // enemy exists.
            ActivateNextWave nextWaveEnd2 = WaveFuncs.AddActivation(wave1, forEnemies: true);

            NemesisEnemy idol1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(-17.5f, -22.25f, 200.5f), Quat_90,
                new[] { nextWaveEnd }, new[] { arena1 }, true);

            NemesisEnemy phas1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new Vector3(-15f, -5f, 198f), Quat_90,
                new[] { nextWaveEnd }, new[] { arena1 }, true);
            // Ties each Phaser to the idol case placed just before it.
            EnemyFuncs.SetIdolTarget(phas1, idol1);

            NemesisEnemy ins1 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(-5f, -23f, 198f), Quat_90,
                new[] { nextWaveEnd }, new[] { arena1 }, true);
            NemesisEnemy ins2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Insurrectionist"], new Vector3(30f, -23f, 198f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);

            EnemyFuncs.SetEnemyGroundCheck(new[] { ins1, ins2 }, coliders);

            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(45f, -7f, 198f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(45f, -7f, 213f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);
            EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Mindflayer"], new Vector3(45f, -7f, 183f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);

            NemesisEnemy idol2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["IdolCase"], new Vector3(57.5f, -12.25f, 195.5f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);

            NemesisEnemy phas2 = EnemyFuncs.AddEnemy(wave1, LevelAssets.Enemies["Phaser"], new Vector3(55f, 5f, 198f), Quat_270,
                new[] { nextWaveEnd }, new[] { arena1 }, true);
            EnemyFuncs.SetIdolTarget(phas2, idol2);

            ActivateNextWave nextWave = WaveFuncs.AddActivation(wave1, enemyCount: 2, forEnemies: true);

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(-15f, 25f, 198f), Quat_90,
                new[] { nextWaveEnd }, new[] { nextWave });

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(20f, 35f, 198f), Quat_90,
                new[] { nextWaveEnd }, new[] { nextWave });

            EnemyFuncs.AddEnemyNoTrigger(wave1, LevelAssets.Enemies["Virtue"], new Vector3(55f, 25f, 198f), Quat_90,
                new[] { nextWaveEnd }, new[] { nextWave });

            // The count is read after all enemies are added, so it is four less than nextWaveEnd's
            // final count. Reaching it opens both idol cases.
            nextWaveEnd2.enemyCount = nextWaveEnd.enemyCount - 4;
            nextWaveEnd2.toActivate = new[] { EnemyFuncs.GetCaseOpener(idol1), EnemyFuncs.GetCaseOpener(idol2) };

            // The walls start inactive; ObjectOnOff supplies separate on and off objects that
            // triggers can activate.
            Transform walls = MakeEmpty(stuf, "ArenaWalls").transform;
            walls.gameObject.SetActive(false);
            {
                ObjectFuncs.PlaceCube(walls, new Vector3(20f, 35f, 5f), BlockType.ArenaWall, new Vector3(-10f, -23.25f, 167.5f), Quat_0, 0.2f);
                ObjectFuncs.PlaceCube(walls, new Vector3(10f, 160f, 5f), BlockType.ArenaWall, new Vector3(-10f, -22.25f, 218f), Quat_0, 0.2f);
                ObjectFuncs.PlaceCube(walls, new Vector3(22f, 160f, 5f), BlockType.ArenaWall, new Vector3(40f, -12.25f, 218f), Quat_0, 0.2f);
            }

            ObjectOnOff wall = new ObjectOnOff(stuf, "ArenaWalls", walls.gameObject);

            GameObject levelNameActivator = MakeEmpty(stuf, "LevelNameActivator");
            levelNameActivator.SetActive(false);

            LevelNameActivator lna = levelNameActivator.AddComponent<LevelNameActivator>();
            lna.delay = 0.5f;
            lna.customName = true;
            // Each letter of the layer name gets its own colour tag.
            lna.layerName = $"<color=red>P</color><color=orange>R</color><color=yellow>I</color><color=#0f0>M</color><color=#0ff>E</color> <color=blue>/</color><color=purple>/</color><color=blue>/</color> <color=#0ff>E</color><color=#0f0>N</color><color=yellow>C</color><color=orange>O</color><color=red>R</color><color=orange>E</color>";
            // The mission name gets a leading line break, and each ", " becomes a line break.
            lna.levelName = "\n" + GetMissionName.GetMissionNameOnly(667).Replace(", ", ",\n");

            // Assigning replaces the whole array, so only the wall-off object and the name card
            // remain as this activation's targets.
            nextWave.toActivate = new[] { wall.off, levelNameActivator };

            // The scene's intro music object is switched off; the music changer below supplies the
            // track.
            Transform introMusics = FindInactive("Rain/PreBoss Musics/IntroMusics");
            introMusics.gameObject.SetActive(false);
            
            // This sets the shared MusicManager instance, so every later fade uses this speed as
            // well.
            MonoSingleton<MusicManager>.Instance.fadeSpeed = 10f;

            GameObject musicChange = MakeEmpty(room, $"Music Changer IWYTD");
            musicChange.SetActive(false);
            {
                musicChange.AddMusicChanger(LevelAssets.AudioClips["P-E I WILL YOU TO DIE"], LevelAssets.AudioClips["P-E I WILL YOU TO DIE"], null, false, true, true, 1f);

                musicChange.AddHudMessage("[ Now playing: I WILL YOU TO DIE ]\n[ by RAY \"NIGHTFALL\" MORROW ]", true);
            }

            // With Intro as the current room, this turns on Intro and the "idk" room and turns off
            // the idol arena and the inner sanctum.
            ObjectActivator roomDeactivator = RoomDeactivator(waveTrigger, FindInactive("Intro"));

            // A second activator on the same trigger raises the arena walls and starts the music
            // change.
            waveTrigger.AddObjectActivator(ObjectActivatorFuncs.MakeUltrakillEvent(new[] { wall.on, musicChange }), 0f, true);

            foreach (Transform t in FindInactive("Intro/2 - Alleyway/Decorations").GetChildren())
            {
                // Only direct children are changed, and only those still on the Default layer;
                // their own children keep their layers.
                if (t.gameObject.layer == LayerMask.NameToLayer("Default"))
                    t.gameObject.layer = LayerMask.NameToLayer("Outdoors");

                // Turns off every collider, nested ones included, on streetlights and metro
                // chairs.
                if (t.name.Contains("Streetlight") || t.name.Contains("Metro Chair"))
                {
                    foreach (Collider c in t.GetComponentsInChildren<Collider>(true))
                        c.enabled = false;
                }
            }

            PatchLevelP_2.RemoveSkyWindows();

            Transform openingStreet = FindInactive("Intro/1 - Opening Street");
            Transform bw = MakeEmpty(openingStreet, "BeginningWalls").transform;

            ObjectFuncs.PlaceCube(bw, new Vector3(5.5f, 95f, 18f), BlockType.ArenaWall, new Vector3(-25f, 42.75f, 50f), Quat_0, 0.2f);
            ObjectFuncs.PlaceCube(bw , new Vector3(5.5f, 95f, 18f), BlockType.ArenaWall, new Vector3(19.5f, 42.75f, 50f), Quat_0, 0.2f);

            ObjectOnOff bww = new ObjectOnOff(openingStreet, "BeginningWalls", bw.gameObject);

            // Appends to the room deactivator's activation list, so entering the wave trigger also
            // turns on the walls in the opening street.
            Util.ArrayAdd(ref roomDeactivator.events.toActivateObjects, bww.on);
        }
        /// <summary>
        /// Creates the second room's container under the "idk" object that SetupActivateableRooms
        /// made in Root P-3, and adds a GoreZone to its child.
        /// </summary>
        public static void P3_idk()
        {
            Transform room = MakeEmpty(FindInactive("Root P-3/idk"), "No2 - P-3 idk").transform;
            Transform stuf = MakeEmpty(room, "No2 Stuff").transform;

            stuf.GetOrAddComponent<GoreZone>();
        }
        /// <summary>
        /// Creates the third room's container inside the idol arena, and adds a GoreZone to its
        /// child.
        /// </summary>
        public static void P2_BlueSkullArena()
        {
            Transform room = MakeEmpty(FindInactive("Main Section/Outside/4 - Idol Arena"), "No3 - P-2 BlueSkullArena").transform;
            Transform stuf = MakeEmpty(room, "No3 Stuff").transform;

            stuf.GetOrAddComponent<GoreZone>();
        }
        /// <summary>
        /// Creates the fourth room's container inside the merged inner sanctum, and adds a GoreZone
        /// to its child.
        /// </summary>
        public static void P1_BossArena()
        {
            Transform room = MakeEmpty(FindInactive("Root P-1/2 - Inner Sanctum"), "No4 - P-1 BossArena").transform;
            Transform stuf = MakeEmpty(room, "No4 Stuff").transform;

            stuf.GetOrAddComponent<GoreZone>();
        }
        /// <summary>
        /// Called last among the room builders in ActualPatch, just before the nav mesh is baked.
        /// </summary>
        public static void P2_IntroFirstHalf()
        {
        }
    }
}
