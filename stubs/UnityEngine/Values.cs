// Stand-in for Unity's value types and static services: vectors, colors, Mathf, Random, Time,
// Debug (to the console), Application, PlayerPrefs (a file under persistentDataPath), Screen,
// Input (set by the host), SystemInfo and the serialization attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        /// <summary>
        /// Components are compared exactly here, whereas Unity's Vector2 == treats vectors within a
        /// tiny distance of each other as equal, as Vector3 == does below.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { var m = magnitude; return m > 0 ? this / m : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static float Angle(Vector3 a, Vector3 b)
        {
            float d = a.magnitude * b.magnitude;
            return d == 0 ? 0 : Mathf.Acos(Mathf.Clamp(Dot(a, b) / d, -1, 1)) * Mathf.Rad2Deg;
        }
        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    /// <summary>Rotation kept as Euler angles in degrees; enough for the values the scripts read back.</summary>
    public struct Quaternion
    {
        private Vector3 euler;
        private bool set;
        public static Quaternion identity { get { return new Quaternion(); } }
        // As in Unity, the angles read back lie in 0..360: a pitch of -5 reads 355.
        public Vector3 eulerAngles { get { return new Vector3(Degrees(euler.x), Degrees(euler.y), Degrees(euler.z)); } set { euler = value; set = true; } }
        private static float Degrees(float a) { return (a % 360 + 360) % 360; }
        public static Quaternion Euler(Vector3 e) { return new Quaternion { euler = e, set = true }; }
        public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
        /// <summary>
        /// This adds the Euler angles axis by axis instead of composing the rotations as Unity
        /// does, so products differ from Unity once more than one axis is turned.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.euler + b.euler); }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // Only yaw and then pitch are applied; the roll in euler.z is ignored, unlike Unity,
            // which applies the full rotation.
            float yaw = q.euler.y * Mathf.Deg2Rad, pitch = q.euler.x * Mathf.Deg2Rad;
            var r = new Vector3(v.x * Mathf.Cos(yaw) + v.z * Mathf.Sin(yaw), v.y, -v.x * Mathf.Sin(yaw) + v.z * Mathf.Cos(yaw));
            return new Vector3(r.x, r.y * Mathf.Cos(pitch) - r.z * Mathf.Sin(pitch), r.y * Mathf.Sin(pitch) + r.z * Mathf.Cos(pitch));
        }
        /// <summary>
        /// The stored angles are interpolated linearly without taking the shorter way round, so 350
        /// to 10 passes through 180; Slerp below does the same, unlike Unity's Lerp and Slerp on
        /// rotations.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return Euler(Vector3.Lerp(a.euler, b.euler, t)); }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return Lerp(a, b, t); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color && this == (Color)o; }
        public override int GetHashCode() { return r.GetHashCode() ^ a.GetHashCode(); }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Abs(float v) { return Math.Abs(v); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int CeilToInt(float v) { return (int)Math.Ceiling(v); }
        public static int FloorToInt(float v) { return (int)Math.Floor(v); }
        public static int RoundToInt(float v) { return (int)Math.Round(v); }
        public static float Round(float v) { return (float)Math.Round(v); }
        public static float Sqrt(float v) { return (float)Math.Sqrt(v); }
        public static float Sin(float v) { return (float)Math.Sin(v); }
        public static float Cos(float v) { return (float)Math.Cos(v); }
        public static float Acos(float v) { return (float)Math.Acos(v); }
        public static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
        public static float Sign(float v) { return v >= 0 ? 1f : -1f; }
        public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = t * t * (3f - 2f * t); return from + (to - from) * t; }
        public static float MoveTowards(float current, float target, float maxDelta) { return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta; }
        /// <summary>
        /// With a negative t, % keeps the sign, so the result can fall outside 0..length: t = -1
        /// and length = 2 give 2 - |-1 - 2| = -1, where Unity wraps t first and gives 1.
        /// </summary>
        public static float PingPong(float t, float length) { t = t % (2 * length); return length - Abs(t - length); }
        /// <summary>
        /// The tolerance here is a fixed absolute one, whereas Unity scales it with the larger
        /// magnitude, so large values that Unity counts as equal compare unequal here.
        /// </summary>
        public static bool Approximately(float a, float b) { return Abs(a - b) < 1e-6f; }
    }

    public static class Random
    {
        private static readonly System.Random rng = new System.Random();
        /// <summary>
        /// NextDouble never reaches 1, so max is never returned, whereas Unity's float Range can
        /// return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    /// <summary>Game time: advanced by deltaTime each frame the host steps.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        public static float unscaledDeltaTime { get; } = 0.05f;
        /// <summary>
        /// Each Advance adds a fixed 0.05 times timeScale, and this returns that same game time
        /// rather than a wall clock as in Unity, so it stands still while timeScale is 0 or the
        /// host does not step.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return Engine.FrameCount; } }
        internal static void Advance() { time += deltaTime; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        /// <summary>
        /// Draws nothing.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { German, English, French, Korean, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string persistent;
        /// <summary>Set by the host; defaults to a folder under the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "evtelio-app");
                return persistent;
            }
            // Unlike in Unity, where this path is read-only, it can be set here, and setting it
            // creates the folder.
            set { persistent = value; Directory.CreateDirectory(value); }
        }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string version { get; set; } = "1.0.0";
        public static string productName { get { return "Evtelio"; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; }
        /// <summary>The URLs the app asked the system to open, newest last.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// The URL is only recorded and logged; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only logs; unlike Unity's player, the process keeps running.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    /// <summary>Key/value store kept as JSON in persistentDataPath/PlayerPrefs.json.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> loaded;
        private static string loadedFrom;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // Read again whenever the host points persistentDataPath at another folder.
        private static Dictionary<string, object> values
        {
            get
            {
                var path = FilePath;
                if (loadedFrom != path)
                {
                    loaded = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                    loadedFrom = path;
                }
                return loaded;
            }
        }
        public static IDictionary<string, object> All { get { return values; } }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) { return values.ContainsKey(key) ? Convert.ToInt32(values[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return values.ContainsKey(key) ? Convert.ToSingle(values[key]) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.ContainsKey(key) ? Convert.ToString(values[key]) : defaultValue; }
        /// <summary>
        /// Each Set, DeleteKey and DeleteAll writes the whole file at once, whereas Unity keeps
        /// changes in memory until Save is called or the app quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(values)); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 320;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

    public enum KeyCode { None, Escape, Space, Return, Mouse0, C, Keypad0 }
    public enum Space { World, Self }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
    }

    /// <summary>Input as the host sets it: keys pressed this frame, mouse and touches.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<int> MouseButtonsDown = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetKeyDown(string name) { KeyCode key; return System.Enum.TryParse(name, true, out key) && GetKeyDown(key); }
        /// <summary>
        /// This is always false, as is GetMouseButtonUp, where Unity reports the frame of release;
        /// GetKey also reads the same set as GetKeyDown, so a held key counts only in the frames
        /// the host lists it.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return MouseButtonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetMouseButton(int button) { return MouseButtonsDown.Contains(button); }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName))).Substring(0, 20); }
        }
        public static string deviceModel { get { return "Headless"; } }
        public static bool supportsGyroscope { get { return false; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class QualitySettings { public static int antiAliasing { get; set; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
