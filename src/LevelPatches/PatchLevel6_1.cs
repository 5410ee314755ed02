using BillionNemesis.Func;
using HarmonyLib;
using SpawnerArmExtras;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static UnityEngine.Object;
using static BillionNemesis.Util;

namespace BillionNemesis.LevelPatches {
    public static class PatchLevel6_1 {
        /// <summary>The renderers recolored in the current pass, so that none is swizzled twice.</summary>
        private static readonly HashSet<Renderer> recoloredRenderers = new();

        public static void Patch() {
            // Delayed by 0.1 seconds, presumably so scene objects have finished setting up before
            // their colors are read; the shown code does not say.
            NewMovement.Instance.StartCoroutine(RecolorAllCyanDelayed());
            GeneralFuncs.DisableChandeliers();

            CheckpointFuncs.UpdateAllRoomsInCheckpoints();
        }
        public static IEnumerator RecolorAllCyanDelayed()
        {
            yield return new WaitForSeconds(0.1f);
            RecolorAllCyan();
        }
        public static void RecolorAllCyan() {
            recoloredRenderers.Clear();
            //First recolor the sky, fog, and rain

            //Fog first
            Color oldFog = RenderSettings.fogColor;
            // Swizzles the channels to (b, r, r). A red such as (1, 0, 0) becomes (0, 1, 1), which
            // is cyan, and the same swap is used on the lights and materials below.
            RenderSettings.fogColor = new Color(oldFog.b, oldFog.r, oldFog.r, oldFog.a);

            //And skybox
            if (RenderSettings.skybox != null) {
                // Clones the material so the shared skybox asset itself is never edited.
                Material newSkyTexture = Instantiate(RenderSettings.skybox);
                newSkyTexture.SetTexture("_MainTex", LevelAssets.Textures["HeresySkybox"]);
                newSkyTexture.SetColor("_Tint", new Color(0.2311f, 1f, 1f, 0.102f));
                RenderSettings.skybox = newSkyTexture;
            }

            //All fog enablers
            FogEnabler[] fogs = FindObjectsByType<FogEnabler>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (FogEnabler fog in fogs) {
                Color oldFogC = fog.fogColor;
                fog.fogColor = new Color(oldFogC.b, oldFogC.r, oldFogC.r, oldFogC.a);
            }

            //And rain finally
            Transform rain = GeneralFuncs.FindInactive("Rain")?.Find("Rain");
            if (rain != null) {
                ParticleSystem rainP = rain.GetComponent<ParticleSystem>();
                ParticleSystem.MainModule rainPM = rainP.main;
                ParticleSystem.MinMaxGradient rainColor = rainPM.startColor;
                rainColor.color = new Color(0, 1, 1, 0.102f);
                rainPM.startColor = rainColor;
            }

            //Idol gasses
            ParticleSystem[] gasses = FindObjectsByType<ParticleSystem>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (ParticleSystem gas in gasses) {
                // Objects under the P-1 and P-3 roots are never recolored, here or in the light
                // and renderer passes.
                if (IsInRootP1OrP3(gas.transform)) continue;
                //Only check if it's an idol gas or a fuchsia fake move gas, as to not accidentally recolor something that shouldn't be recolored
                if (!gas.name.Contains("GasParticle") && !gas.name.Contains("Mist")) continue;

                ParticleSystem.MainModule gasParticle = gas.main;
                ParticleSystem.MinMaxGradient gasColor = gasParticle.startColor;
                gasColor.color = new Color(0, 1, 1, gasColor.color.a);
                gasParticle.startColor = gasColor;
            }

            //Harpoon spawners
            HarpoonDestroyer[] hds = FindObjectsByType<HarpoonDestroyer>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (HarpoonDestroyer hd in hds) {
                Light lt = hd.GetComponentInChildren<Light>();
                // This assumes every harpoon destroyer has a child light; without one the property
                // access would throw.
                lt.color = new Color(lt.color.b, lt.color.r, lt.color.r, lt.color.a);
            }

            //Lastly, the world lights
            Light[] lights = FindObjectsByType<Light>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (Light light in lights) {
                if (IsInRootP1OrP3(light.transform)) continue;
                bool isTutorialLight = light.GetComponentInParent<FirstRoomPrefab>(true) || light.GetComponentInParent<FinalRoom>(true);
                //Don't recolor lights that shouldn't be recolored (like checkpoint and keyguard ones)
                bool isHookPoint = light.GetComponentInParent<HookPoint>(true);
                bool isStuff =  FindParentWithNameContaining("Stuff", light.transform) != null;
                bool isAltar = FindParentWithNameContaining("Altar", light.transform) != null;
                bool isJumpPad = FindParentWithNameContaining("JumpPad", light.transform) != null;
                // Lights under hook points, tutorial rooms, or parents whose names contain Stuff,
                // Altar or JumpPad keep their original color.
                if (isTutorialLight || isHookPoint || isStuff || isAltar || isJumpPad) continue;

                light.color = new Color(light.color.b, light.color.r, light.color.r, light.color.a);
            }

            //I give up, just recolor every object that has that red tinge (that isn't "Stuff"). I won't bother turning it back into its original color if it's deactivated
            Renderer[] renderers = FindObjectsByType<Renderer>(FindObjectsInactive.Include, FindObjectsSortMode.None);
            foreach (Renderer renderer in renderers) {
                if (IsInRootP1OrP3(renderer.transform)) continue;
                // ArenaWall materials skip the name-based exclusions so arena walls are recolored
                // even under Stuff or Altar.
                if (!renderer.material.name.Contains("ArenaWall")) RecolorCyanRenderer(renderer);
                else RecolorCyanRenderer(renderer, true);
            }
        }
        public static bool IsInRootP1OrP3(Transform tr) {
            return tr.root.name == "Root P-1" || tr.root.name == "Root P-3";
        }
        public static void RecolorCyanRenderer(Renderer renderer, bool skipChecks = false) {
            //Don't recolor it if it's "Stuff", since it's not affected by cyan
            bool isStuff = FindParentWithNameContaining("Stuff", renderer.transform) != null;
            bool isAltar = FindParentWithNameContaining("Altar", renderer.transform) != null;
            if ((isStuff || isAltar) && !skipChecks) return;
            if (!recoloredRenderers.Add(renderer)) return;

            // Reading materials makes per-renderer copies, so assigning colors here never touches
            // the shared assets.
            Material[] mats = renderer.materials;
            for (int i = 0; i < mats.Length; i++) {
                Material mat = mats[i];

                //Ghosts gate, red, Idol 'Control Lights' (light pillars), gothic gate (red),
                if (mat.name.Contains("Ghosts") || mat.name.Contains("BoneWallRed") || mat.name.Contains("LightPillar") || mat.name.Contains("GothicGateRed")) {
                    Color baseColor = mat.color;
                    mat.color = new Color(baseColor.b, baseColor.r, baseColor.r, baseColor.a);
                }
                //Gothic window, Idol 'DrugFridge' (bars and eyes), Rubble
                else if (mat.name.Contains("GothicWindow") || mat.name.Contains("Glow") || mat.name.Contains("RubbleRed")) {
                    Color baseColor = mat.GetColor("_EmissiveColor");
                    mat.SetColor("_EmissiveColor", new Color(0, 1, 1, baseColor.a));
                }
                //Gothic skull
                else if (mat.name.Contains("GothicSkull")) {
                    mat.SetColor("_EmissiveColor", new Color(0.25f, 1, 1, 0));
                }
                //Gothic gate
                else if (mat.name.Contains("GothicGate")) {
                    //I wouldn't know how to find this value on my own
                    mat.SetColor("_EmissiveColor", new Color(0.4136189f, 1, 1, 0));
                }
                //'Puddle' (the material is called water so whatever)
                else if (mat.name.Contains("Water") || renderer.name.Contains("Water") || renderer.transform.parent?.name.Contains("Water") == true) {
                    Color baseColor = mat.color;
                    //In case it whines about adding to null when trying to find a component
#pragma warning disable IDE0029 
#pragma warning disable IDE0031 
                    Water puddle = renderer.GetComponent<Water>() ?? renderer.transform.parent?.GetComponent<Water>();
                    if (puddle != null) puddle.clr = new Color(puddle.clr.b, puddle.clr.r, puddle.clr.r, puddle.clr.a);
                    mat.color = new Color(baseColor.b, baseColor.r, baseColor.r, baseColor.a);
                }
                //'Front' - arenas
                else if (mat.name.Contains("ArenaWall")) {
                    Color baseColor = mat.color;
                    // Swaps red and blue only, keeping green. For example (1, 0.2, 0) becomes (0,
                    // 0.2, 1).
                    mat.color = new Color(baseColor.b, baseColor.g, baseColor.r, baseColor.a);
                }
            }
            // A renderer with an enforcer also recolors its matching object, with the checks
            // skipped; a counterpart that the global loop reaches as well is recolored only once.
            if (renderer.TryGetComponent<PhysicsSceneStateEnforcer>(out var enforcer)) {
                Renderer liveCounterpart = enforcer.matchingObject.GetComponent<Renderer>();
                RecolorCyanRenderer(liveCounterpart, true);
            }
        }
    }
}
