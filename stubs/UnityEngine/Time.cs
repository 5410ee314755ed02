// Stand-in for the Unity engine (Time, Debug, LayerMask): game time that only moves when
// Time.Step is called, the log, and the named physics layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)(frameCount * (double)fixedDeltaTime);
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; private set; }

        /// <summary>The stand-in's frame stepping: runs the given number of frames of the player loop,
        /// each one fixedDeltaTime long (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
        /// then the destruction of what was destroyed).</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frameCount++;
                Runtime.Frame();
            }
        }

        /// <summary>Steps frames until the given number of seconds of game time has passed.</summary>
        public static void StepSeconds(float seconds) => Step(Math.Max(1, (int)Math.Ceiling(seconds / fixedDeltaTime - 1e-4)));
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static event Action<string, LogType> logged;

        private static void Write(LogType type, object message)
        {
            Console.WriteLine($"[Unity:{type}] {message}");
            logged?.Invoke(message?.ToString(), type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public struct LayerMask
    {
        /// <summary>The engine's built-in layers and the host game's named layers.</summary>
        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            string[] layers =
            {
                "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Environment", "Gib",
                "Limb", "BigCorpse", "EnemyTrigger", "Projectile", "Invisible", "Item", "", "", "Outdoors", "Portal",
                "GibLit", "Outdoors Non-solid", "", "", "Armor", "EnemyWall", "", "", "", "", "", "",
            };
            Array.Copy(layers, names, layers.Length);
        }

        private int mask;

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new() { mask = i };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, string.IsNullOrEmpty(layerName) ? null : layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) result |= 1 << layer;
            }
            return result;
        }
    }

}
