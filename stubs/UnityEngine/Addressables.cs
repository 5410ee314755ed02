// Stand-in for the Unity engine's Addressables package: the host game's asset catalogue. A load
// gives a blank placeholder of the asked type, named after the key; the host game's stand-in
// registers what its prefabs carry. Scenes load through the scene stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>What a prefab carries, by key: its builder adds the children and components.</summary>
        public static readonly Dictionary<string, Action<GameObject>> prefabContents = new();

        /// <summary>The scene that an address loads, where it differs from the address.</summary>
        public static readonly Dictionary<string, string> sceneNames = new();

        private static readonly Dictionary<string, Object> loaded = new();

        /// <summary>
        /// Finishes at once: the handle already holds the asset, whereas Addressables loads in the
        /// background, and an unknown key here yields a blank placeholder named after it instead of
        /// a failed operation.
        /// </summary>
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            string address = key.ToString();
            string cacheKey = typeof(T).Name + ":" + address;
            if (!loaded.TryGetValue(cacheKey, out var asset) || asset == null)
            {
                asset = CreatePlaceholder(typeof(T), address);
                loaded[cacheKey] = asset;
            }
            return new AsyncOperationHandle<T>((T)(object)asset);
        }

        /// <summary>
        /// activateOnLoad is ignored and the scene loads at once, whereas Addressables loads it in
        /// the background and can hold activation back.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true)
        {
            string address = key.ToString();
            Scene scene = SceneManager.LoadScene(sceneNames.TryGetValue(address, out var sceneName) ? sceneName : address, loadMode);
            return new AsyncOperationHandle<SceneInstance>(new SceneInstance { Scene = scene });
        }

        private static Object CreatePlaceholder(Type type, string address)
        {
            string name = Path.GetFileNameWithoutExtension(address);
            if (type == typeof(GameObject))
            {
                bool wasBuilding = Runtime.buildingAsset;
                Runtime.buildingAsset = true;
                try
                {
                    var prefab = new GameObject(name);
                    if (prefabContents.TryGetValue(address, out var build)) build(prefab);
                    return prefab;
                }
                finally
                {
                    Runtime.buildingAsset = wasBuilding;
                }
            }
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 1, 1, 44100, false);
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    public class AssetReference
    {
        public AssetReference(string guid) => RuntimeKey = guid;
        public object RuntimeKey { get; }
        public bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(RuntimeKey as string);
    }

    public class AssetReferenceT<T> : AssetReference where T : Object
    {
        public AssetReferenceT(string guid) : base(guid) { }
        public T ToAsset() => Addressables.LoadAssetAsync<T>(RuntimeKey).WaitForCompletion();
    }

    public class AssetReferenceGameObject : AssetReferenceT<GameObject>
    {
        public AssetReferenceGameObject(string guid) : base(guid) { }
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        private readonly T result;
        public AsyncOperationHandle(T result) => this.result = result;
        public T WaitForCompletion() => result;
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    using UnityEngine.SceneManagement;

    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
        public AsyncOperation ActivateAsync() => new();
    }
}
