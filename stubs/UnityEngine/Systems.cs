// Stand-in for UnityEngine's static services: Time (fixed 1/60 s frames), Input (set by the example),
// Debug, PlayerPrefs kept in a file, Application (scene loads through the example's builder, Quit,
// platform, reachability; the genuine check never passes), Resources (reads src/Resources), and plain
// Screen, SystemInfo, QualitySettings, Handheld, TouchScreenKeyboard and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float FixedDelta = 1f / 60f;

        /// <summary>
        /// deltaTime is always 1/60 s in this stub; Unity reports the real time the last frame
        /// took.
        /// </summary>
        public static float deltaTime { get { return FixedDelta; } }
        public static int frameCount { get; private set; }
        internal static double timeAsDouble { get; private set; }

        internal static void Advance() { frameCount++; timeAsDouble += FixedDelta; }

        internal static void Reset() { frameCount = 0; timeAsDouble = 0; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        private static bool s_mouse, s_mouseDown, s_mouseUp;
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        public static Vector3 acceleration;

        /// <summary>The example presses or releases the first mouse button (a touch) for the next frame.</summary>
        public static void SetMouse(bool pressed)
        {
            if (pressed && !s_mouse) s_mouseDown = true;
            if (!pressed && s_mouse) s_mouseUp = true;
            s_mouse = pressed;
        }

        public static void PressKey(KeyCode key) { s_keysDown.Add(key); }

        /// <summary>
        /// Only button 0 is tracked here, so any other button index is always false; Unity reports
        /// each mouse button.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        internal static void EndFrame() { s_mouseDown = s_mouseUp = false; s_keysDown.Clear(); }

        internal static void Reset()
        {
            EndFrame();
            s_mouse = false;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class Debug
    {
        /// <summary>Where the game's Debug output goes; the example prints it.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static int ErrorCount { get; internal set; }

        public static void Log(object message) { Output(message?.ToString()); }
        public static void LogWarning(object message) { Output("Warning: " + message); }
        public static void LogError(object message) { ErrorCount++; Output("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { ErrorCount++; Output("Exception: " + e); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;
        private static string s_file;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                        : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        private static void Set<T>(string key, T value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only Save writes the file in this stub, so unsaved values are lost on Reload; Unity also
        /// writes PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            Dictionary<string, JsonElement> values = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, JsonSerializer.Serialize(values));
        }

        /// <summary>Forgets what is in memory, as a restart of the program does.</summary>
        public static void Reload() { s_values = null; }
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The player data folder: PlayerPrefs, album. Set by the example or a test.</summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".jumper");
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor = false;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool genuineCheckAvailable { get { return true; } }
        /// <summary>
        /// genuine is always false in this stub, while Unity gives true for a build that has not
        /// been altered.
        /// </summary>
        public static bool genuine { get { return false; } }

        public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestLoad(name, op);
            return op;
        }

        public static void Quit() { Engine.QuitRequested = true; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal void Finish() { isDone = true; }
    }

    public static class Resources
    {
        /// <summary>Where data files are read from: the Resources folder beside the program.</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>A data holder from its JSON file (fields by name), or a blank texture for missing art.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Folder, path + ".json");
            if (File.Exists(file)) return DataFile.Read(File.ReadAllText(file));
            if (File.Exists(Path.Combine(Folder, path + ".png"))) return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            return null;
        }

        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// The operation is finished before it is returned and nothing is unloaded; Unity frees
        /// unreferenced assets and completes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum ScreenOrientation { Portrait, AutoRotation }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 640 by 960 here; Unity reports the real display's size.
        /// </summary>
        public static int width = 640;
        public static int height = 960;
        public static int sleepTimeout;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.MachineName;
                return BitConverter.ToString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(id))).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    public static class QualitySettings
    {
        private static int s_level;
        public static void SetQualityLevel(int level) { s_level = level; }
        public static int GetQualityLevel() { return s_level; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput }

    public static class Handheld
    {
        public static string LastMovie { get; private set; }

        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
        /// <summary>
        /// These bodies are empty in this stub; on a device Unity shows the activity indicator or
        /// vibrates.
        /// </summary>
        public static void Vibrate() { }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode)
        {
            LastMovie = path;
            Debug.Log("Movie: " + path);
            return true;
        }
    }

    public class TouchScreenKeyboard
    {
        private static TouchScreenKeyboard s_open;

        public string text;
        public bool done;
        public bool active = true;
        public bool wasCanceled;

        public static bool visible { get { return s_open != null && s_open.active && !s_open.done; } }

        public static TouchScreenKeyboard Open(string text)
        {
            s_open = new TouchScreenKeyboard { text = text ?? string.Empty };
            return s_open;
        }

        /// <summary>The example types into the open keyboard and submits.</summary>
        public static bool Type(string text)
        {
            if (s_open == null || s_open.done) return false;
            s_open.text = text;
            s_open.done = true;
            s_open.active = false;
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine
{
    public static class LayerMask
    {
        private static readonly string[] s_layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Background" };

        public static int NameToLayer(string name) { return Array.IndexOf(s_layers, name); }
    }
}
