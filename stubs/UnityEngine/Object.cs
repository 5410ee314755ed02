// Stand-in for the Unity engine (UnityEngine.Object): names, instance ids, destruction with the
// engine's null semantics, Instantiate that copies an object tree and its components, and the
// search over the loaded objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1 }
    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None }

    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName = "";

        internal bool destroyed;

        public HideFlags hideFlags;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        /// <summary>
        /// The text is the name plus the type's short name, for example "Cube (GameObject)"; Unity
        /// writes the type's full name with its namespace, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => $"{name} ({GetType().Name})";
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => instanceId;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        /// <summary>Destruction happens at the end of the frame, as in the engine.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is null || obj.destroyed) return;
            // Destroying a Transform is silently skipped here, while Unity also keeps the
            // Transform but logs an error saying that destroying the transform component is not
            // allowed.
            if (obj is Transform) return;
            Runtime.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored, so assets are destroyed like scene
        /// objects, unlike Unity, which refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Runtime.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadScene);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Cloner.Clone(original, null, position, rotation, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Cloner.Clone(original, parent, position, rotation, true);

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            FindLoaded(typeof(T), findObjectsInactive == FindObjectsInactive.Include).Cast<T>().ToArray();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            FindObjectsByType<T>(FindObjectsInactive.Exclude, sortMode);

        public static T FindFirstObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object =>
            FindObjectsByType<T>(findObjectsInactive, FindObjectsSortMode.None).FirstOrDefault();

        /// <summary>Objects in the loaded scenes (assets are not in a scene and are not found).</summary>
        internal static IEnumerable<Object> FindLoaded(Type type, bool includeInactive)
        {
            foreach (var go in Runtime.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
                foreach (var c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    /// <summary>Copies an object tree: every component's fields are copied, and references that point
    /// into the copied tree are pointed at the copies.</summary>
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject || original is not GameObject && original is not Component)
            {
                // Objects that are not a GameObject or a Component (a Material aside) are copied
                // with MemberwiseClone, so every field is carried over, serialized or not, and
                // arrays and lists are shared with the original; Unity copies only serialized
                // fields and gives the copy its own collections.
                var copy = original is Material material ? new Material(material) : (Object)MemberwiseCopy(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(sourceRoot, map);
            clone.name = sourceRoot.name + "(Clone)";

            foreach (var pair in map)
                if (pair.Value is Component c && c is not Transform) CopyFields(c, map);

            Transform t = clone.transform;
            Runtime.Attach(clone, parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null && !worldSpace)
            {
                t.localPosition = sourceRoot.transform.localPosition;
                t.localRotation = sourceRoot.transform.localRotation;
            }
            else
            {
                t.position = sourceRoot.transform.position;
                t.rotation = sourceRoot.transform.rotation;
            }
            t.localScale = sourceRoot.transform.localScale;

            Runtime.Activate(clone);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = GameObject.CreateDetached(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelfField = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)MemberwiseCopy(c);
                cc.ResetLifecycle(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentField = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        internal static object MemberwiseCopy(object o) => memberwiseClone.Invoke(o, null);

        /// <summary>Copies a component's fields as the engine serializes them: an engine component
        /// keeps all its state; a script's public (or [SerializeField]) fields of serializable types
        /// are copied, and its other fields take their initial values, as a new script has them.</summary>
        private static void CopyFields(Component target, Dictionary<Object, Object> map)
        {
            Type type = target.GetType();
            bool engine = type.Namespace?.StartsWith("UnityEngine") == true || type.Namespace?.StartsWith("TMPro") == true || type.Namespace?.StartsWith("Unity.") == true;
            CopyFields(target, engine ? null : Activator.CreateInstance(type, true), typeof(MonoBehaviour), map, 0);
        }

        private static void CopyFields(object target, object fresh, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = target.GetType(); type != null && type != stop && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fresh == null || IsSerialized(field)) field.SetValue(target, CopyValue(field.GetValue(target), map, depth));
                    else field.SetValue(target, field.GetValue(fresh));
                }
        }

        private static bool IsSerialized(FieldInfo field) =>
            !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsSerializable(field.FieldType);

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializable(type.GetElementType());
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.IsValueType && type.Namespace?.StartsWith("UnityEngine") == true || type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>References into the tree are remapped; arrays, lists and serializable classes are
        /// copied so that the clone does not share them with the original.</summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate) return value;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsValueType || type.IsGenericType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = MemberwiseCopy(value);
            CopyFields(clone, type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null, null, map, depth + 1);
            return clone;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
