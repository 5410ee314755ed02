// Stand-in for the Unity engine (GameObject): a named object in a scene (or an asset) holding a
// transform and components, with activation that runs the components' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool activeSelfField = true;
        internal bool isAsset;
        internal SceneData sceneData;
        private readonly Transform transformField;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        private GameObject(string name, bool attach)
        {
            this.name = name;
            transformField = new Transform();
            transformField.ResetLifecycle(this);
            this.components.Add(transformField);
            if (attach) Runtime.Attach(this, null);
        }

        /// <summary>An object that is not yet in a scene; the caller attaches it.</summary>
        internal static GameObject CreateDetached(string name) => new(name, false);

        public Transform transform => transformField;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Using a destroyed object throws InvalidOperationException here, not the engine's
        /// MissingReferenceException, so handlers written for the engine's type will not catch it.
        /// </summary>
        public void SetActive(bool value)
        {
            // As in the engine, a destroyed object can no longer be used.
            if (destroyed) throw new InvalidOperationException($"The object '{name}' has been destroyed but you are still trying to access it.");
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (isAsset) return;
            if (!wasActive && activeInHierarchy) Runtime.Activate(this);
            else if (wasActive && !activeInHierarchy) Runtime.Deactivate(this);
        }

        /// <summary>
        /// Compares strings only: a tag that is not defined just gives false, whereas Unity reports
        /// the undefined tag as an error.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.ResetLifecycle(this);
            components.Add(component);
            if (!isAsset && activeInHierarchy) Runtime.Wake(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null && !(component is Object o && o.destroyed);
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descendants(includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        /// <summary>This object and everything below it, depth first, in child order.</summary>
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (var go in child.gameObject.Descendants(includeInactive))
                    yield return go;
        }

        /// <summary>
        /// options is ignored, so with RequireReceiver a message that no component handles passes
        /// silently, whereas Unity logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour) Runtime.SendMessage(c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (var root in Runtime.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
            {
                if (root.name != parts[0]) continue;
                Transform found = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return Runtime.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy && !name.Contains('/'));
        }

        internal void MoveToScene(SceneData target)
        {
            foreach (var go in Descendants(true)) go.sceneData = target;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
