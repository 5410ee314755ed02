/*
 * Rebuilds the enemy encounters of one level and retints its flesh, acid, water and lights. Patch
 * calls one method per area in scene order. Each area method finds scene objects by path, switches
 * off or clears the original waves, and builds new waves. Each wave's enemies are passed arena
 * triggers or the previous wave's activation, and the later activations carry the doors, case
 * openers or door openers. Several area methods look up the same "DoorMouth (n)" door by name, so
 * one area's exit is the next one's entry. RecolorFleshRenderer is shared: the delayed whole-scene
 * pass uses its name filter, while area methods call it with skipChecks for props outside
 * "Nonstuff".
 */
using System;
using System.Linq;
using BillionNemesis.Func;
using HarmonyLib;
using SpawnerArmExtras;
using TMPro;
using ULTRAKILL.Portal;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BillionNemesis.LevelPatches;

public static class PatchLevel3_1
{
    /// <summary>
    /// Four values per rank category. Kill and style values rise across the entries, while the time
    /// values fall from 930 down to 570.
    /// </summary>
    public static int[] killRanks = [29, 48, 88, 106];
    public static int[] styleRanks = [17500, 27500, 35000, 40000];
    public static int[] timeRanks = [930, 780, 660, 570];

    /// <summary>
    /// Names of _MainTex textures that RecolorFleshRenderer swaps for the texture stored under the
    /// same name in LevelAssets.Textures, so every entry needs a matching key there. Several names
    /// also appear in blendTexNames and in the teeth list inside RecolorFleshRenderer.
    /// </summary>
    public static string[] mainTexNames = [
        "flesh",         "flesh1",  "flesh1s",
      "flesh2",     "flesh2Small",  "flesh3",     "flesh3s",
       "flesh5",      "minced",   "teeth2a", "teeth-bottom",
     "teeth-front", "corpses",   "veins5", 
        "teeth-fronts",      "teeth-lit","veins1s"
    ];
    
    /// <summary>
    /// Names of _BlendTex textures swapped the same way as mainTexNames. The match is exact and
    /// case-sensitive, so "corpses-decayed" and "corpses-decayeds" are separate entries that each
    /// need their own texture.
    /// </summary>
    public static string[] blendTexNames = [
        "corpses",     "corpses-decayed",  "corpses-decayeds",
  "corpsessmall",   "teeth2a",       "flesh",
     "flesh1-shiny",     "flesh2",      "flesh2Small", 
          "flesh3", "flesh3B",  "veins5",
        "minced2s"
        , "teeth-fronts"
        , "veins1s"
    ];
    
    /// <summary>
    /// The area methods must run before UpdateAllRoomsInCheckpoints, because they create a
    /// checkpoint, add a door to another checkpoint and remove a room from a third. The checkpoint
    /// update then sees the rebuilt rooms.
    /// </summary>
    public static void Patch()
    {
        SmallCorridor();
        AcidArena();
        CerberusArena();
        BonePath();
        PrimeRoom();
        PrimeRoomTerminal();
        CenterBridge();
        AcidIslands();
        FinalRoom();
        
        // StartCoroutine runs RecolorAllFleshDelayed only up to its first yield. The recolor
        // therefore happens about 0.1 s later, after the checkpoint update on the next line has
        // already run.
        NewMovement.Instance.StartCoroutine(RecolorAllFleshDelayed());
        
        CheckpointFuncs.UpdateAllRoomsInCheckpoints();
    }   
    
    public static System.Collections.IEnumerator RecolorAllFleshDelayed()
    {
        // WaitForSeconds counts scaled time, so the recolor waits longer while Time.timeScale is
        // below 1 and does not run while the game is paused at 0.
        yield return new WaitForSeconds(0.1f);
        RecolorAllFlesh();
    }
     
    public static void RecolorAllFlesh()
    {
        // Dark amber fog, (0.3, 0.2, 0.0). The same value is written into the fog enabler below,
        // so both places hold one color.
        RenderSettings.fogColor = new Color(0.3f, 0.2f, 0.0f, 1.0f);
        
        // The null-conditional leaves fog unchanged beyond RenderSettings when "Fog Enabler" is
        // not found or has no FogEnabler component.
        FogEnabler fog = GeneralFuncs.FindInactive("Fog Enabler")?.GetComponent<FogEnabler>();

        if (fog != null)
            fog.fogColor = new Color(0.3f, 0.2f, 0.0f, 1.0f);
        
        // FindObjectsInactive.Include also picks up renderers in rooms that are currently switched
        // off. RecolorFleshRenderer's own name filter then decides which of them change.
        Renderer[] renderers = UnityEngine.Object.FindObjectsByType<Renderer>(FindObjectsInactive.Include, FindObjectsSortMode.None);

        foreach (Renderer renderer in renderers)
            RecolorFleshRenderer(renderer);
    }
    
    /// <summary>
    /// Recolors one renderer in place. Materials with vertex blending get exact-name texture swaps.
    /// All other materials go through a first-match chain of name tests that tints them, keeping
    /// each material's own alpha. With skipChecks false, only renderers under a "Nonstuff" parent
    /// or under a root named like "DoorMouth" are touched.
    /// </summary>
    public static void RecolorFleshRenderer(Renderer renderer, bool skipChecks = false)
    {
        bool hasNonstuff = Util.FindParentWithNameContaining("Nonstuff", renderer.transform) != null;
        bool isDoorMouthRoot = renderer.transform.root.name.Contains("DoorMouth");
        // Either condition is enough. A renderer under "Nonstuff" passes even when its root is not
        // a DoorMouth, and skipChecks bypasses both tests for callers that pick renderers by path.
        if (!hasNonstuff && !isDoorMouthRoot && !skipChecks)
            return;

        // Reading Renderer.materials gives this renderer its own material instances. Later edits
        // change only this renderer and need no reassignment of the array.
        Material[] materials = renderer.materials;
        for (int i = 0; i < materials.Length; i++)
        {
            Material material = materials[i];
        
            bool hasSwapped = false;
            // A material counts as vertex-blended when the keyword is on or when it has a non-null
            // _BlendTex. Only these materials use the texture-swap path.
            if (material.IsKeywordEnabled("VERTEX_BLENDING") || (material.HasTexture("_BlendTex") && material.GetTexture("_BlendTex") != null))
            {
                string mainTexture = material.GetTexture("_MainTex")?.name;

                // A missing _MainTex gives a null name. Contains(null) is false for these lists,
                // so nothing is swapped.
                if (mainTexNames.Contains(mainTexture))
                {
                    material.SetTexture("_MainTex", LevelAssets.Textures[mainTexture]);
                    hasSwapped = true;
                    
                    // For example, a blended material whose _MainTex is named "minced" gets the
                    // replacement texture and a white color, so its old tint no longer darkens the
                    // new texture.
                    if (mainTexture == "minced")
                        material.color = Color.white;
                }
                
                string blendTexture = material.GetTexture("_BlendTex")?.name;
                
                if (blendTexNames.Contains(blendTexture))
                {
                    material.SetTexture("_BlendTex", LevelAssets.Textures[blendTexture]);
                    hasSwapped = true;
                }
            }
            
            // Once any texture was swapped, the material skips the tint chain below. A material
            // with _MainTex "flesh2" and _BlendTex "corpses" gets both swaps and no green tint.
            if (hasSwapped)
                continue;
            
            bool flesh = material.name.Contains("Flesh");
            bool veins = material.name.Contains("Veins");
            bool corpses = material.name.Contains("Corpses");
            bool faces = material.name.Contains("Faces");
            // All four teeth names are also in mainTexNames. This branch therefore only handles
            // teeth textures on materials that did not take the blended path above.
            string[] teeth = { "teeth-bottom", "teeth-front", "teeth-fronts", "teeth-lit" };
            // Only the first matching branch applies. For example, a material named "FleshVeins"
            // gets (0.2, 1, 0) from this branch and never reaches the Minced or Water tests. Name
            // tests are ordinal and case-sensitive.
            if (flesh || veins || corpses || faces)
            {
                material.color = new Color(0.2f, 1f, 0.0f, material.color.a);
            }
            else if (material.name.Contains("Minced"))
            {
                material.color = new Color(0.2f, 0.5f, 0.0f, material.color.a);
            }
            else if (material.name.Contains("GluttonyLampBase"))
            {
                material.color = new Color(0.4f, 1f, 0.0f, material.color.a);
            }
            else if (material.HasTexture("_MainTex") && teeth.Contains(material.GetTexture("_MainTex")?.name ?? ""))
            {
                material.SetTexture("_MainTex", LevelAssets.Textures[material.GetTexture("_MainTex").name]);
            }
            else if (material.name.Contains("Water") || renderer.name.Contains("Water") || renderer.transform.parent?.name.Contains("Water") == true)
            {
                material.color = new Color(0.2f, 0.4f, 0.0f, material.color.a);
                
                // The search includes inactive parents, so a Water component on a switched-off
                // object still gets the matching clr.
                Water water = renderer.GetComponentInParent<Water>(true);
                // The material color is already set by this point. continue only ends this
                // material's iteration when no Water component exists.
                if (water == null) 
                    continue;
                
                water.clr = new Color(0.2f, 0.4f, 0.0f, water.clr.a);
            }
            else if (renderer.transform.parent?.name.Contains("Acid") == true && renderer.GetComponent<AnimatedTexture>() != null)
            {
                material.color = new Color(0.25f, 0.5f, 0.0f, material.color.a);
                
                Water water = renderer.GetComponentInParent<Water>(true);
                if (water == null) 
                    continue;
                
                water.clr = new Color(0.25f, 0.5f, 0.0f, water.clr.a);
            }
            else if (renderer.name.Contains("Acid") && renderer.GetComponent<Water>() != null)
            {
                material.color = new Color(0.25f, 0.5f, 0.0f, material.color.a);
                
                Water water = renderer.GetComponentInParent<Water>(true);
                if (water == null) 
                    continue;
                
                water.clr = new Color(0.25f, 0.5f, 0.0f, water.clr.a);
            }
            else if (material.name.Contains("GrossHand") || material.name.Contains("GrossArm"))
            {
                material.color = new Color(0.3f, 0.6f, 0.0f, material.color.a);
            }
        }
        
        // When the renderer has a PhysicsSceneStateEnforcer, its matchingObject's renderer is
        // recolored too. skipChecks is true there, so it changes even when its hierarchy would
        // fail the name filter.
        if (renderer.TryGetComponent(out PhysicsSceneStateEnforcer enforcer))
        {
            Renderer matcher = enforcer.matchingObject.GetComponent<Renderer>();
            RecolorFleshRenderer(matcher, true);
        }
    }

