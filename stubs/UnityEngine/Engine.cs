// Stand-in for the Unity engine's services: Time, Input, Screen, Application, Debug, PlayerPrefs,
// QualitySettings, Camera, Grid and the attributes the game's fields carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        public static float deltaTime => Player.FrameTime * timeScale;
        public static float unscaledDeltaTime => Player.FrameTime;
        static double scaledTime;
        public static float time => (float)scaledTime;
        public static float unscaledTime => (float)(frameCount / 60.0);
        public static float realtimeSinceStartup => unscaledTime;
        internal static void Advance() { frameCount++; scaledTime += (double)timeScale / 60; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0, Mouse1, Mouse2, KeypadEnter, Plus, Minus, Equals, KeypadPlus, KeypadMinus, BackQuote, Tilde
    }

    /// <summary>Keys and mouse buttons pressed by the console; each press lasts one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressNext = new HashSet<KeyCode>(), kept = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        static Vector2 scrollNext;

        /// <summary>The key is down for the next frame, then up.</summary>
        public static void Press(KeyCode key) => pressNext.Add(key);
        public static void Scroll(float amount) => scrollNext = new Vector2(0, amount);
        /// <summary>The key goes down at the next frame and stays held until let go.</summary>
        public static void Hold(KeyCode key, bool hold)
        {
            if (hold) { pressNext.Add(key); kept.Add(key); }
            else kept.Remove(key);
        }

        internal static void BeginFrame()
        {
            foreach (var k in held.Where(k => !kept.Contains(k)).ToList()) { held.Remove(k); up.Add(k); }
            foreach (var k in pressNext) { down.Add(k); held.Add(k); }
            pressNext.Clear();
            mouseScrollDelta = scrollNext;
            scrollNext = Vector2.zero;
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
        public override string ToString() => $"{width} x {height}";
    }
    public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }

    public static class Screen
    {
        public static readonly Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }, new Resolution { width = 2560, height = 1440 }
        };
        // As the player does, the last resolution and full-screen mode are kept in the player preferences for the next start.
        public static Resolution currentResolution { get; private set; } = new Resolution
            { width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920), height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080) };
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        public static bool fullScreen = PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) != 0;
        public static int sleepTimeout;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
            PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
            PlayerPrefs.SetInt("Screenmanager Fullscreen mode", fullscreen ? 1 : 0);
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }


    public static class Application
    {
        class Settings { public string companyName = "", productName = "", version = ""; }
        static Settings settings;
        static Settings Current => settings ??= File.Exists(SettingsPath)
            ? JsonConvert.DeserializeObject<Settings>(File.ReadAllText(SettingsPath)) : new Settings();
        /// <summary>The one settings file with company, product and version.</summary>
        public static string SettingsPath => Path.Combine(AppContext.BaseDirectory, "Resources", "ProjectSettings.json");

        public static string companyName => Current.companyName;
        public static string productName => Current.productName;
        public static string version => Current.version;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate = -1;
        public static string persistentDataPath
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(root)) root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                var dir = Path.Combine(root, "unity3d", companyName, productName);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static void Quit() => Player.Quit();
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class Debug
    {
        /// <summary>Where log lines go; standard error unless a test points it elsewhere.</summary>
        public static TextWriter Out = Console.Error;
        public static void Log(object message) => Out.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Out.WriteLine("warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Out.WriteLine("error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => LogError(e?.ToString());
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
    }

    /// <summary>Player preferences kept in a JSON file in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
    }

    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? FindObjectOfType<Camera>();
        /// <summary>Looks straight down: screen x, y fall on world x, z.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, transform.position.y, pos.y), Vector3.down);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x, p.z, transform.position.y - p.y);
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
        public Collider collider;
    }
    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }

    public static class Physics
    {
        /// <summary>Hits the box colliders that the downward ray passes through, nearest first.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled))
            {
                var ext = Vector3.Scale(c.size, c.transform.lossyScale) / 2;
                var ctr = c.transform.TransformPoint(c.center);
                var d = ctr - ray.origin;
                float t = Vector3.Dot(d, ray.direction);
                var p = ray.GetPoint(t);
                if (t >= 0 && t < best && Mathf.Abs(p.x - ctr.x) <= ext.x && Mathf.Abs(p.z - ctr.z) <= ext.z)
                {
                    best = t;
                    hit = new RaycastHit { point = p, distance = t, collider = c };
                }
            }
            return hit.collider != null;
        }
    }

    /// <summary>A grid of cells laid on the x-z plane.</summary>
    public class Grid : Component
    {
        public Vector3 cellSize = Vector3.one;
        public Vector3 cellGap;
        public Vector3Int WorldToCell(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            return new Vector3Int(Mathf.FloorToInt(l.x / (cellSize.x + cellGap.x)), Mathf.FloorToInt(l.z / (cellSize.y + cellGap.y)), 0);
        }
        public Vector3 CellToWorld(Vector3Int c) =>
            transform.TransformPoint(new Vector3(c.x * (cellSize.x + cellGap.x), 0, c.y * (cellSize.y + cellGap.y)));
        public Vector3 GetCellCenterWorld(Vector3Int c) =>
            transform.TransformPoint(new Vector3((c.x + 0.5f) * (cellSize.x + cellGap.x), 0, (c.y + 0.5f) * (cellSize.y + cellGap.y)));
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
