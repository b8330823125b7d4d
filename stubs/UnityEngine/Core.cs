// Stand-in for Unity's UnityEngine core services: Time (simulated 60 fps), Screen, Application, Debug/ILogger,
// Input (the simulated pointer), PlayerPrefs (a JSON file), yield instructions, attributes and small statics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frameCount;
        internal static double scaledTime, fixedAccumulator;
        internal static bool inFixedUpdate;
        static float frameDelta;

        public static float deltaTime => inFixedUpdate ? fixedDeltaTime : frameDelta;
        /// <summary>
        /// Always 1/60 s here, and realtimeSinceStartup is the frame count times 1/60; Unity
        /// measures real elapsed time.
        /// </summary>
        public static float unscaledDeltaTime => (float)Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => (float)realTime;
        public static float time => (float)scaledTime;

        internal static double realTime => frameCount * Engine.FrameTime;

        internal static void BeginFrame()
        {
            frameCount++;
            frameDelta = (float)Engine.FrameTime * timeScale;
            scaledTime += frameDelta;
        }

        internal static void Reset()
        {
            frameCount = 0;
            scaledTime = fixedAccumulator = 0;
            frameDelta = 0;
            inFixedUpdate = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 here; Unity reports the actual screen.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.NeverSleep;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always reachable here; Unity reports the device's real network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version => "1.0";
        public static string identifier => "com.example.ballgame";
        /// <summary>
        /// Settable here, unlike Unity's read-only property.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "data");

        /// <summary>
        /// Only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log("[url] " + url);
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly Logger log = new Logger();

        public static ILogger logger => log;

        public static void Log(object message)
        {
            if (log.logEnabled) Engine.Log("[log] " + (message ?? "Null"));
        }

        public static void LogWarning(object message)
        {
            if (log.logEnabled) Engine.Log("[warn] " + (message ?? "Null"));
        }

        public static void LogError(object message)
        {
            if (log.logEnabled) Engine.Log("[error] " + (message ?? "Null"));
        }
    }

    public static class Input
    {
        internal static bool held, down, up;
        internal static Vector3 position;

        public static Vector3 mousePosition => position;
        /// <summary>
        /// One simulated pointer: touchCount is 1 while it is held, though in Unity a mouse adds no
        /// touches, and buttons other than 0 always read false.
        /// </summary>
        public static int touchCount => held ? 1 : 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Clear()
        {
            held = down = up = false;
            position = Vector3.zero;
        }
    }

    /// <summary>
    /// Keeps values in a JSON file under persistentDataPath, read lazily and read again when that
    /// path changes; Unity uses the platform's own store.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storePath;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Store Data
        {
            get
            {
                if (store != null && storePath == FilePath) return store;
                storePath = FilePath;
                store = new Store();
                if (File.Exists(storePath))
                {
                    try
                    {
                        store = JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) ?? new Store();
                    }
                    catch (Exception e)
                    {
                        Engine.Log($"[error] PlayerPrefs: cannot read {storePath}: {e.Message}");
                    }
                }
                return store;
            }
        }

        internal static void ClearCache() => store = null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Data.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Data.strings[key] = value ?? "";
        }

        static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void Save()
        {
            var data = Data;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            File.WriteAllText(storePath, JsonSerializer.Serialize(data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        double until = -1;

        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realTime + waitTime;
                if (Time.realTime + 1e-6 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, Other }

        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal double until;
        internal int yieldFrame;
        internal List<Coroutine> waiters;

        internal Coroutine()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are discarded here; Unity's attribute keeps them.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public static class WWW
    {
        /// <summary>
        /// Spaces become %20 here, where Unity's version gives +.
        /// </summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }

    public static class GL
    {
        /// <summary>
        /// Does nothing here; Unity clears the active render target.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