    /// <summary>
    /// Swaps the red and green channels of every light and every renderer color under the
    /// spotlight, including inactive children. The swap undoes itself, so running it twice on the
    /// same object restores the original colors.
    /// </summary>
    public static void RecolorSpotlight(Transform spotlight)
    {
        Light[] lights = spotlight.GetComponentsInChildren<Light>(true);

        foreach (Light light in lights)
        {
            // For example, a reddish light of (1, 0.2, 0.1) becomes the green (0.2, 1, 0.1). Blue
            // and alpha stay as they are.
            light.color = new Color(light.color.g, light.color.r,  light.color.b,  light.color.a);
        }
        
        Renderer[] renderers = spotlight.GetComponentsInChildren<Renderer>(true);

        foreach (Renderer renderer in renderers)
        {
            // Renderer.material gives each renderer its own material instance, so renderers that
            // shared a material are each swapped once.
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.g, color.r,  color.b,  color.a);
        }
    }
    
    /// <summary>
    /// Reuses the corridor's existing "Enemy" group as the main wave. It adds a separate "Lumen
    /// Wave" container for the Lumen, and four more enemies come from a second activation.
    /// </summary>
    public static void SmallCorridor()
    {
        //2 - Tallway/2 Stuff

        var w2 = GeneralFuncs.FindInactive("2 - Tallway/2 Stuff");
        var wave2 = w2.Find("Enemy");
        var trigger2 = ArenaFuncs.GetArena(w2, "Trigger");
        // The same "DoorMouth (1)" is looked up again in AcidArena as that arena's first door.
        var door2A = GeneralFuncs.FindDoor("DoorMouth (1)");

        var wave2N = WaveFuncs.AddActivation(wave2, new Door[] { door2A }, door2A, true, 0, null, false, false);

        // The original enemy list is emptied. The trigger only takes part in the new enemies,
        // which are passed trigger2 through AddEnemy below.
        trigger2.enemies = Array.Empty<GameObject>();
        trigger2.doors = new Door[] { door2A };
        ArenaFuncs.SetArenaDelay(trigger2, 1.5f);

        ObjectActivatorFuncs.AddHudMessage(trigger2.gameObject, "<color=#9980ff>LUMEN</color>: an Idol that adds radiance until it's broken", true, 4, false, false);

        // The Lumen lives under its own empty with its own activation, wave2L. AddDeathMarker
        // links the main group wave2 to wave2L and wave2N.
        var empty2 = GeneralFuncs.MakeEmpty(w2, "Lumen Wave").transform;

        var wave2L = WaveFuncs.AddActivation(empty2, Array.Empty<Door>(), null, false, 0, null, false, true);
        WaveFuncs.AddDeathMarker(wave2, wave2L, new[]{ wave2N });

        var lumen2s = EnemyFuncs.AddEnemy(empty2, LevelAssets.Enemies["Lumen"],
            new Vector3(0f, -20.5f, 315f), GeneralFuncs.Quat_0, new[] { wave2L }, new[] { trigger2 }, true);

        var cerberus2s = EnemyFuncs.AddEnemy(wave2, LevelAssets.Enemies["Cerberus"],
            new Vector3(0f, -20.90f, 378f), GeneralFuncs.Quat_180, new[] { wave2N }, new[] { trigger2 }, true);
        // The Cerberus gets radiance, and SetIdolTarget pairs it with the Lumen. The HUD message
        // announces the Lumen as the Idol that adds radiance.
        EnemyFuncs.ApplyRadiance(cerberus2s, false, false, false, false, null, null, 1f, 1f);
        EnemyFuncs.SetIdolTarget(cerberus2s, lumen2s, true);

        // This second activation is built with the value 1 instead of 0. The four enemies below
        // are placed under wave2 and counted with wave2N, but each is passed wave2NX rather than a
        // trigger.
        var wave2NX = WaveFuncs.AddActivation(empty2, Array.Empty<Door>(), null, false, 1, null, false, true);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Ferryman"],
            new Vector3(15f, -19.9f, 322.5f), GeneralFuncs.Quat_270, new[] { wave2N }, new[] { wave2NX }, null, true, false);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Swordsmachine"],
            new Vector3(-15f, -19.9f, 322.5f), GeneralFuncs.Quat_90, new[] { wave2N }, new[] { wave2NX }, null, true, false);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Providence"],
            new Vector3(0f, 3f, 305.5f), GeneralFuncs.Quat_0, new[] { wave2N }, new[] { wave2NX }, null, true, false);
        EnemyFuncs.AddEnemyNoTrigger(wave2, LevelAssets.Enemies["Virtue"],
            new Vector3(-0.5f, 10f, 375f), GeneralFuncs.Quat_180, new[] { wave2N }, new[] { wave2NX }, null, true, false );
    }
    
    /// <summary>
    /// The three original waves are switched off and rebuilt as two waves. A rising-lava mechanic
    /// is added, which the player counters with a hookpoint under the acid.
    /// </summary>
    public static void AcidArena()
    {
        //3 - Big Arena/3 Stuff
        var w3 = GeneralFuncs.FindInactive("3 - Big Arena/3 Stuff");
        var wave31 = w3.Find("Wave 1A");
        var wave32 = w3.Find("Wave 1B");
        var wave33 = w3.Find("Wave 2");
        wave31.gameObject.SetActive(false);
        wave32.gameObject.SetActive(false);
        wave33.gameObject.SetActive(false);

        var wave3 = GeneralFuncs.MakeEmpty(w3, "Nemesis Wave 1").transform;

        var trigger3 = ArenaFuncs.GetArena(w3, "Cube");

        var door31 = GeneralFuncs.FindDoor("DoorMouth (1)");
        var door32 = GeneralFuncs.FindDoor("DoorMouth (2)");
        var doors3 = new[] { door31, door32 };

        // The lava starts at y 53, is scaled to 65 × 60 × 85 and is parented to the arena so it
        // lives with the room's objects.
        var lava = UnityEngine.Object.Instantiate(LevelAssets.Objects["Lava"], new Vector3(-5, 53f, 420f), GeneralFuncs.Quat_0)
            .transform;
        lava.localScale = new Vector3(65, 60f, 85f);
        lava.SetParent(w3);
        var lavaHurt = lava.GetComponentInChildren<HurtZone>(true);
        // Only the player is hurt, and the damage is 35.
        lavaHurt.affected = AffectedSubjects.PlayerOnly;
        lavaHurt.setDamage = 35;
        
        GameObject lavaMover = GeneralFuncs.MakeEmpty(w3, "LavaMover");
        lavaMover.SetActive(false);
        // The speed follows the saved difficulty: 0 → 1.5, 1 → 1.75, 2 → 2.25, 3 → 2.5, 4 → 3. Any
        // other value, such as 5, gives 3.25.
        float lavaMoverSpeed = PrefsManager.Instance.GetInt("difficulty") switch
        {
            4 => 3f,
            3 => 2.5f,
            2 => 2.25f,
            1 => 1.75f,
            0 => 1.5f,
            _ => 3.25f
        }; 
        EnemyFuncs.AddMover(lavaMover, lava, lavaMoverSpeed).MoveXYZ(false, true, false).TargetXYZ(0, 0, 0);
        
        GameObject lavaReturner = GeneralFuncs.MakeEmpty(w3, "LavaReturner");
        lavaReturner.SetActive(false);
        // The returner drives y back toward 53, the y the lava was spawned at, with speed 9999
        // against the mover's 1.5–3.25.
        EnemyFuncs.AddMover(lavaReturner, lava, 9999).MoveXYZ(false, true, false).TargetXYZ(0, 53, 0);
        // The returner's ObjectActivator lists the returner itself in the second event list after
        // a 0.1 s delay. Each activation therefore becomes a short pulse that can be repeated.
        ObjectActivatorFuncs.AddObjectActivator(lavaReturner, ObjectActivatorFuncs.MakeUltrakillEvent(null, new[] { lavaReturner }), 0.1f, false, true, true);
        
        GameObject hookpointAlt = UnityEngine.Object.Instantiate(LevelAssets.Objects["HookpointYellow"], new Vector3(-23, -35, 424), GeneralFuncs.Quat_0);
        hookpointAlt.transform.SetParent(w3);
        // The hookpoint starts deactivated and gets a reactivation time of 5, so the lava push can
        // be used again after that time.
        HookPoint fakeHook = ObjectFuncs.DeactivateHookpoint(hookpointAlt);
        fakeHook.reactivationTime = 5;
        
        // Every hook activates lavaReturner again, and it raises the lava for the length of its
        // 0.1 s pulse.
        Util.ArrayAdd(ref fakeHook.onHook.toActivateObjects, lavaReturner);
        
        ObjectActivatorFuncs.AddHudMessage(trigger3.gameObject, "Use the <color=#ffff00>hookpoint</color> under the acid to push back the lava", true, 5f, false, true);
        // Entering the arena turns on the lava mover and the hookpoint's activator together, so
        // the hook only becomes usable once the lava starts to move.
        ObjectActivatorFuncs.AddObjectActivator(trigger3.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(toActivateObjects: new[] { lavaMover, ObjectFuncs.GetHookpointActivator(hookpointAlt)  }));
        
        trigger3.enemies = Array.Empty<GameObject>();
        ArenaFuncs.SetArenaDelay(trigger3, 2f);
        
        var wave3N = WaveFuncs.AddActivation(wave3, Array.Empty<Door>(), null, false, 0, null, false, false);

        // The Guttertank and the Gutterman are wrapped with AddStopper. The other six wave-one
        // enemies are added plain.
        var guttertank3s = EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Guttertank"],
            new Vector3(14f, -19.5f, 425.5f), GeneralFuncs.Quat_270, new[] { wave3N }, new[] { trigger3 }, true));
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Sentry"],
            new Vector3(-27, -12.30f, 390f), GeneralFuncs.Quat_0, new[] { wave3N }, new[] { trigger3 }, true);
        var gutterman3s = EnemyFuncs.AddStopper(EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Gutterman"],
            new Vector3(-25.5f, -15.30f, 452f), GeneralFuncs.Quat_180, new[] { wave3N }, new[] { trigger3 }, true));
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Stalker"],
            new Vector3(9f, -18.50f, 455f), GeneralFuncs.Quat_180, new[] { wave3N }, new[] { trigger3 }, true);
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Stalker"],
            new Vector3(-2, -20f, 405f), GeneralFuncs.Quat_0, new[] { wave3N }, new[] { trigger3 }, true);
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Drone"],
            new Vector3(16f, 3f, 403f), GeneralFuncs.Quat_270, new[] { wave3N }, new[] { trigger3 }, true);
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Drone"],
            new Vector3(-26, 15f, 415f), GeneralFuncs.Quat_90, new[] { wave3N }, new[] { trigger3 }, true);
        EnemyFuncs.AddEnemy(wave3, LevelAssets.Enemies["Drone"],
            new Vector3(5, 5f, 450f), GeneralFuncs.Quat_180, new[] { wave3N }, new[] { trigger3 }, true);

        var wave32N = GeneralFuncs.MakeEmpty(w3, "Nemesis Wave 2").transform;

        // The second wave takes both arena doors and names door32 as the forward door.
        var wave3LN = WaveFuncs.AddActivation(wave32N, doors3, door32, true);

        
        // The follow-up enemies are passed wave3N, the wave-one activation, as the second array.
        // Every follow-up wave in this file uses this pattern.
        var enrager3s = EnemyFuncs.AddEnemyNoTrigger(wave32N, LevelAssets.Enemies["Enrager"],
            new Vector3(16f, -20f, 427f), GeneralFuncs.Quat_270, new[] { wave3LN }, new[] { wave3N });


        var power3s = EnemyFuncs.AddEnemyNoTrigger(wave32N, LevelAssets.Enemies["Power"],
            new Vector3(-20, 5f, 445f), GeneralFuncs.Quat_90, new[] { wave3LN }, new[] { wave3N });
        EnemyFuncs.AddPowerNoJuggle(power3s);
        // Each Power is paired with an Enrager through SetIdolTarget, with the Power as the first
        // argument and no juggle allowed.
        EnemyFuncs.SetIdolTarget(power3s, enrager3s, true);

        // wave3HP is built from power3s with the value 25. The second Enrager and Power pair hangs
        // off this activation instead of off wave 1.
        var wave3HP = WaveFuncs.AddActivationHP(wave32N, 25f, power3s, Array.Empty<Door>());

        var enrager3fs = EnemyFuncs.AddEnemyNoTrigger(wave32N, LevelAssets.Enemies["Enrager"],
            new Vector3(16f, -20f, 422f), GeneralFuncs.Quat_270, new[] { wave3LN }, Array.Empty<ActivateNextWave>(), new[] { wave3HP });
        
        var power3fs = EnemyFuncs.AddEnemyNoTrigger(wave32N, LevelAssets.Enemies["Power"],
            new Vector3(-15, 5f, 405f), GeneralFuncs.Quat_90, new[] { wave3LN }, Array.Empty<ActivateNextWave>(), new[] { wave3HP });
        EnemyFuncs.AddPowerNoJuggle(power3fs);
        EnemyFuncs.SetIdolTarget(power3fs, enrager3fs, true);
        
        // The disabler starts inactive. When activated, it lists lavaMover in the second event
        // list with no delay, which stops the lava mover.
        GameObject lavaMoverDisabler = GeneralFuncs.MakeEmpty(w3, "LavaMoverDisabler");
        lavaMoverDisabler.SetActive(false);
        ObjectActivatorFuncs.AddObjectActivator(lavaMoverDisabler, ObjectActivatorFuncs.MakeUltrakillEvent(null, new []{ lavaMover }), 0, true, true);

        
        // This assignment replaces whatever toActivate AddActivation set. Clearing wave two stops
        // the mover and sends the lava back to 53 in one step.
        wave3LN.toActivate = new[]{ lavaMoverDisabler, lavaReturner };
        
        // Acid now hurts only the player. enemyDamageOverride 0 also keeps enemies standing in it
        // unharmed.
        var acidDamageZone = GeneralFuncs.FindInactive("3 - Big Arena/3 Nonstuff/Floor/Acid").GetComponent<HurtZone>();
        acidDamageZone.affected = AffectedSubjects.PlayerOnly;
        acidDamageZone.enemyDamageOverride = 0;
    }
    
    /// <summary>
    /// Replaces the three original waves with two new ones. It adds door52 to the first checkpoint
    /// and retints the eye and mouth props of this arena.
    /// </summary>
    public static void CerberusArena()
    {
        //5 - Circular Arena/5 Stuff
        var w5 = GeneralFuncs.FindInactive("5 - Circular Arena/5 Stuff");
        var wave51 = w5.Find("Wave 1A");
        wave51.gameObject.SetActive(false);
        var wave52 = w5.Find("Wave 1B");
        wave52.gameObject.SetActive(false);
        var wave53 = w5.Find("Wave 2");
        wave53.gameObject.SetActive(false);

        var wave5 = GeneralFuncs.MakeEmpty(w5, "Nemesis Wave 1").transform;

        var trigger5 = ArenaFuncs.GetArena(w5, "EnemyTrigger");

        var door51 = GeneralFuncs.FindDoor("DoorMouth (7)");
        var door52 = GeneralFuncs.FindDoor("DoorMouth (5)");
        var doors5 = new[] { door51, door52 };
        
        trigger5.enemies = Array.Empty<GameObject>();
        // Two activations share the wave-one container. wave5NX is given only the Ferryman and the
        // two launchers, and its toActivate is set to the idol case opener below.
        var wave5N = WaveFuncs.AddActivation(wave5, Array.Empty<Door>(), null, false, 0, null, false, true);
        var wave5NX = WaveFuncs.AddActivation(wave5, Array.Empty<Door>(), null, false, 0, null, false, true);
        var idol5s = EnemyFuncs.AddEnemy(wave5, LevelAssets.Enemies["IdolCase"],
            new Vector3(-134.5f, -102.5f, 454.5f), GeneralFuncs.Quat_90, new[] { wave5N }, new[] { trigger5 }, true);
        
        // The Fuchsia's lasers are rotated by 90, and it is paired with the idol inside idol5s.
        // The idol therefore guards it until the case is opened.
        var fuchsia5 = EnemyFuncs.AddEnemy(wave5, LevelAssets.Enemies["FuchsiaUp"],
            new Vector3(-60, -105.5f, 450.5f), GeneralFuncs.Quat_270, new[] { wave5N }, new[] { trigger5 }, true);
        EnemyFuncs.SetFuchsiaValues(fuchsia5, lasersRotation: 90f);
        EnemyFuncs.SetIdolTarget(fuchsia5, idol5s, true);
        
        var ferry5s = EnemyFuncs.AddEnemy(wave5, LevelAssets.Enemies["Ferryman"],
            new Vector3(-80, -107.7f, 450.5f), GeneralFuncs.Quat_270, new[] { wave5N, wave5NX }, new[] { trigger5 }, true);
        var blackHoleLauncher5s1 = EnemyFuncs.AddEnemy(wave5, LevelAssets.Enemies["BlackHoleLauncher"],
            new Vector3(-100, -107.5f, 478f), GeneralFuncs.Quat_0, new[] { wave5N, wave5NX }, new[] { trigger5 }, true);
        var blackHoleLauncher5s2 = EnemyFuncs.AddEnemy(wave5, LevelAssets.Enemies["BlackHoleLauncher"],
            new Vector3(-100, -107.5f, 426f), GeneralFuncs.Quat_0, new[] { wave5N, wave5NX }, new[] { trigger5 }, true);
        wave5NX.toActivate = new[] { EnemyFuncs.GetCaseOpener(idol5s) };
        
        var fteleP5s = EnemyFuncs.AddTeleportOnCondition(ferry5s);
        // The ferryman teleports back to its spawn point under y-axis conditions. The thresholds
        // -90 and -110 look like fall checks, with separate required continuous times of 2 s
        // and 3 s.
        var fteleP51s = fteleP5s.AddCondition(new Vector3(-80, -107.7f, 450.5f), continuousTimeRequired: 2);
        fteleP51s.AddAxis(ferry5s.transform, 'y', -90f);
        fteleP51s.AddAxis(ferry5s.transform, 'y', -110f, false);
        var fteleP52s = fteleP5s.AddCondition(new Vector3(-80, -107.7f, 450.5f), continuousTimeRequired: 3);
        fteleP52s.AddAxis(ferry5s.transform, 'y', -110f, true, true, true);

        
        var wave52N = GeneralFuncs.MakeEmpty(w5, "Nemesis Wave 2").transform;

        // Wave two holds both arena doors and names door52 as the forward door.
        var wave5LN = WaveFuncs.AddActivation(wave52N, doors5, door52, true);

        
        EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["VeryCancerousRodent"],
            new Vector3(-72, -107.5f, 452.5f), GeneralFuncs.Quat_270, new[] { wave5LN }, new[] { wave5N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["MaliciousFace"],
            new Vector3(-132, -102.5f, 452f), GeneralFuncs.Quat_90, new[] { wave5LN }, new[] { wave5N }, null,  true);

        var virtue1N = EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["Virtue"],
            new Vector3(-95, -78.5f, 470f), GeneralFuncs.Quat_180, new[] { wave5LN }, new[] { wave5N }, null,  true);
        // Both Virtues get the same radiance settings and a stopper. They are mirrored at z 470
        // and z 430 around the arena's center line.
        EnemyFuncs.ApplyRadiance(virtue1N, false, true, false, false, null, null, null, 1f);
        EnemyFuncs.AddStopper(virtue1N);
        
        var virtue2N = EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["Virtue"],
            new Vector3(-95, -78.5f, 430f), GeneralFuncs.Quat_0, new[] { wave5LN }, new[] { wave5N }, null,  true);
        EnemyFuncs.ApplyRadiance(virtue2N, false, true, false, false, null, null, null, 1f);
        EnemyFuncs.AddStopper(virtue2N);
        
        EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["Soldier"],
            new Vector3(-72, -107.5f, 442.5f), GeneralFuncs.Quat_270, new[] { wave5LN }, new[] { wave5N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave52N, LevelAssets.Enemies["Soldier"],
            new Vector3(-72, -107.5f, 462.5f), GeneralFuncs.Quat_270, new[] { wave5LN }, new[] { wave5N }, null,  true);
        
        //Add New Checkpoint
        CheckPoint cp = CheckpointFuncs.FindCheckpoint("Checkpoint");
        // Respawning at "Checkpoint" also unlocks door52, the arena's forward door, which is the
        // same door BonePath looks up as "DoorMouth (5)".
        Util.ArrayAdd(ref cp.doorsToUnlock, door52);

        
        
        //Eyeball Light
        var sl5 = GeneralFuncs.FindInactive("5 - Circular Arena/5 Stuff/EyeWithSocket/Eyeball/Spot Light");
        // The eyeball light turns from red to green through the red/green swap.
        RecolorSpotlight(sl5);

        
        //Recolor Flesh
        var fleshRenderers5 = GeneralFuncs.FindInactive("5 - Circular Arena/5 Stuff/EyesMouthJawParent").GetComponentsInChildren<Renderer>(true);
        foreach (var fleshRenderer5 in fleshRenderers5)
            RecolorFleshRenderer(fleshRenderer5, true);

        var fleshRenderers5B = GeneralFuncs.FindInactive("5 - Circular Arena/5 Stuff/EyeWithSocket").GetComponentsInChildren<Renderer>(true);
        foreach (var fleshRenderer5B in fleshRenderers5B)
            RecolorFleshRenderer(fleshRenderer5B, true);
    }

    /// <summary>
    /// The six original stairway waves are disabled and replaced with a built trigger and arena. A
    /// portal links two heights of the stairway, and two waves are added, the first with caged Idol
    /// and Enrager cases.
    /// </summary>
    public static void BonePath()
    {
        var w6 = GeneralFuncs.FindInactive("6 - Stairways/6 Stuff");
        var lightM6 = w6.Find("LightActivator").GetComponent<ObjectActivator>();
        // Each name must exist under "6 Stuff", and each wave must hold an ActivateArena. Find and
        // GetComponentInChildren would otherwise return null before the calls on them.
        foreach (var name in new[] {
            "Wave 1", "Wave 2", "Wave 3", "Wave 4", "Wave 5", "Wave 6"
        })
        {
            var waveBase = w6.Find(name);
            // GetComponentInChildren returns only the first ActivateArena it finds, so a wave with
            // several arenas keeps the rest active.
            waveBase.GetComponentInChildren<ActivateArena>(true).gameObject.SetActive(false);

            foreach(var light in waveBase.GetComponentsInChildren<Light>(true))
            {
                light.color = new Color(light.color.g, light.color.r, light.color.b, light.color.a);
                // Each recolored wave light is also added to the LightActivator's activation list.
                Util.ArrayAdd(ref lightM6.events.toActivateObjects,light.gameObject);
            }
        }
        var door61 = GeneralFuncs.FindDoor("DoorMouth (5)");
        var door62 = GeneralFuncs.FindDoor("DoorMouth (6)");
        var door63 = GeneralFuncs.FindDoor("DoorMouth (9)");
        var doors6 = new[] { door61, door62, door63 };

        var wave6 = GeneralFuncs.MakeEmpty(w6, "Nemesis Wave 1").transform;

        // Builds a new trigger object named "Enemies" rather than reusing an original one.
        // AddArena then gives it all three stairway doors.
        var trigger6g = ArenaFuncs.MakeTrigger(w6, "Enemies", new Vector3(-160, -227, 527), new Vector3(-180, -37.5f, -367.5f));
        var trigger6 = ArenaFuncs.AddArena(trigger6g, doors6);
        ObjectActivatorFuncs.AddHudMessage(trigger6.gameObject, "<color=#ffe68c>SANDER</color>: sands the target until it's broken", true, 4);
        
        ArenaFuncs.SetArenaDelay(trigger6, 1.5f);

        // Both portal sides share x -188 and z 447 and are 92 units apart in y, from -150 to -58.
        // The opening is 100 by 160.
        ULTRAKILL.Portal.Portal bonepath = PortalFuncs.MakePortal("BonePath",
            PortalFuncs.MakePortalSide(w6, new Vector3(-188, -150, 447), Quaternion.Euler(90, 0, 0)),
            PortalFuncs.MakePortalSide(w6, new Vector3(-188, -58, 447), Quaternion.Euler(270, 180, 0)),
            new Vector2(100, 160f)
        );
        PortalFuncs.SetPortalVisibility(bonepath, true, true, true, 1, false, false);
        
        
        var wave6N = WaveFuncs.AddActivation(wave6, Array.Empty<Door>(), null, false, 0, null, false, false);

        var wave6NX = WaveFuncs.AddActivation(wave6, Array.Empty<Door>(), null, false, 0, null, false, true);
        var sander6a = EnemyFuncs.AddEnemy(wave6, LevelAssets.Enemies["Sander"],
            new Vector3(-183, -103, 512f), GeneralFuncs.Quat_180, new[] { wave6N, wave6NX }, new[] { trigger6 }, true);
        var mindflayer6l = EnemyFuncs.AddEnemy(wave6, LevelAssets.Enemies["Mindflayer"],
            new Vector3(-223, -96, 452f), GeneralFuncs.Quat_90, new[] { wave6N, wave6NX }, new[] { trigger6 }, true);
        // The Sander is paired with the Mindflayer. The false flag differs from most pairings
        // here, which pass true.
        EnemyFuncs.SetIdolTarget(mindflayer6l, sander6a, false);
        
        var ferry6l = EnemyFuncs.AddEnemy(wave6, LevelAssets.Enemies["Ferryman"],
            new Vector3(-223, -118, 430f), GeneralFuncs.Quat_0, new[] { wave6N, wave6NX }, new[] { trigger6 }, true);
        // The Ferryman is limited to lightning attacks and given the sand effect.
        ferry6l.enemy.fm.lightningOnly = true;
        EnemyFuncs.ApplySand(ferry6l);
        
        EnemyFuncs.AddEnemy(wave6, LevelAssets.Enemies["HideousMass"],
            new Vector3(-163, -92.5f, 475f), GeneralFuncs.Quat_180, new[] { wave6N, wave6NX }, new[] { trigger6 }, true);
        
        
        // This activation, built with the value 1, supplies the two cases and the Virtue. All
        // three are counted with wave6N only.
        var wave62 = WaveFuncs.AddActivation(wave6, Array.Empty<Door>(), null, false, 1, null, false, true);
        var wave6C = EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["IdolCase"],
            new Vector3(-203, -72.5f, 519.5f), GeneralFuncs.Quat_180, new[] { wave6N }, new[] { wave62 });
        var wave6C2 = EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["EnragerCase"],
            new Vector3(-198, -72.5f, 519.5f), GeneralFuncs.Quat_180, new[] { wave6N }, new[] { wave62 });
        
        var virtue2 = EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["Virtue"],
            new Vector3(-203, -67.5f, 507.5f), GeneralFuncs.Quat_180, new[] { wave6N }, new[] { wave62 }));
        // The Virtue is wrapped in a NemesisEnemy so the array overload can pair it with both the
        // Idol case and the Enrager case.
        EnemyFuncs.SetIdolTarget(new NemesisEnemy(virtue2.transform), new[]{ wave6C, wave6C2 }, true);

        // This activation, built with the value 2, supplies the two sentries. They are also given
        // wave6NX, so they count toward opening the cases.
        var wave63 = WaveFuncs.AddActivation(wave6, Array.Empty<Door>(), null, false, 2, null, false, true);
        
        EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["Sentry"],
            new Vector3(-183, -102.5f, 402.5f), GeneralFuncs.Quat_0, new[] { wave6N, wave6NX }, new[] { wave63 }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave6, LevelAssets.Enemies["Sentry"],
            new Vector3(-193, -82.5f, 492), GeneralFuncs.Quat_180, new[] { wave6N, wave6NX }, new[] { wave63 }, null,  true);
        

        wave6NX.toActivate = new []{ EnemyFuncs.GetCaseOpener(wave6C), EnemyFuncs.GetCaseOpener(wave6C2) };
        
        
        //Mini Gib
        var wave65 = GeneralFuncs.MakeEmpty(w6, "Nemesis Wave 2").transform;

        // Wave two takes all three stairway doors and names door62, "DoorMouth (6)", as the
        // forward door. CenterBridge looks up the same door as its first door.
        var wave6LN = WaveFuncs.AddActivation(wave65, doors6, door62, true);

        var insurrectionist1 = EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["Insurrectionist"],
            new Vector3(-163, -92.5f, 492f), GeneralFuncs.Quat_180, new[] { wave6LN }, new[] { wave6N }, null,  true);
        var insurrectionist1Tele = EnemyFuncs.AddTeleportOnCondition(insurrectionist1);
        // There are two ways back near the spawn. The first needs 3 s continuously past the -227 y
        // threshold. The second, at -300, needs no continuous time and places it at y -80, 12.5
        // units above the first.
        var insurrectionist1Cond = insurrectionist1Tele.AddCondition(new Vector3(-163, -92.5f, 492), continuousTimeRequired: 3);
        insurrectionist1Cond.AddAxis(insurrectionist1.transform, 'y', -227f, true, true, true);
        var insurrectionist1Cond2 = insurrectionist1Tele.AddCondition(new Vector3(-163, -80f, 492), continuousTimeRequired: 0);
        insurrectionist1Cond2.AddAxis(insurrectionist1.transform, 'y', -300f, true, true, false, true);
        
        var mindflayer65 = EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["Mindflayer"],
            new Vector3(-183, -97.5f, 402f), GeneralFuncs.Quat_0, new[] { wave6LN }, new[] { wave6N }, null,  true);
        EnemyFuncs.ApplyRadiance(mindflayer65, false, false, true, false, null, null, null, 1f);
        
        var centipede = EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["ShockwaveShuffler"],
            new Vector3(-183, -101.5f, 512f), GeneralFuncs.Quat_180, new[] { wave6LN }, new[] { wave6N }, null,  true);
        // All three shufflers share a cooldown of 6. The offsets 0, 2 and 4 spread them evenly
        // across that cycle, one every 2.
        EnemyFuncs.SetShockwaveShufflerValues(centipede, cooldown: 6, cooldownOffset: 0);

        var centipede2 = EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["ShockwaveShuffler"],
            new Vector3(-193, -91.5f, 432), GeneralFuncs.Quat_0, new[] { wave6LN }, new[] { wave6N }, null,  true);
        EnemyFuncs.SetShockwaveShufflerValues(centipede2, cooldown: 6, cooldownOffset: 2);
        
        var centipede3 = EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["ShockwaveShuffler"],
            new Vector3(-203, -71.5f, 497), GeneralFuncs.Quat_180, new[] { wave6LN }, new[] { wave6N }, null,  true);
        EnemyFuncs.SetShockwaveShufflerValues(centipede3, cooldown: 6, cooldownOffset: 4);

        EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["Soldier"],
            new Vector3(-163, -82.40f, 422.5f), GeneralFuncs.Quat_270, new[] { wave6LN }, new[] { wave6N }, null, true);
        EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["Soldier"],
            new Vector3(-223, -118.2f, 425), GeneralFuncs.Quat_0, new[] { wave6LN }, new[] { wave6N }, null, true);
        EnemyFuncs.AddEnemyNoTrigger(wave65, LevelAssets.Enemies["Soldier"],
            new Vector3(-183, -112.40f, 480), GeneralFuncs.Quat_180, new[] { wave6LN }, new[] { wave6N }, null, true);

        //Stuff
        
        var sl6 = GeneralFuncs.FindInactive("6 - Stairways/6 Stuff/EyeWithSocket (1)/Eyeball/Spot Light");
        // The eye spotlight and its socket props are retinted the same way as the Cerberus arena's
        // eye.
        RecolorSpotlight(sl6);

        var fleshRenderers6 = GeneralFuncs.FindInactive("6 - Stairways/6 Stuff/EyeWithSocket (1)").GetComponentsInChildren<Renderer>(true);
        foreach (var fleshRenderer6 in fleshRenderers6)
            RecolorFleshRenderer(fleshRenderer6, true);
    }
    
    /// <summary>
    /// Only swaps red and green on the lights of the secret walkway and of the P door room. Calling
    /// it a second time would undo the swap.
    /// </summary>
    public static void PrimeRoom()
    {
        //6 - Stairways, lighting
        var lightSet = GeneralFuncs.FindInactive("6 - Stairways/6 Nonstuff/Walkways/Secret/Lights");
        foreach (var light in lightSet.GetComponentsInChildren<Light>(true))
        {
            light.color = new Color(light.color.g, light.color.r, light.color.b, light.color.a);
        }
        
        //6S - P Door, lighting
        var lightSet2 = GeneralFuncs.FindInactive("6S - P Door/6S Nonstuff");
        foreach (var light in lightSet2.GetComponentsInChildren<Light>(true))
        {
            light.color = new Color(light.color.g, light.color.r, light.color.b, light.color.a);
        }
    }
    
    public static void PrimeRoomTerminal()
    {
        var room = GeneralFuncs.FindInactive("6S - P Door/6S Nonstuff");

        // The {14} interpolation simply prints 14 in the header. The rest is TextMeshPro rich
        // text, with the header centered and the body justified.
        string doorComment = $"<align=\"center\"><color=#ff00af>NEMESIS COMMENTARY {14}:</color>\r\n<align=\"justified\">" +
                             "Each act will have a couple of levels that are meant to be difficulty spikes compared to the levels around them, either by being long or having harder arenas\r\n\r\n" +
                             "Out of those levels one will always be the crescendo level right before Gabriel";
        
        // The y is written as -157 + 38, which places the terminal at -119.
        ObjectFuncs.PlaceTerminalTestament(room, doorComment, new Vector3(-241.5f, -157f + 38f, 341f), Quaternion.Euler(0, 90, 180f), false, 0.025f, 1, TextAlignmentOptions.Center);
    }
    
    /// <summary>
    /// Keeps the bridge's own Wave 1 and Wave 3 activators, replaces their enemies, and sets Wave 3
    /// to the two bridge doors.
    /// </summary>
    public static void CenterBridge()
    {
        //7 - Bridge Arena/7 Stuff
        var w7 = GeneralFuncs.FindInactive("7 - Bridge Arena/7 Stuff");
        var wave71 = w7.Find("Enemies/Wave 1");
        var trigger7 = ArenaFuncs.GetArena(w7, "Trigger");
        // The existing ActivateNextWave components are reused instead of new ones. Find must
        // succeed for both paths or the GetComponent calls fail.
        var wave71N = wave71.GetComponent<ActivateNextWave>();
        var wave73 = w7.Find("Enemies/Wave 3");
        var wave73N = wave73.GetComponent<ActivateNextWave>();
        
        var door71 = GeneralFuncs.FindDoor("DoorMouth (6)");
        var door73 = GeneralFuncs.FindDoor("DoorMouth (8)");
        var doors7 = new[] { door71, door73 };
        trigger7.doors = doors7;
        wave73N.doors = doors7;
        // door73, "DoorMouth (8)", is the forward door, and AcidIslands looks it up again as its
        // first door.
        wave73N.doorForward = door73;

        
        // The whole "6 - Stairways" object is placed in the second event list, the same list
        // AcidArena's self-resetting and disabling activators use.
        ObjectActivatorFuncs.AddObjectActivator(trigger7.gameObject, ObjectActivatorFuncs.MakeUltrakillEvent(null, new[] { GeneralFuncs.FindInactive("6 - Stairways").gameObject }), 0, false);
        // ClearWave removes wave 1's original enemies and rebinds the group to wave71N and
        // trigger7 before the new enemies are added.
        WaveFuncs.ClearWave(wave71, new[] { wave71N }, new[] { trigger7 });
        
        var power71 = EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["PowerEffect"],
            new Vector3(-203, -60f, 575f), GeneralFuncs.Quat_180, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddPowerNoJuggle(power71);
        // The Power effect gets radiance with 1.25 in the first optional value. The other radiant
        // enemies in this file leave that value null.
        EnemyFuncs.ApplyRadiance(power71, false, true, true, false, 1.25f, null, null, 1f);
        
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["RocketLauncher"],
            new Vector3(-188, -63.50f, 613f), GeneralFuncs.Quat_90, new[] { wave71N }, new[] { trigger7 }, true);

        #region MTom
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-173.5f, -77.5f, 570.5f), GeneralFuncs.Quat_270, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-173.5f, -77.5f, 575.5f), GeneralFuncs.Quat_270, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-177, -77.50f, 573f), GeneralFuncs.Quat_270, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-186, -87.50f, 546f), GeneralFuncs.Quat_0, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-186, -87.50f, 542f), GeneralFuncs.Quat_0, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-181, -87.50f, 599f), GeneralFuncs.Quat_180, new[] { wave71N }, new[] { trigger7 }, true);
        EnemyFuncs.AddEnemy(wave71, LevelAssets.Enemies["Filth"],
            new Vector3(-185, -87.50f, 599f), GeneralFuncs.Quat_180, new[] { wave71N }, new[] { trigger7 }, true);
        #endregion
        
        // Wave 3 is rebuilt to count toward the reused wave-1 activator wave71N and to open door73
        // when cleared.
        WaveFuncs.ClearWaveNoTrigger(wave73,new[] { wave73N }, new[] { wave71N });
        
        var swordsmachine73 = EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Swordsmachine"],
            new Vector3(-203, -72.50f, 610f), GeneralFuncs.Quat_180, new[] { wave73N }, new[] { wave71N });
        EnemyFuncs.ApplyRadiance(swordsmachine73, false, true, true, false, null, null, null, 1f);


        var watchtower73 = EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Watchtower"],
            new Vector3(-175, -77.50f, 573f), GeneralFuncs.Quat_270, new[] { wave73N }, new[] { wave71N });
        
        var sander73 = EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Sander"],
            new Vector3(-203, -73.5f, 615.5f), GeneralFuncs.Quat_180, new[] { wave73N }, new[] { wave71N });
        var sander73b = EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Sander"],
            new Vector3(-203, -93f, 550f), GeneralFuncs.Quat_0, new[] { wave73N }, new[] { wave71N });
        
        
        // The totem is a BlackHoleLauncher with radiance. Both Sanders are paired with it through
        // one array call with the false flag.
        var totem73 = EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["BlackHoleLauncher"],
            new Vector3(-203, -72.5f, 545.5f), GeneralFuncs.Quat_0, new[] { wave73N }, new[] { wave71N });
        EnemyFuncs.ApplyRadiance(totem73, false, false, false, true, null, null, null, 1f);
        EnemyFuncs.SetIdolTarget(totem73, new[]{ sander73, sander73b }, false);

        EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Stray"],
            new Vector3(-172, -68, 545), GeneralFuncs.Quat_270, new[] { wave73N }, new[] { wave71N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Stray"],
            new Vector3(-186, -62.40f, 613), GeneralFuncs.Quat_180, new[] { wave73N }, new[] { wave71N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Stray"],
            new Vector3(-233, -77.40f, 595), GeneralFuncs.Quat_90, new[] { wave73N }, new[] { wave71N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave73, LevelAssets.Enemies["Stray"],
            new Vector3(-225, -67.40f, 542), GeneralFuncs.Quat_90, new[] { wave73N }, new[] { wave71N }, null,  true);

        // The bridge eye sits under "7 Stuff", not "Nonstuff", so skipChecks is needed for the
        // flesh recolor.
        var fleshRenderers5BB = GeneralFuncs.FindInactive("7 - Bridge Arena/7 Stuff/Lights/EyeWithSocket").GetComponentsInChildren<Renderer>(true);
        foreach (var fleshRenderer5BB in fleshRenderers5BB)
            RecolorFleshRenderer(fleshRenderer5BB, true);
        
        var sl71 = GeneralFuncs.FindInactive("7 - Bridge Arena/7 Stuff/Lights/EyeWithSocket/Eyeball/Spot Light/");
        RecolorSpotlight(sl71);
        
        //glow lights
        var lights7 = GeneralFuncs.FindInactive("7 - Bridge Arena/7 Stuff/Lights");
        foreach (var light in lights7.GetComponentsInChildren<Light>(true))
        {
            // The eye's spotlight is green already; a second swap would turn it red again.
            if (light.transform.IsChildOf(sl71)) continue;
            light.color = new Color(light.color.g, light.color.r, light.color.b, light.color.a);
        }
    }
    
    /// <summary>
    /// Switches off both original triggers and both original waves. It builds a trigger, an arena,
    /// a new checkpoint and two waves of Idols, Eyes and cases, and it makes the acid harmless to
    /// enemies.
    /// </summary>
    public static void AcidIslands()
    {
        //9 - Uphill Battle/9 Stuff
        var w9 = GeneralFuncs.FindInactive("9 - Uphill Battle/9 Stuff");
        var wave91 = w9.Find("Trigger 1");
        var wave91s = w9.Find("Wave 1");
        var wave92 = w9.Find("Trigger 2");
        var wave92s = w9.Find("Wave 2");
        
        wave91.gameObject.SetActive(false);
        wave91s.gameObject.SetActive(false);
        wave92.gameObject.SetActive(false);
        wave92s.gameObject.SetActive(false);
        
        var wave9 = GeneralFuncs.MakeEmpty(w9, "Nemesis Wave 1").transform;

        // Heights here are written as base + 30. The corners are y -75 and -45, from -105 + 30 and
        // -75 + 30.
        var trigger9 = ArenaFuncs.MakeTrigger(w9, "Enemies", new Vector3(-179.0f, -105 + 30, 632f),  new Vector3(-228, -75 + 30, 652));
        
        var door91 = GeneralFuncs.FindDoor("DoorMouth (8)");
        var door92 =  GeneralFuncs.FindDoor("DoorMouth (10)");
        var doors9 = new[] { door91, door92 };
        var arena9 = ArenaFuncs.AddArena(trigger9, doors9);

        // The new checkpoint sits at y -73 (-103 + 30) in front of the islands. It is given both
        // island doors and w9 as its room.
        CheckpointFuncs.MakeCheckpoint("AcidIslands", new Vector3(-203f, -103 + 30f, 620f),
            GeneralFuncs.Quat_0, w9.root.gameObject, doors9, new[] { w9.gameObject });

        var ckp9 = CheckpointFuncs.FindCheckpoint("Checkpoint (2)");
        // "9 Stuff" is dropped from Checkpoint (2). The new AcidIslands checkpoint is now the one
        // given this room.
        CheckpointFuncs.RemoveRoomFromCheckpoint("9 Stuff", ckp9);

        var wave9N = WaveFuncs.AddActivation(wave9, Array.Empty<Door>(), null, false, 0, null, false, false);
        
        var idol9a = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["IdolCase"],
            new Vector3(-214f, -72.5f, 619f), GeneralFuncs.Quat_0, new[] { wave9N }, new[] { arena9 }, true);
        var idol9b = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["LumenCase"],
            new Vector3(-196.5f, -72.5f, 619f), GeneralFuncs.Quat_0, new[] { wave9N }, new[] { arena9 }, true);
        var providence9 = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Providence"],
            new Vector3(-203f, -39f, 727f), GeneralFuncs.Quat_180, new[] { wave9N }, new[] { arena9 }, true);
        EnemyFuncs.AddStopper(providence9);
        // The Providence is stopped and paired with both the Idol case and the Lumen case, which
        // open through wave92NX.
        EnemyFuncs.SetIdolTarget(providence9, new[] { idol9a, idol9b }, true);
        

        var wave92NX = WaveFuncs.AddActivation(wave9, Array.Empty<Door>(), null, false, 0, null, false, true);
        // wave92NX opens both cases. It is given every Idol and Eye below, including those of
        // wave92N.
        wave92NX.toActivate = new[] { EnemyFuncs.GetCaseOpener(idol9a), EnemyFuncs.GetCaseOpener(idol9b) };
        
        
        // Each Idol is paired with one Eye. The Eyes' heights use the +30 offset, so -95 + 30 puts
        // eye9a at y -65.
        var idol9c = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-215.5f, -71f, 661.5f), GeneralFuncs.Quat_180, new[]{ wave9N, wave92NX }, new[] { arena9 }, true);
        var eye9a = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Eye"],
            new Vector3(-219, -95 + 30, 672f), GeneralFuncs.Quat_180, new[] { wave9N, wave92NX }, new[] { arena9 }, true);
        EnemyFuncs.SetIdolTarget(eye9a, idol9c, true);
        
        var idol9d = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-191.50f, -61.5f, 675.5f), GeneralFuncs.Quat_180, new[]{ wave9N, wave92NX }, new[] { arena9 }, true);
        var eye9b = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Eye"],
            new Vector3(-200, -75 + 30, 681f), GeneralFuncs.Quat_180, new[] { wave9N, wave92NX }, new[] { arena9 }, true);
        EnemyFuncs.SetIdolTarget(eye9b, idol9d, true);

        
        var idol9g = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-212, -58.5f, 702f), GeneralFuncs.Quat_180, new[]{ wave9N, wave92NX }, new[] { arena9 }, true);
        var eye9e = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["EyeMalicious"],
            new Vector3(-205, -85f + 30, 701f), GeneralFuncs.Quat_180, new[] { wave9N, wave92NX }, new[] { arena9 }, true);
        EnemyFuncs.SetIdolTarget(eye9e, idol9g, true);
        
        var idol9h = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-194f, -45.5f, 734), GeneralFuncs.Quat_180, new[]{ wave9N, wave92NX }, new[] { arena9 }, true);
        var eye9f = EnemyFuncs.AddEnemy(wave9, LevelAssets.Enemies["Eye"],
            new Vector3(-185, -65f + 30, 718f), GeneralFuncs.Quat_180, new[] { wave9N, wave92NX }, new[] { arena9 }, true);
        EnemyFuncs.SetIdolTarget(eye9f, idol9h, true);
        
        
        // This activation is built with the value 4. It supplies two more Idol and Malicious Eye
        // pairs, which also count toward wave9N and wave92NX.
        var wave92N = WaveFuncs.AddActivation(wave9, Array.Empty<Door>(), null, false, 4, null, false, true);
        
        var idol9e = EnemyFuncs.AddEnemyNoTrigger(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-185.5f, -88.50f + 30, 698f), GeneralFuncs.Quat_180, new [] {  wave9N, wave92NX }, new[]{ wave92N });
        var eye9c = EnemyFuncs.AddEnemyNoTrigger(wave9, LevelAssets.Enemies["EyeMalicious"],
            new Vector3(-193, -85f + 30, 683f), GeneralFuncs.Quat_180, new [] {  wave9N, wave92NX }, new[]{ wave92N });
        EnemyFuncs.SetIdolTarget(eye9c, idol9e, true);
        var idol9f = EnemyFuncs.AddEnemyNoTrigger(wave9, LevelAssets.Enemies["Idol"],
            new Vector3(-215.5f, -81f + 30, 719f), GeneralFuncs.Quat_180, new [] {  wave9N, wave92NX }, new[]{ wave92N });
        var eye9d = EnemyFuncs.AddEnemyNoTrigger(wave9, LevelAssets.Enemies["EyeMalicious"],
            new Vector3(-215, -68f + 30, 717f), GeneralFuncs.Quat_180, new [] {  wave9N, wave92NX }, new[]{ wave92N });
        EnemyFuncs.SetIdolTarget(eye9d, idol9f, true);
        #region MT#2
        var wave9L = GeneralFuncs.MakeEmpty(w9, "Nemesis Wave 2").transform;

        // Wave two takes both island doors and names door92, "DoorMouth (10)", as the forward
        // door. FinalRoom uses the same door.
        var wave9LN = WaveFuncs.AddActivation(wave9L, doors9, door92, true);

        

        EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Tower"],
            new Vector3(-185, -57.5f, 699.5f), GeneralFuncs.Quat_270, new[] { wave9LN }, new[] { wave9N }, null,  true);
        // The two Mortars face opposite ways through x rotations of 270 and 90, one near the far
        // end (z 738.5) and one near the start (z 619). Both get the same radiance.
        EnemyFuncs.ApplyRadiance(EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Mortar"],
            new Vector3(-190, -66 + 30, 738.5f), Quaternion.Euler(270, 0, 0), new[] { wave9LN }, new[] { wave9N }, null), false, true, false, false, null, null, null, 1f);
        EnemyFuncs.ApplyRadiance(EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Mortar"],
            new Vector3(-215, -85 + 30, 619), Quaternion.Euler(90, 0, 0), new[] { wave9LN }, new[] { wave9N }, null), false, true, false, false, null, null, null, 1f);

        // All three Sentries get stoppers. Two stand at the far end and one near the entrance.
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Sentry"],
            new Vector3(-208, -43.9f, 734), GeneralFuncs.Quat_180, new[] { wave9LN }, new[] { wave9N }, null,  true));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Sentry"],
            new Vector3(-198, -43.8f, 734), GeneralFuncs.Quat_180, new[] { wave9LN }, new[] { wave9N }, null,  true));
        EnemyFuncs.AddStopper(EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Sentry"],
            new Vector3(-203, -72.4f, 627.5f), GeneralFuncs.Quat_0, new[] { wave9LN }, new[] { wave9N }, null,  true));

        EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Streetcleaner"],
            new Vector3(-220, -50.5f, 718.5f), GeneralFuncs.Quat_180, new[] { wave9LN }, new[] { wave9N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Streetcleaner"],
            new Vector3(-208.5f, -55.5f, 706), GeneralFuncs.Quat_180, new[] { wave9LN }, new[] { wave9N }, null,  true);
        EnemyFuncs.AddEnemyNoTrigger(wave9L, LevelAssets.Enemies["Streetcleaner"],
            new Vector3(-215, -72.3f, 634), GeneralFuncs.Quat_0, new[] { wave9LN }, new[] { wave9N }, null,  true);
        #endregion
        
        var acidDamageZone = GeneralFuncs.FindInactive("9 - Uphill Battle/9 Nonstuff/Floor/Acid").GetComponent<HurtZone>();
        acidDamageZone.affected = AffectedSubjects.PlayerOnly;
        acidDamageZone.enemyDamageOverride = 0;
        
        var ckp92 = CheckpointFuncs.FindCheckpoint("Checkpoint (3)");
        // Checkpoint (3) is set to be disabled during combat.
        ckp92.disableDuringCombat = true;
    }
    
    /// <summary>
    /// Switches off the four original waves and builds three. Clearing them drives the room's
    /// existing door openers in order, and the last wave opens the final door.
    /// </summary>
    public static void FinalRoom()
    {
        //10 - Structure/10 Stuff
        var w10 = GeneralFuncs.FindInactive("10 - Structure/10 Stuff");
        var wave101 = w10.Find("Wave 1A");
        wave101.gameObject.SetActive(false);
        var wave102 = w10.Find("Wave 1B");
        wave102.gameObject.SetActive(false);
        var wave103 = w10.Find("Wave 1 Total");
        wave103.gameObject.SetActive(false);
        var wave104 = w10.Find("Wave 3");
        wave104.gameObject.SetActive(false);

        var trigger10 = ArenaFuncs.GetArena(w10, "Trigger");
        var door101 = GeneralFuncs.FindDoor("DoorMouth (10)");
        var doors10 = new[] { door101 };
        // new GameObject[0] empties the list in the same way the other arenas use Array.Empty.
        trigger10.enemies = new GameObject[0];

        // All four openers must exist, because .gameObject is read straight off each FindInactive
        // result.
        GameObject doorOpener101 = GeneralFuncs.FindInactive("10 - Structure/10 Stuff/AcidRaiser (1)/Door Opener Big").gameObject;
        GameObject doorOpener102 = GeneralFuncs.FindInactive("10 - Structure/10 Stuff/AcidRaiser (1)/Door Opener Big 2").gameObject;
        GameObject doorOpener103 = GeneralFuncs.FindInactive("10 - Structure/10 Stuff/AcidRaiser (1)/Door Opener (1)").gameObject;
        GameObject doorOpener104 = GeneralFuncs.FindInactive("10 - Structure/10 Stuff/FinalRoom/FinalDoor/FinalDoorOpener").gameObject;
        var wave10 = GeneralFuncs.MakeEmpty(w10, "Nemesis Wave 1").transform;
        var wave10N = WaveFuncs.AddActivation(wave10, Array.Empty<Door>(), null, false, 0, null, false, false);

        var wave10NX = WaveFuncs.AddActivation(wave10, Array.Empty<Door>(), null, false, 0, null, false, true);
        var deathcatcher10 = EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["DeathcatcherCase"],
            new Vector3(-200.5f, -103 + 50, 817.5f), GeneralFuncs.Quat_180, new[] { wave10N }, new[] { trigger10 }, true);
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Mindflayer"],
            new Vector3(-183f, -103 + 55, 816.5f), GeneralFuncs.Quat_180, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Mindflayer"],
            new Vector3(-221, -103 + 55, 814.5f), GeneralFuncs.Quat_180, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["EyeYellow"],
            new Vector3(-203, -40f, 754), GeneralFuncs.Quat_0, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);

        #region MTot#3
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Stray"],
            new Vector3(-208, -52.9f, 814), GeneralFuncs.Quat_180, new[] { wave10N, wave10NX }, new[] { trigger10}, true);
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Stray"],
            new Vector3(-198, -52.9f, 814), GeneralFuncs.Quat_180, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);
        

        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Schism"],
            new Vector3(-203, -103 + 50, 779.5f), GeneralFuncs.Quat_0, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);

        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Mannequin"],
            new Vector3(-205, -52.9f, 759), GeneralFuncs.Quat_0, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);
        
        EnemyFuncs.AddEnemy(wave10, LevelAssets.Enemies["Mannequin"],
            new Vector3(-201, -52.9f, 759), GeneralFuncs.Quat_0, new[] { wave10N, wave10NX }, new[] { trigger10 }, true);
        #endregion

        wave10NX.toActivate = new GameObject[] { doorOpener101, EnemyFuncs.GetCaseOpener(deathcatcher10) };
        
        var wave10L = GeneralFuncs.MakeEmpty(w10, "Nemesis Wave 2").transform;

        var wave10LN = WaveFuncs.AddActivation(wave10L, Array.Empty<Door>(), null, false);
        
        var finalMirror1 = EnemyFuncs.AddEnemyNoTrigger(wave10L, LevelAssets.Enemies["MirrorReaper"],
            new Vector3(-203, -52.9f, 759f), GeneralFuncs.Quat_0, new[] { wave10LN }, new[] { wave10N });
        // The Mirror Reaper is the one enemy here whose stopper call passes true. Its radiance
        // uses 0.5 in the second optional value.
        EnemyFuncs.AddStopper(finalMirror1, true);
        EnemyFuncs.ApplyRadiance(finalMirror1, true, false, true, false, null, 0.5f, null, 1f);

        var puppeteer1 = EnemyFuncs.AddEnemyNoTrigger(wave10L, LevelAssets.Enemies["Puppeteer"],
            new Vector3(-203, -71f, 816f), GeneralFuncs.Quat_180, new[] { wave10LN }, new[] { wave10N });
        
        var cerberus1 = EnemyFuncs.AddEnemyNoTrigger(wave10L, LevelAssets.Enemies["Cerberus"],
            new Vector3(-221, -54.2f, 806.5f), GeneralFuncs.Quat_90, new[] { wave10LN }, new[] { wave10N });
        EnemyFuncs.SetPuppeteerValues(puppeteer1, killPuppetsOnDeath: false);
        EnemyFuncs.SetIdolTarget(cerberus1, puppeteer1, true);
        
        var puppeteer2 = EnemyFuncs.AddEnemyNoTrigger(wave10L, LevelAssets.Enemies["Puppeteer"],
            new Vector3(-203, -53.5f, 769), GeneralFuncs.Quat_0, new[] { wave10LN }, new[] { wave10N });
        
        var cerberus2 = EnemyFuncs.AddEnemyNoTrigger(wave10L, LevelAssets.Enemies["Cerberus"],
            new Vector3(-185, -54.3f, 806.5f), GeneralFuncs.Quat_270, new[] { wave10LN }, new[] { wave10N });
        // Killing puppets on death is turned off for both puppeteers, and each Cerberus is
        // shielded by its puppeteer.
        EnemyFuncs.SetPuppeteerValues(puppeteer2, killPuppetsOnDeath: false);
        EnemyFuncs.SetIdolTarget(cerberus2, puppeteer2, true);
        wave10LN.toActivate = new[] { doorOpener102 };

        var wave10b = GeneralFuncs.MakeEmpty(w10, "Nemesis Wave 3").transform;

        // Only the last wave takes the room's door, with no forward door. Its toActivate fires the
        // third opener and the final door opener together.
        var wave10bN = WaveFuncs.AddActivation(wave10b, doors10, null, true);

        
        // The Hideous Mass is shrunk to 85% of its prefab scale, on every axis.
        EnemyFuncs.AddEnemyNoTrigger(wave10b, LevelAssets.Enemies["HideousMass"],
            new Vector3(-233, -103 + 30, 779f), GeneralFuncs.Quat_0, new[] { wave10bN }, new[] { wave10LN }).transform.localScale *= 0.85f;

        EnemyFuncs.AddEnemyNoTrigger(wave10b, LevelAssets.Enemies["RocketLauncher"],
            new Vector3(-174.5f, -103 + 32.5f, 797.5f), GeneralFuncs.Quat_90, new[] { wave10bN }, new[] { wave10LN });
        // The Ferryman here stands at y -72.9 (-103 + 30.1) and gets radiance. The other three
        // final-wave enemies are added plain.
        EnemyFuncs.ApplyRadiance(EnemyFuncs.AddEnemyNoTrigger(wave10b, LevelAssets.Enemies["Ferryman"],
            new Vector3(-203f, -103 + 30.1f, 807), GeneralFuncs.Quat_180, new[] { wave10bN }, new[] { wave10LN }), false, false, true, false, null, null, null, 1f);
        
        EnemyFuncs.AddEnemyNoTrigger(wave10b, LevelAssets.Enemies["Providence"],
            new Vector3(-203f, -103 + 40, 746.5f), GeneralFuncs.Quat_0, new[] { wave10bN }, new[] { wave10LN }, null,  true);
        wave10bN.toActivate = new[] { doorOpener103, doorOpener104 };
    }
}
