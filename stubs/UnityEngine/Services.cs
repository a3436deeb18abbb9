// Stand-in for the Unity engine's services: Time, Input, PlayerPrefs (kept in a file), Debug, Application,
// Resources (filled by the host) and SceneManagement (scenes built by the host's builders).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime { get { return time; } }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        /// <summary>
        /// Each frame adds a fixed 0.02 s of unscaled time, scaled by timeScale for deltaTime,
        /// instead of Unity's measured frame time, so 50 frames always make one unscaled second.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = 0.02f; unscaledTime += 0.02f;
            deltaTime = 0.02f * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static Vector3 acceleration;
        public static Vector3 mousePosition;
        public static bool multiTouchEnabled = true;
        public static List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// True only on the frame after PressKey, exactly like GetKeyDown, whereas Unity keeps
        /// GetKey true on every frame the key is held; the mouse button pair below behaves the same
        /// way.
        /// </summary>
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        /// <summary>Host: the key is down on the next frame.</summary>
        public static void PressKey(KeyCode key) { queued.Add(key); }
        internal static void BeginFrame() { down.UnionWith(queued); queued.Clear(); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { queued.Clear(); down.Clear(); touches.Clear(); acceleration = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path;

        static Dictionary<string, string> Values
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS");
                if (string.IsNullOrEmpty(p)) p = "playerprefs.txt";
                if (values != null && p == path) return values;
                path = p;
                values = new Dictionary<string, string>();
                if (File.Exists(p))
                    foreach (string line in File.ReadAllLines(p))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
                    }
                return values;
            }
        }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("=", "\\e"); }
        static string Unescape(string s) { return s.Replace("\\e", "=").Replace("\\n", "\n").Replace("\\\\", "\\"); }

        public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = "s:" + value; }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("i:") ? int.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("f:") ? float.Parse(v.Substring(2), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>Writes the values to the file; Unity also saves on quit.</summary>
        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws these lines in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static event Action Quitting;
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>Prints, saves PlayerPrefs as Unity does on quit, and tells the host (which sends OnApplicationQuit and exits).</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Quitting?.Invoke();
        }
    }

    public static class Resources
    {
        /// <summary>Host: what Resources.Load finds, by path.</summary>
        public static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();
        public static Object Load(string path) { return Registry.TryGetValue(path, out Object o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Host.Engine.ActiveScene }; }
    }
}
