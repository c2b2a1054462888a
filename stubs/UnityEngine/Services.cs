// Stand-in for the Unity engine (not the engine itself): Application, Time, Screen, Input,
// PlayerPrefs (kept in a file), Debug (to the console) and layer names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only these four languages are known here, so any other UI culture reads as Unknown, where
    /// Unity would name the language.
    /// </summary>
    public enum SystemLanguage { English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        internal static bool playing;
        static string persistent;

        public static bool isPlaying => playing;
        public static bool runInBackground { get; set; }

        // The folder that PERSISTENT_DATA_PATH names, else one under the user's home.
        public static string persistentDataPath
        {
            get
            {
                if (persistent != null) return persistent;
                string dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "idlemerge");
                Directory.CreateDirectory(dir);
                return persistent = Path.GetFullPath(dir);
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "en") return SystemLanguage.English;
                if (c.TwoLetterISOLanguageName != "zh") return SystemLanguage.Unknown;
                return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
        }

        // The host sends OnApplicationQuit and ends the run after the current frame.
        public static void Quit() { Runtime.quitRequested = true; }
    }

    // Simulated time: every frame is a fixed step, whatever the wall clock says.
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => Runtime.Step * timeScale;
        public static float unscaledDeltaTime => Runtime.Step;
        public static float fixedDeltaTime => Runtime.Step;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time += deltaTime;
            unscaledTime += Runtime.Step;
            // It advances by the fixed step, like the other clocks, so it follows frames and not
            // the wall clock that Unity uses for it.
            realtimeSinceStartup += Runtime.Step;
            frameCount++;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1080 by 2400 here, whatever the window; Unity reports the real
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 2400;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        Escape = 27,
        A = 97, D = 100,
    }

    // Input is set by the host before each frame and read by the game during it.
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static bool nextHeld, held, wasHeld;
        static Vector3 nextPosition;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only the left button, 0, is ever held here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        internal static void PressKey(KeyCode key) => pressed.Add(key);
        internal static void SetMouse(bool buttonHeld, Vector2 position) { nextHeld = buttonHeld; nextPosition = position; }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextPosition;
        }
    }

    // Kept in PlayerPrefs.txt in Application.persistentDataPath: one "key<TAB>type<TAB>value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return prefs;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string key = Unescape(f[0]), v = Unescape(f[2]);
                    prefs[key] = f[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";

        public static void Save()
        {
            if (prefs == null) return;
            File.WriteAllLines(FilePath, prefs.Select(p =>
            {
                string type = p.Value is int ? "int" : "string";
                return Escape(p.Key) + "\t" + type + "\t" + Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture));
            }));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Runtime.Report(exception);

        static void Write(string prefix, object message)
        {
            Console.WriteLine(prefix + (message ?? "Null"));
            Console.Out.Flush();
        }
    }

    // Layer names: Unity's built-in ones and the project's user layers from ProjectSettings/TagManager.txt.
    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                var l = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                string file = Path.Combine(Assets.ProjectRoot, "ProjectSettings", "TagManager.txt");
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] f = line.Trim().Split(' ', 2);
                        if (f.Length == 2 && int.TryParse(f[0], out int index)) l[f[1].Trim()] = index;
                    }
                layers = l;
            }
            return layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
        }
    }
}
