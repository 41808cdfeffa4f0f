// Stand-in for Unity's static services: Time, Random, Debug, Application, Screen, LayerMask and enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_Time, s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f;
        internal static float s_FixedTime;
        internal static bool s_InFixed;

        /// <summary>Scaled game time of this frame (the fixed-step time inside FixedUpdate).</summary>
        public static float time => s_InFixed ? s_FixedTime : s_Time;
        /// <summary>Scaled frame time (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = Math.Min(dt, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledDeltaTime = s_FixedTime = 0;
            s_TimeScale = 1f;
            s_InFixed = false;
            frameCount = 0;
        }
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();
        private static readonly object s_Lock = new object();

        public static void InitState(int seed) { lock (s_Lock) s_Random = new System.Random(seed); }
        /// <summary>A float in [min, max] (both ends included).</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so max is in effect never returned here, while Unity's
            // float Range includes both ends.
            lock (s_Lock) return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
        /// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            lock (s_Lock) return s_Random.Next(minInclusive, maxExclusive);
        }
    }

    /// <summary>Logs go to standard error.</summary>
    public static class Debug
    {
        private static void Write(string level, object message, Object context)
        {
            // The context object is ignored in this stub's output, unlike Unity, where it links
            // the log entry to that object in the Editor.
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(level == null ? text : $"{level}: {text}");
        }

        public static void Log(object message) => Write(null, message, null);
        public static void LogWarning(object message) => Write("Warning", message, null);
        public static void LogError(object message) => Write("Error", message, null);
        public static void LogException(Exception exception) => Write("Exception", exception, null);
        public static void LogException(Exception exception, Object context) =>
            Write("Exception", context is null ? (object)exception : $"(in {context.GetType().Name} on '{SafeName(context)}') {exception}", context);

        private static string SafeName(Object o) { try { return o.name; } catch { return "?"; } }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8, LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values in this stub, while Unity reads version and identifier from the
        /// player settings and platform from the running player.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.garnono.idledestruction";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Prints "Open URL: url" on standard output.</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine($"Open URL: {url}");
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed in this stub, unlike Unity, which reports the current screen in
        /// pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    [Serializable]
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        /// <summary>Default 0, UI 5; any other name gets a stable index from 8 on.</summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Layers)
            {
                if (string.IsNullOrEmpty(layerName)) return -1;
                if (s_Layers.TryGetValue(layerName, out var i)) return i;
                // Unknown names get a new index from 8 upwards in this stub, unlike Unity, which
                // returns -1 for a layer not defined in the project's settings.
                var next = 8;
                foreach (var v in s_Layers.Values) if (v >= next) next = v + 1;
                return s_Layers[layerName] = next < 32 ? next : -1;
            }
        }
    }

    public enum KeyCode
    {
        None = 0, K = 107
    }
}
