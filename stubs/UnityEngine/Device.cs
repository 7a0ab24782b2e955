// Stand-in for the Unity engine's device and frame services as a phone gives them: Time (simulated
// 1/60 s frames), Application, Screen (1080x1920, 400 dpi), Input (fed by the host for one frame),
// PlayerPrefs (a JSON file under persistentDataPath), Handheld, Debug and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.Now; } }
        public static float deltaTime { get { return Engine.Dt; } }
        public static float realtimeSinceStartup { get { return (float)Engine.Now; } }
    }

    public static class Application
    {
        static string path_;

        // Set by Host.Reset; else env NEON_SAVE_DIR, else <program folder>/save.
        public static string persistentDataPath
        {
            get
            {
                if (path_ == null) persistentDataPath = null;
                return path_;
            }
            internal set
            {
                path_ = value ?? Environment.GetEnvironmentVariable("NEON_SAVE_DIR");
                if (string.IsNullOrEmpty(path_)) path_ = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(path_);
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        /// <summary>
        /// Unity gives the version set for the build; this one is always 1.0.0.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage
        {
            // Unity reports the device's language from many choices. Here only a LANG that starts
            // with "ko" gives Korean, and everything else gives English.
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English; }
        }

        public static void OpenURL(string url) { Console.WriteLine("[open] " + url); }

        public static void Quit()
        {
            Engine.BroadcastAll("OnApplicationQuit", null);
            Console.WriteLine("[quit]");
            Host.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static float dpi { get { return 400f; } }
    }

    public static class Input
    {
        internal static Touch[] touches_ = new Touch[0];
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool mouseDown;
        internal static Vector3 mouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches { get { return (Touch[])touches_.Clone(); } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// Unity also reports the right (1) and middle (2) buttons; here only button 0 can ever be
        /// down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        // The mouse position stays; touches, keys and the click last one frame.
        internal static void EndFrame()
        {
            touches_ = new Touch[0];
            keys.Clear();
            mouseDown = false;
        }
    }

    // Kept as {"key": "i:1" | "s:text"} in PlayerPrefs.json, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data_;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            data_ = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        static Dictionary<string, string> Data
        {
            get
            {
                if (data_ == null) Load();
                return data_;
            }
        }

        static string Get(string key, char kind)
        {
            return Data.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(2) : null;
        }

        static void Set(string key, char kind, string value)
        {
            Data[key] = kind + ":" + value;
            Save();
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[vibrate]"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("[error] " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    // Loads happen at the end of the frame: what is not DontDestroyOnLoad goes, then the scene
    // the host registered under that name is built.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(sceneName); }
    }
}
