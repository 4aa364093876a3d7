// Stand-in for Unity's runtime statics: Time, Screen, Input, Debug, Application, PlayerPrefs, Resources, TextAsset, JsonUtility and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Grows only when the host calls Advance, so it is not a wall clock in this stub, unlike
        /// Unity, where it follows real elapsed time even while paused.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            unscaledDeltaTime = seconds;
            time += deltaTime;
            unscaledTime += seconds;
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1f;
        }
    }

    /// <summary>A portrait phone screen.</summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, which reports the size of the actual
        /// screen or window.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    /// <summary>No device here: no touches; keys only through SimulateKeyDown, the mouse only through SimulateMouse.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        internal static bool leftButton;

        public static bool multiTouchEnabled { get; set; }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only the left button (0) can read as held here; Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && leftButton; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>Stand-in only: the key reads as pressed down until the end of the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) { down.Add(key); }

        /// <summary>Stand-in only: the mouse is at screenPosition (pixels) with its left button held or not until the host sets it again.</summary>
        public static void SimulateMouse(Vector3 screenPosition, bool pressed)
        {
            mouse = screenPosition;
            leftButton = pressed;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Portuguese = 28,
        Spanish = 34,
        Unknown = 42
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>PERSISTENT_DATA_PATH, or a folder under the user's home; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                {
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "persistent");
                }
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Always 1.0 here, unlike Unity, which returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only four languages map here and every other culture gives Unknown, whereas
                // Unity names many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "pt": return SystemLanguage.Portuguese;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>The host process goes on; as on quitting, PlayerPrefs are written.</summary>
        public static void Quit() { PlayerPrefs.Save(); }
    }

    /// <summary>Keeps values in memory, read from and written to PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        internal class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        internal static Store prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store P
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return P.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { P.strings.Remove(key); P.ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return P.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { P.ints.Remove(key); P.strings[key] = value; }
        public static bool HasKey(string key) { return P.ints.ContainsKey(key) || P.strings.ContainsKey(key); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(P)); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> art = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>Host prefabs first, then text files (.json, .txt) under Resources beside the game; art is a blank placeholder, one per path.</summary>
        public static Object Load(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (Host.prefabs.TryGetValue(path, out GameObject go) && go != null)
            {
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : type.IsInstanceOfType(go) ? go : null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = name };
                    }
                }
            }
            if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material))
            {
                if (!art.TryGetValue((path, type), out Object a))
                {
                    a = art[(path, type)] = type == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
                    a.name = name;
                }
                return a;
            }
            return null;
        }
    }

    /// <summary>Public fields only, as Unity's JsonUtility.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
        };

        /// <summary>
        /// Keeps only the fields that System.Text.Json already includes, and with IncludeFields
        /// those are public ones, so a private [SerializeField] field is left out here, unlike
        /// Unity's JsonUtility, which writes it.
        /// </summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind == JsonTypeInfoKind.Object)
            {
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    if (!(info.Properties[i].AttributeProvider is FieldInfo))
                    {
                        info.Properties.RemoveAt(i);
                    }
                }
            }
        }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        /// <summary>
        /// Only the one-type constructor exists here, so m_Type1 and m_Type2 stay null; Unity also
        /// offers constructors taking two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
