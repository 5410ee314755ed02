// Stand-in for the Unity engine's player loop: the loaded objects, the component messages
// (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy), Invoke,
// coroutines and the end-of-frame destruction. Time.Step drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        private static readonly List<GameObject> objects = new();
        private static readonly List<(Object target, int frame)> pendingDestroys = new();
        private static readonly List<Invocation> invocations = new();
        private static readonly List<Coroutine> coroutines = new();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        private sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public int frame;
        }

        /// <summary>While set, new objects are assets (prefabs): in no scene, and they run no messages.</summary>
        internal static bool buildingAsset;

        /// <summary>While a scene's content is built, nothing wakes; the scene wakes as a whole after.</summary>
        internal static bool loadingScene;

        internal static IEnumerable<GameObject> SceneObjects() =>
            objects.Where(g => !g.destroyed && !g.isAsset && g.sceneData != null && g.sceneData.loaded).ToArray();

        internal static void Attach(GameObject go, Transform parent)
        {
            go.isAsset = buildingAsset;
            foreach (var d in go.Descendants(true)) d.isAsset = buildingAsset;
            if (!objects.Contains(go)) foreach (var d in go.Descendants(true)) objects.Add(d);
            go.MoveToScene(buildingAsset ? null : SceneManager.activeSceneData);
            if (parent != null) Reparent(go, parent);
        }

        internal static void Reparent(GameObject go, Transform newParent)
        {
            Transform t = go.transform;
            t.parentField?.children.Remove(t);
            t.parentField = newParent;
            if (newParent != null)
            {
                newParent.children.Add(t);
                go.isAsset = newParent.gameObject.isAsset;
                go.MoveToScene(newParent.gameObject.sceneData);
            }
            else if (go.sceneData == null && !go.isAsset) go.MoveToScene(SceneManager.activeSceneData);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message on a component if it has one; a method that returns IEnumerator is
        /// engineStarted as a coroutine, as the engine does with Start.</summary>
        internal static object SendMessage(Component c, string name, object argument = null)
        {
            MethodInfo method = FindMethod(c.GetType(), name);
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 1 ? new[] { argument } : null;
            object result;
            try
            {
                result = method.Invoke(method.IsStatic ? null : c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            // Here Awake and OnEnable that return IEnumerator also run as coroutines; Unity runs
            // only Start that way.
            if (result is IEnumerator routine && c is MonoBehaviour mb && name is "Start" or "Awake" or "OnEnable")
                StartCoroutine(mb, routine);
            return result;
        }

        /// <summary>Awake (once) and OnEnable for a component on an active object.</summary>
        internal static void Wake(Component c)
        {
            if (c.destroyed || c.gameObject.isAsset || loadingScene) return;
            if (!c.engineAwoken)
            {
                c.engineAwoken = true;
                SendMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) SendMessage(c, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (go.isAsset || loadingScene || !go.activeInHierarchy) return;
            foreach (var d in go.Descendants(false).ToArray())
                foreach (var c in d.components.ToArray())
                    if (d.activeInHierarchy) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.isAsset) return;
            foreach (var d in go.Descendants(true).ToArray())
                foreach (var c in d.components.ToArray())
                    if (c.engineAwoken && c is Behaviour b && b.enabled && !c.destroyed) SendMessage(c, "OnDisable");
            foreach (var co in coroutines.ToArray())
                if (co.owner == null || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy) StopCoroutine(co);
        }

        /// <summary>The frame at which the given number of seconds from now has passed; timing counts
        /// frames, so waits do not drift with the game time's rounding.</summary>
        internal static int FrameAfter(float seconds) =>
            Time.frameCount + (seconds <= 0f ? 0 : (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 1e-4));

        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroys.Add((obj, FrameAfter(delay)));

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                foreach (var d in go.Descendants(true).Reverse().ToArray())
                {
                    foreach (var c in d.components.ToArray())
                    {
                        if (c.engineAwoken) SendMessage(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    d.destroyed = true;
                    objects.Remove(d);
                }
                go.transform.parentField?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c.engineAwoken && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) SendMessage(c, "OnDisable");
                if (c.engineAwoken) SendMessage(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
            invocations.RemoveAll(i => i.target == null);
            coroutines.RemoveAll(co => co.owner == null);
        }

        internal static void FlushDestroys()
        {
            foreach (var pending in pendingDestroys.ToArray())
            {
                if (pending.frame > Time.frameCount) continue;
                pendingDestroys.Remove(pending);
                DestroyNow(pending.target);
            }
        }

        /// <summary>Removes everything in a scene that is being unloaded.</summary>
        internal static void Unload(SceneData scene)
        {
            foreach (var go in objects.Where(g => g.sceneData == scene && g.transform.parent == null).ToArray()) DestroyNow(go);
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) =>
            invocations.Add(new Invocation { target = target, method = method, frame = FrameAfter(delay) });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invocations.RemoveAll(i => i.target == target && (method == null || i.method == method));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (routine == null) { co.done = true; return co; }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        private static readonly Dictionary<Coroutine, Func<bool>> waits = new();

        /// <summary>Runs a coroutine up to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                StopCoroutine(co);
                waits.Remove(co);
                return;
            }
            object current = co.routine.Current;

            // Any other yielded value resumes the coroutine on the next frame; in Unity,
            // WaitForEndOfFrame resumes within the same frame.
            waits[co] = current switch
            {
                WaitForSeconds w => WaitUntilFrame(FrameAfter(w.seconds)),
                Coroutine inner => () => inner.done,
                IEnumerator nested => WaitFor(co.owner, nested),
                AsyncOperation op => () => op.isDone,
                _ => () => true,
            };
        }

        private static Func<bool> WaitUntilFrame(int frame) => () => Time.frameCount >= frame;

        private static Func<bool> WaitFor(MonoBehaviour owner, IEnumerator nested)
        {
            Coroutine inner = StartCoroutine(owner, nested);
            return () => inner.done;
        }

        /// <summary>One frame of the player loop.</summary>
        internal static void Frame()
        {
            var behaviours = SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<Behaviour>().ToArray();

            foreach (var b in behaviours)
                if (!b.engineStarted && b.engineAwoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.engineStarted = true;
                    SendMessage(b, "Start");
                }

            // FixedUpdate runs exactly once per frame here; Unity runs it as many times as fixed
            // steps fit in the frame, possibly none.
            foreach (var b in behaviours)
                if (b.engineStarted && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendMessage(b, "FixedUpdate");

            foreach (var b in behaviours)
                if (b.engineStarted && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendMessage(b, "Update");

            foreach (var invocation in invocations.OrderBy(i => i.frame).ToArray())
            {
                if (invocation.frame > Time.frameCount || !invocations.Contains(invocation)) continue;
                if (invocation.target == null) { invocations.Remove(invocation); continue; }
                invocations.Remove(invocation);
                SendMessage(invocation.target, invocation.method);
            }

            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { StopCoroutine(co); continue; }
                if (waits.TryGetValue(co, out var ready) && !ready()) continue;
                Advance(co);
            }

            foreach (var b in behaviours)
                if (b.engineStarted && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SendMessage(b, "LateUpdate");

            FlushDestroys();
        }

    }
}
