// Stand-in for the Unity player's services: Debug, Application, Screen, SystemInfo, SleepTimeout,
// Input (set by the host for one frame), PlayerPrefs (kept in a file under persistentDataPath),
// the serialization attributes, and SceneManager loading the scenes the host registered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type t) { m_Type0 = t; }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends its run when it sees it.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Only sets the flag, so the player keeps running until the host stops it, unlike Unity,
        /// whose Quit closes the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; }

        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }

        /// <summary>
        /// Fixed at false in this stub, unlike Unity, which gives true on mobile devices.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }

        /// <summary>The setting UNITY_PERSISTENT_DATA_PATH, else the folder "persistent" of the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; private set; }
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        /// <summary>The setting UNITY_DEVICE_ID, else a hash of this machine's name and user.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public enum KeyCode { None, B, N, Y, F1 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is modelled: buttons 1 and 2 always give false here, unlike Unity, which
        /// reports the secondary and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>The host holds the primary button at a point (down in the first frame) or lets it go.</summary>
        public static void SetMouse(bool held, Vector3 position)
        {
            mouseDown = held && !mouseHeld;
            mouseHeld = held;
            mousePosition = position;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = false;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        /// <summary>The saved values, read again whenever persistentDataPath points elsewhere.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (!File.Exists(path)) return values;
                var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
                foreach (var pair in saved)
                {
                    string text = pair.Value[1];
                    values[pair.Key] = pair.Value[0] == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                        : pair.Value[0] == "float" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
                }
                return values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only what Save writes survives a reload from the file, and nothing calls it for the game
        /// here, unlike Unity, which also writes PlayerPrefs on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            var saved = Values.ToDictionary(p => p.Key, p => new[]
            {
                p.Value is int ? "int" : p.Value is float ? "float" : "string",
                Convert.ToString(p.Value, CultureInfo.InvariantCulture)
            });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved, new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>Every saved key with its value, for the host to print.</summary>
        public static IEnumerable<KeyValuePair<string, object>> All
        {
            get { return Values.OrderBy(p => p.Key, StringComparer.Ordinal); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name) { sceneName = name; }

        public string name { get { return sceneName; } }
        /// <summary>
        /// Always built from the name under Assets/Scenes, unlike Unity, which gives the scene's
        /// real asset path.
        /// </summary>
        public string path { get { return sceneName == null ? null : "Assets/Scenes/" + sceneName + ".unity"; } }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene, given by name or by path, at the end of this frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName != null && sceneName.EndsWith(".unity") ? Path.GetFileNameWithoutExtension(sceneName) : sceneName, false);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            // The load is requested just as LoadScene does, and the AsyncOperation handed back is
            // a new object the stub does not link to that load, unlike Unity, where it tracks the
            // load's progress.
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() { return new Scene(Engine.loadedScenes.FirstOrDefault()); }

        public static Scene GetSceneAt(int index) { return new Scene(Engine.loadedScenes[index]); }
    }
}
