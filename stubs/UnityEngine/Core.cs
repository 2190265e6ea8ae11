// Stand-in for the Unity engine (not Unity itself): time, input, logging, settings, PlayerPrefs,
// Resources, assets, audio, animator, camera, immediate-mode GUI, yield instructions and the
// attributes the game's scripts use. Settings (environment variables):
//   UNITY_PERSISTENT_DATA_PATH  Application.persistentDataPath (default: the user's local data folder/HexPuzzle)
//   UNITY_RESOURCES_PATH        the folder Resources reads (default: the nearest Assets/Resources above the working folder)
//   UNITY_DEVICE_ID             SystemInfo.deviceUniqueIdentifier (default: this machine's id)
//   UNITY_LOG=1                 echo Debug lines to standard error
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Unknown = 42 }
    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, LinuxPlayer = 13 }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, Mouse0 = 323 }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (Engine.Log) Engine.Log.Add(new KeyValuePair<LogType, string>(type, text));
            if (Environment.GetEnvironmentVariable("UNITY_LOG") == "1") Console.Error.WriteLine("[" + type + "] " + text);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// In this stub realtimeSinceStartup moves only with simulated frames, unlike Unity, where
        /// it follows the real clock.
        /// </summary>
        internal static void Advance(float dt) { deltaTime = dt; time += dt; realtimeSinceStartup += dt; frameCount++; }
        internal static void Reset() { deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static int touchCount { get; internal set; }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        internal static void Press(KeyCode key) { pending.Add(key); }
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pending); pending.Clear(); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { pending.Clear(); down.Clear(); touchCount = 0; }
    }

    public static partial class Engine
    {
        /// <summary>The key is down in the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }
        /// <summary>The mouse button is down in the next frame.</summary>
        public static void PressMouse(int button) { Input.Press(KeyCode.Mouse0 + button); }
        public static int TouchCount { get { return Input.touchCount; } set { Input.touchCount = value; } }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>UNITY_PLATFORM names it (e.g. Android); LinuxPlayer when unset.</summary>
        public static RuntimePlatform platform
        {
            get { return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer; }
        }
        public static void Quit() { Engine.QuitRequested = true; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HexPuzzle");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        static string machineId;

        /// <summary>A stable id of this machine, 32 characters or more.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string set = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                if (!string.IsNullOrEmpty(set)) return set;
                if (machineId == null)
                {
                    string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : string.Empty;
                    if (id.Length < 32)
                        using (var sha = SHA1.Create())
                            id = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName)).Select(b => b.ToString("x2")));
                    machineId = id;
                }
                return machineId;
            }
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the persistent data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Unescape(p[1]), v = Unescape(p[2]);
                        values[key] = p[0] == "i" ? (object)int.Parse(v) : v;
                    }
                return values;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every set writes the file at once in this stub; Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Put(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var lines = Values.Select(p => (p.Value is int ? "i" : "s") + "\t" + Escape(p.Key) + "\t" + Escape(p.Value.ToString()));
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Reload() { values = null; }
    }

    /// <summary>Reads Assets/Resources: a TextAsset from a .txt file, a Sprite from a .png file; prefabs are handed in by the host.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static string Root
        {
            get
            {
                string set = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(set)) return set;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "Assets", "Resources");
                        if (Directory.Exists(candidate)) return candidate;
                    }
                return Path.Combine("Assets", "Resources");
            }
        }

        /// <summary>Hands an asset (a prefab, a clip) to Resources under a path, as the project's assets would be.</summary>
        public static void Add(string path, Object asset) { assets[path] = asset; }
        internal static void Reset() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }
            string file = Path.Combine(Root, path);
            if ((type == typeof(Object) || type == typeof(TextAsset)) && File.Exists(file + ".txt")) return new TextAsset(file + ".txt");
            if ((type == typeof(Object) || type == typeof(Sprite)) && File.Exists(file + ".png"))
            {
                var sprite = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
                assets[path] = sprite;
                return sprite;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            string ext = typeof(T) == typeof(Sprite) ? "*.png" : "*.txt";
            return Directory.GetFiles(dir, ext, SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.Combine(Path.GetDirectoryName(f).Substring(Root.Length).TrimStart('/', '\\'), Path.GetFileNameWithoutExtension(f)), typeof(T)))
                .OfType<T>().ToArray();
        }
    }

    public class TextAsset : Object
    {
        readonly string path;
        internal TextAsset(string file) { path = file; name = Path.GetFileNameWithoutExtension(file); }
        public string text { get { return File.ReadAllText(path); } }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture == null ? "Sprite" : texture.name }; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// ReadPixels and Apply do nothing here; in Unity they copy screen pixels into the texture
        /// and upload them.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// Any non-null array counts as a decoded image here; Unity's LoadImage returns false for
        /// data it cannot decode.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null; }
        /// <summary>No renderer here: the picture is a blank 1 x 1 PNG.</summary>
        public byte[] EncodeToPNG() { return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing plays in this stub, and isPlaying stays true once set; in Unity it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    /// <summary>No animation runs here: parameters are kept and read back.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) { return bools.TryGetValue(name, out var b) && b; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// A trigger stays set here until SetBool clears it; Unity's animator resets a trigger once
        /// a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { bools[name] = true; }
    }

    public class ParticleSystem : Component { }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Any active, enabled camera serves here; Unity's Camera.main takes the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); } }

        float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }
    }

    /// <summary>Nothing is drawn: each call is recorded in Engine.GuiDraws for the host.</summary>
    public static class GUI
    {
        public static Color color = Color.white;
        /// <summary>
        /// Always false in this stub because no click is read; Unity returns true on the frame the
        /// button is clicked.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Engine.GuiDraws.Add(string.Format("Button {0} \"{1}\" {2}", position, text, color == Color.red ? "red" : color == Color.white ? "white" : color.ToString()));
            return false;
        }
    }

    public static class GUILayout
    {
        public static string TextArea(string text)
        {
            Engine.GuiDraws.Add("TextArea \"" + text + "\"");
            return text;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { }
}
