// Stand-in for UnityEngine's static services (Unity is not on this machine): Time, Input, Screen,
// Application, PlayerPrefs (kept in a file, so a second start sees what the first saved),
// Resources (the assets the host registers) and Debug (to the host's log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    /// <summary>
    /// Only the keys listed here exist in this stub, unlike Unity, whose KeyCode covers the whole
    /// keyboard, mouse and joystick.
    /// </summary>
    public enum KeyCode { None, Space, Escape, A, D, R, S }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static List<Touch> touches = new List<Touch>();
        static List<Vector2> lastTouches = new List<Vector2>();

        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void SetButton(int button, bool isDown)
        {
            if (held[button] == isDown) return;
            held[button] = isDown;
            (isDown ? down : up)[button] = true;
        }
        internal static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown ? !keysHeld.Add(key) : !keysHeld.Remove(key)) return;
            (isDown ? keysDown : keysUp).Add(key);
        }
        /// <summary>A touch carries its move since the last frame; on a phone the first touch is also the mouse (position and button 0), as in Unity.</summary>
        internal static void AddTouch(Vector2 position, TouchPhase phase)
        {
            int i = touches.Count;
            Vector2 delta = phase != TouchPhase.Began && i < lastTouches.Count ? position - lastTouches[i] : default;
            touches.Add(new Touch { position = position, deltaPosition = delta, phase = phase });
            if (i > 0 || Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) return;
            mousePosition = position;
            SetButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
        }
        internal static void EndFrame()
        {
            Array.Clear(down); Array.Clear(up);
            keysDown.Clear(); keysUp.Clear();
            lastTouches = touches.ConvertAll(t => t.position);
            touches.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A settable field with a fixed 800 × 480 default in this stub, unlike Unity, where
        /// Screen.width and height are read-only and report the real window.
        /// </summary>
        public static int width = 800, height = 480;
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static void LoadLevel(string name) => Host.RequestScene(name);
        /// <summary>
        /// Only logs and raises the host's flag here, unlike Unity, where Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            Host.Log("[quit]");
            Host.QuitRequested = true;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>The file the preferences live in; the host sets it before the first start.</summary>
        public static string path = "playerprefs.json";
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != path)
            {
                loadedFrom = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return values;
        }
        /// <summary>
        /// Every set writes the whole file at once in this stub, unlike Unity, which keeps changes
        /// in memory until Save or a normal quit.
        /// </summary>
        static void Set(string key, string value) { Values()[key] = value; Save(); }
        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Values()));

        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values().TryGetValue(key, out string v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values().TryGetValue(key, out string v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteKey(string key) { if (Values().Remove(key)) Save(); }
        public static IReadOnlyDictionary<string, string> All => Values();
    }

    public static class Resources
    {
        public static Object Load(string path) => Host.resources.TryGetValue(path, out Object o) ? o : null;
        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log(message == null ? "Null" : message.ToString());
        public static void LogError(object message) => Host.Log("[error] " + message);
    }
}
