// Stand-in for the Unity engine (UnityEngine): Application (data folder from GAME_DATA_PATH), Debug (console log),
// PlayerPrefs (a prefs.json in Application.persistentDataPath) and the enums they use.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{


    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                // Unity gives a fixed per-platform folder; here the folder is GAME_DATA_PATH, or
                // data under the working directory, and it is created if missing.
                string path = Path.GetFullPath(string.IsNullOrEmpty(env) ? "data" : env);
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Unity's dataPath is the game's data folder; here it is the app's base directory.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Unity takes version and identifier from the player settings and systemLanguage from the
        /// device; here they are fixed values.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.game"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// OpenURL, Quit and CaptureScreenshot only log: nothing opens, Quit only sets
        /// StandIn.QuitRequested, and no image is written.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); StandIn.QuitRequested = true; }
        public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }
    }

    public static class Debug
    {
        static void Write(string prefix, object message) { Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("WARNING: ", message); }
        public static void LogWarning(object message, Object context) { Write("WARNING: ", message); }
        public static void LogError(object message) { Write("ERROR: ", message); }
        public static void LogError(object message, Object context) { Write("ERROR: ", message); }
        public static void LogException(Exception exception) { Write("ERROR: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("ERROR: ", exception); }
        public static void Assert(bool condition) { if (!condition) Write("ERROR: ", "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write("ERROR: ", message); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string File() { return Path.Combine(Application.persistentDataPath, "prefs.json"); }

        // Re-read whenever persistentDataPath points somewhere else (tests repoint it).
        static Dictionary<string, object> Values
        {
            get
            {
                string file = File();
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (System.IO.File.Exists(file))
                    foreach (KeyValuePair<string, JToken> p in JObject.Parse(System.IO.File.ReadAllText(file)))
                        values[p.Key] = p.Value.Type == JTokenType.Integer ? (int)p.Value
                            : p.Value.Type == JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
                return values;
            }
        }

        /// <summary>
        /// Each set or delete writes prefs.json at once, where Unity writes to disk on Save or on
        /// quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }

        public static void Save()
        {
            var json = new JObject();
            foreach (KeyValuePair<string, object> p in Values) json[p.Key] = JToken.FromObject(p.Value);
            System.IO.File.WriteAllText(loadedFrom, json.ToString());
        }

        internal static void Reset() { values = null; loadedFrom = null; }
    }
}
