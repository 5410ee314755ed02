// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour): components on a game
// object, enabling that runs OnEnable / OnDisable, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;

        internal bool engineAwoken;
        internal bool engineStarted;

        internal void ResetLifecycle(GameObject go)
        {
            owner = go;
            engineAwoken = false;
            engineStarted = false;
            destroyed = false;
        }

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set => owner.name = value; }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => owner.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            owner.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy || destroyed) return;
                if (value)
                {
                    Runtime.Wake(this);
                }
                else Runtime.SendMessage(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => Runtime.Invoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Runtime.CancelInvoke(this, methodName);

    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Every operation counts as done from the moment it is made, whereas in the engine isDone
        /// stays false until the work finishes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

}
