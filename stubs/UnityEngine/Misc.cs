// Stand-in for Unity's Application, Screen, QualitySettings, Debug (to standard output) and PlayerPrefs
// (kept in memory, written to a file under persistentDataPath on Save and on quit, read back at the next start).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's application paths, screen, quality settings, logging and PlayerPrefs with
    /// fixed values and standard output; the platform always reads Android and the screen always
    /// 1080 by 2248, where Unity reports the device it runs on.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum ScreenOrientation { Portrait = 1 }

    public static partial class Application
    {
        static string s_persistent;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>PERSISTENT_DATA_PATH, else `persistent/` beside the program; made if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistent == null)
                {
                    var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    s_persistent = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "persistent") : env).TrimEnd('/', '\\');
                    Directory.CreateDirectory(s_persistent);
                }
                return s_persistent;
            }
        }
    }

    public static partial class Screen
    {
        public static int width => 1080;
        public static int height => 2248;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static partial class Debug
    {
        /// <summary>
        /// Messages go to standard output rather than Unity's console, and LogError only adds a
        /// prefix to the text.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, string[]> s_values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, string[]> Values
        {
            get
            {
                if (s_values == null)
                    s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return s_values;
            }
        }
        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v[0] == type ? v[1] : null;

        public static void SetInt(string key, int value) => Values[key] = new[] { "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture) };
        public static void SetString(string key, string value) => Values[key] = new[] { "string", value ?? "" };
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "int") is string s ? int.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }
}
