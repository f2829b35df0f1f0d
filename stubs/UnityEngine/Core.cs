// Stand-in for the Unity engine: Debug (printed to standard output), Application, PlayerPrefs (a file under persistentDataPath), Resources (assets the host registers), Screen, Cursor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Emit(LogType type, string message)
        {
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.Out.WriteLine(prefix + message);
            // The stack trace passed to logMessageReceived is always empty here, unlike Unity,
            // which fills it according to its stack trace settings.
            Application.RaiseLog(message, "", type);
        }

        static string Str(object o) => o == null ? "Null" : o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
        static string Fmt(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        public static void Log(object message) => Emit(LogType.Log, Str(message));
        public static void Log(object message, Object context) => Emit(LogType.Log, Str(message));
        public static void LogFormat(string format, params object[] args) => Emit(LogType.Log, Fmt(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Emit(LogType.Log, Fmt(format, args));
        public static void LogWarning(object message) => Emit(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => Emit(LogType.Warning, Str(message));
        public static void LogError(object message) => Emit(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => Emit(LogType.Error, Str(message));
        public static void LogErrorFormat(string format, params object[] args) => Emit(LogType.Error, Fmt(format, args));
        public static void LogException(Exception e) => Emit(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, Stadia = 34, PS5 = 44
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string m, string st, LogType t) => logMessageReceived?.Invoke(m, st, t);

        /// <summary>The folder in the environment variable GAME_DATA, else userdata/ under the current directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Data");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        /// <summary>
        /// Fixed values in this stub: platform is always LinuxPlayer, isEditor false,
        /// systemLanguage English and version a writable "1.0", where Unity reports the running
        /// platform, the system language and the version from the player settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static string version = "1.0";
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        /// <summary>Ends the host's loop (never a test's process).</summary>
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    /// <summary>A key/value file (PlayerPrefs.txt) in persistentDataPath, written on Save and on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _path;

        static Dictionary<string, string> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (_values != null && _path == path) return _values;
                _path = path;
                _values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return _values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        /// <summary>
        /// Only strings can be set in this stub: there is no SetInt or SetFloat as Unity has, so
        /// GetInt gives its default unless the file already holds an "i:" entry for the key.
        /// </summary>
        public static void SetString(string key, string value) => Set(key, "s:" + value);

        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            var lines = Values.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value));
            File.WriteAllLines(_path, lines);
        }

        internal static void Forget() { _values = null; _path = null; }
    }

    /// <summary>Assets the host registers by path (Resources.Register is the host's entry, not Unity's).</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var a) && a && type.IsInstanceOfType(a)) return a;
            return null;
        }

        /// <summary>Every live object of the type: inactive ones and assets (prefabs, ScriptableObjects) included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
            => Object.live.Where(o => !o.destroyed && o is T).Cast<T>().ToArray();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable fields here (1920 by 1080 at 96 dpi), unlike Unity, where these are
        /// read-only properties of the actual screen.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi => 96f;
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => Json.Write(obj, false);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrWhiteSpace(json) ? null : Json.Read(json, type);
    }
}
