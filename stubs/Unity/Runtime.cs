// Stand-in for Unity's static services: Debug (console + kept lines, thread-safe), Time (from the frame
// step), Application (dataPath settable, Quit sets QuitRequested), Resources (a registry the host fills),
// SceneManager (records the scene name), Screen, SystemInfo, Input, Random, LayerMask, and IMGUI (nothing
// is drawn). Host side: GUILayout.Labels are the labels of the last OnGUI pass; Input.PressKey,
// GUILayout.Press (a button by its text) and GUILayout.Type (the n-th text control) act in the next frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object gate = new object();
        static readonly List<string> lines = new List<string>();
        public static string[] Lines { get { lock (gate) return lines.ToArray(); } }
        public static void ClearLines() { lock (gate) lines.Clear(); }

        static void Write(string kind, object message)
        {
            string s = "[" + kind + "] " + (message?.ToString() ?? "Null");
            lock (gate)
            {
                if (lines.Count >= 20000) lines.RemoveRange(0, 1000);
                lines.Add(s);
                Console.WriteLine(s);
            }
        }
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception exception, Object context) => Write("Exception", exception);
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// With no timeScale in this stub, the unscaled delta is always the frame step.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        /// <summary>
        /// smoothDeltaTime is the raw step of the current frame here, unlike Unity, which smooths
        /// it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }
        /// <summary>
        /// The stopwatch starts when Time is first used, not at process start, and Reset never
        /// restarts it.
        /// </summary>
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt; time += dt;
        }
        internal static void Reset() { time = deltaTime = 0; frameCount = 0; }
    }

    public static class Application
    {
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Data");
        public static bool QuitRequested { get; internal set; }
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A fixed name in this stub, unlike Unity, which returns the product name from the player
        /// settings.
        /// </summary>
        public static string productName => "Cms";
        // Nothing is opened; the request is logged.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            // The process keeps running and later Step calls still run frames, unlike a Unity
            // player, which exits after Quit.
            FrameDriver.Quit();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();
        public static void Register(string path, Object obj) => registry[path] = obj;
        internal static void Clear() => registry.Clear();
        public static T Load<T>(string path) where T : Object => registry.TryGetValue(path, out var o) ? o as T : null;
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FrameDriver.AllObjects<T>(true);
        // A built-in resource is a new plain object.
        public static T GetBuiltinResource<T>(string path) where T : Object => (T)Activator.CreateInstance(typeof(T), true);
    }

    public struct Resolution { public int width, height, refreshRate; }

    public sealed class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed values in this stub, unlike Unity, which reports the real
        /// display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 96f;
        public static Resolution[] resolutions => new[] { new Resolution { width = width, height = height, refreshRate = 60 } };
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// This is the memory the .NET GC reports as available, unlike Unity, which gives the
        /// device's physical memory in megabytes.
        /// </summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 16384;
        public static bool supportsComputeShaders => false;
        public static bool supportsGyroscope => false;
        public static bool supportsAccelerometer => false;
        public static bool supports3DTextures => false;
        public static bool supportsShadows => false;
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static void PressKey(KeyCode key) => down.Add(key);
        internal static void EndFrame() => down.Clear();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool touchSupported => false;
        public static bool multiTouchEnabled => false;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => rng.Next(minInclusive, maxExclusive);
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only "UI" is known here. Other built-in layers such as "Default" (0) give -1, unlike
        /// Unity, which resolves every built-in and user-defined layer name.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "UI" ? 5 : -1;
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);
        public static GUISkin skin { get; set; }
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
        public static void FocusControl(string name) { }
    }

    public sealed class GUILayoutOption { }
    public class GUILayout
    {
        static readonly List<string> labels = new List<string>();
        static readonly Dictionary<int, string> typing = new Dictionary<int, string>();
        static string pressing;
        static int controls;
        public static string[] Labels => labels.ToArray();
        public static void Press(string buttonText) => pressing = buttonText;
        public static void Type(int textControl, string text) => typing[textControl] = text;
        internal static void BeginFrame() { labels.Clear(); controls = 0; }
        internal static void EndFrame() { pressing = null; typing.Clear(); }
        static string Edit(string text) => typing.TryGetValue(controls++, out string typed) ? text + typed : text;

        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) => labels.Add(text);
        public static void Box(string text) { }
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            if (!GUI.enabled || text != pressing) return false;
            pressing = null;
            return true;
        }
        public static string TextField(string text) => Edit(text);
        public static string TextArea(string text) => Edit(text);
        public static void Space(float pixels) { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
    }
    public sealed class GUIStyleState { public Texture2D background { get; set; } }
    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
    public sealed class GUISkin : ScriptableObject { }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager
    {
        // Scenes are not built; the name of the last requested scene is kept.
        public static string LastLoadedScene { get; internal set; }
        public static void LoadScene(string sceneName) { LastLoadedScene = sceneName; Debug.Log("LoadScene: " + sceneName); }
    }
}

namespace UnityEngine.Serialization
{
    // Only so that a file's "using UnityEngine.Serialization;" compiles.
    public class FormerlySerializedAsAttribute : Attribute { }
}
