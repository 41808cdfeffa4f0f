// Stand-in for Unity's static services: Time, Random, Debug, Application, Screen, SystemInfo, LayerMask and enums.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_TimeScale = 1f;
        internal static float s_FixedTime, s_LevelLoadTime;
        internal static bool s_InFixed;

        /// <summary>Scaled game time of this frame (the fixed-step time inside FixedUpdate).</summary>
        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static double timeAsDouble => time;
        /// <summary>Scaled frame time (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float smoothDeltaTime => deltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedTime => s_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep => s_InFixed;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
        /// <summary>Wall-clock seconds since the process started.</summary>
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = Math.Min(dt, maximumDeltaTime) * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = s_LevelLoadTime = 0;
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
            lock (s_Lock) return minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
        }
        /// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            lock (s_Lock) return s_Random.Next(minInclusive, maxExclusive);
        }
        public static float value => Range(0f, 1f);
        public static Vector2 insideUnitCircle
        {
            get
            {
                var a = Range(0f, 2f * Mathf.PI);
                var r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f);
                return v;
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }

    /// <summary>Logs go to standard error.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => true;

        private static void Write(string level, object message, Object context)
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(level == null ? text : $"{level}: {text}");
        }

        public static void Log(object message) => Write(null, message, null);
        public static void Log(object message, Object context) => Write(null, message, context);
        public static void LogFormat(string format, params object[] args) => Write(null, string.Format(format, args), null);
        public static void LogWarning(object message) => Write("Warning", message, null);
        public static void LogWarning(object message, Object context) => Write("Warning", message, context);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning", string.Format(format, args), null);
        public static void LogError(object message) => Write("Error", message, null);
        public static void LogError(object message, Object context) => Write("Error", message, context);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error", string.Format(format, args), null);
        public static void LogException(Exception exception) => Write("Exception", exception, null);
        public static void LogException(Exception exception, Object context) =>
            Write("Exception", context is null ? (object)exception : $"(in {context.GetType().Name} on '{SafeName(context)}') {exception}", context);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        private static string SafeName(Object o) { try { return o.name; } catch { return "?"; } }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage { English = 10, Unknown = 43 }

    public static class Application
    {
        public static string version => "1.0";
        public static string identifier => "com.garnono.idledestruction";
        public static string productName => "Idle Destruction";
        public static string companyName => "GarnoNo";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static bool isFocused => !StandIn.Player.IsPaused;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string persistentDataPath => System.IO.Path.Combine(System.IO.Path.GetTempPath(), identifier);
        public static string dataPath => AppContext.BaseDirectory;

        /// <summary>Prints "Open URL: url" on standard output.</summary>
        public static void OpenURL(string url) => Console.Out.WriteLine($"Open URL: {url}");
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Linux console player";
        public static string deviceUniqueIdentifier => "standin-device";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
        private static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        /// <summary>Default 0, UI 5; any other name gets a stable index from 8 on.</summary>
        public static int NameToLayer(string layerName)
        {
            lock (s_Layers)
            {
                if (string.IsNullOrEmpty(layerName)) return -1;
                if (s_Layers.TryGetValue(layerName, out var i)) return i;
                var next = 8;
                foreach (var v in s_Layers.Values) if (v >= next) next = v + 1;
                return s_Layers[layerName] = next < 32 ? next : -1;
            }
        }
        public static string LayerToName(int layer)
        {
            lock (s_Layers) foreach (var kv in s_Layers) if (kv.Value == layer) return kv.Key;
            return "";
        }
        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
