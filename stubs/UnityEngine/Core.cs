// Stand-in for the Unity engine's services: Time, Application, SceneManager, Debug, PlayerPrefs
// (a file), Resources (files and host-registered objects), Input (set by the host) and Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Both are sums of the host's frame steps, not wall-clock time. timeSinceLevelLoad is
        /// never reset on a scene load, unlike Unity's.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// No smoothing: this is the same value as deltaTime.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            time += deltaTime;
        }
        internal static void ResetTime() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { English, Vietnamese, Unknown }

    public static class Application
    {
        public static string loadedLevelName = "";
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying = true;
        public static bool isEditor = false;
        /// <summary>
        /// Unity gives a data folder for each application; here it is the folder of the PlayerPrefs
        /// file, which is the temp folder unless the host sets path.
        /// </summary>
        public static string persistentDataPath => Path.GetDirectoryName(PlayerPrefs.path);
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>Set when the game asks to quit; the host decides what to do.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        public static void LoadLevel(string name) => Engine.LoadScene(name);
        /// <summary>
        /// The index is the order in which the host called Engine.RegisterScene.
        /// </summary>
        public static void LoadLevel(int index) => Engine.LoadScene(Engine.buildScenes[index]);
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class Debug
    {
        public static bool quiet;
        public static void Log(object message) { if (!quiet) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (!quiet) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Engine.errors.Add(message?.ToString()); if (!quiet) Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Engine.errors.Add(e.ToString()); if (!quiet) Console.Error.WriteLine(e); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
    }

    /// <summary>Saved values, kept in a file of key=type:value lines whose path the host may set.</summary>
    public static class PlayerPrefs
    {
        static string file = Path.Combine(Path.GetTempPath(), "playerprefs.txt");
        static Dictionary<string, string> values;
        public static string path
        {
            get => file;
            set { file = value; values = null; }
        }
        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                }
            return values;
        }
        /// <summary>
        /// Every set or delete writes the whole file at once, whereas Unity writes prefs on Save or
        /// quit.
        /// </summary>
        static void Set(string key, string v) { Values()[key] = v; Save(); }
        static string Get(string key, char kind) => Values().TryGetValue(key, out string v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;
        public static int GetInt(string key, int def = 0) { string v = Get(key, 'i'); return v == null ? def : int.Parse(v); }
        public static float GetFloat(string key, float def = 0f) { string v = Get(key, 'f'); return v == null ? def : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string def = "") => Get(key, 's') ?? def;
        public static void SetInt(string key, int v) => Set(key, "i:" + v);
        public static void SetFloat(string key, float v) => Set(key, "f:" + v.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string v) => Set(key, "s:" + v);
        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void DeleteKey(string key) { Values().Remove(key); Save(); }
        public static void DeleteAll() { Values().Clear(); Save(); }
        public static void Save()
        {
            File.WriteAllLines(file, Values().Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Resources: objects the host registered under a path, else text files under Resources beside the build output.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static void Register(string path, Object obj) { registered[path] = obj; }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object o) && type.IsInstanceOfType(o)) return o;
            // Unity loads any asset type from Resources. Here only registered objects load, or,
            // for types a TextAsset can fill, the first file of that name with any extension,
            // sorted by name.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static void UnloadUnusedAssets() { }
    }

    public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>Input as the host sets it before a frame; down and up are the edges between frames.</summary>
    public static class Input
    {
        static Vector3 hostMouse;
        static readonly bool[] hostButtons = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// There are never touches: touchCount is always 0 here.
        /// </summary>
        public static int touchCount => 0;
        public static bool multiTouchEnabled = true;

        public static void SetMouse(Vector3 screenPos, bool pressed, int button = 0) { hostMouse = screenPos; hostButtons[button] = pressed; }
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) hostKeys.Add(key); else hostKeys.Remove(key); }

        internal static void BeginFrame()
        {
            mousePosition = hostMouse;
            for (int i = 0; i < 3; i++)
            {
                down[i] = hostButtons[i] && !held[i];
                up[i] = !hostButtons[i] && held[i];
                held[i] = hostButtons[i];
            }
            keysDown.Clear(); keysUp.Clear();
            foreach (KeyCode k in hostKeys) if (!keys.Contains(k)) keysDown.Add(k);
            foreach (KeyCode k in keys) if (!hostKeys.Contains(k)) keysUp.Add(k);
            keys.Clear(); keys.UnionWith(hostKeys);
        }
        internal static void ResetInput()
        {
            hostMouse = mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++) hostButtons[i] = held[i] = down[i] = up[i] = false;
            hostKeys.Clear(); keys.Clear(); keysDown.Clear(); keysUp.Clear();
        }
        public static bool GetMouseButton(int b) => held[b];
        public static bool GetMouseButtonDown(int b) => down[b];
        public static bool GetMouseButtonUp(int b) => up[b];
        public static bool GetKey(KeyCode k) => keys.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
        public static bool fullScreen;
        public static float dpi = 160f;
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public class WWW
    {
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static void LoadScene(int index) => Engine.LoadScene(Engine.buildScenes[index]);
        public static Scene GetActiveScene() => new Scene { name = Application.loadedLevelName, buildIndex = Engine.buildScenes.IndexOf(Application.loadedLevelName) };
    }
}
