// Stand-in for the Unity engine's services: Time, Input, Screen, Application, Debug, PlayerPrefs (kept
// in a file under persistentDataPath), Resources (registered prefabs, text assets read from the
// Resources folder beside the program), SceneManager (scene builders that the example registers),
// JsonUtility (handed on to Newtonsoft.Json: public and [SerializeField] fields, no properties) and
// QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Time and Input move forward only when Advance and EndFrame are called, and PlayerPrefs
    /// rereads its file whenever persistentDataPath changes.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unscaled time equals deltaTime here, so it follows timeScale, unlike Unity's unscaled
        /// delta, which ignores it.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>Stand-in only: the length of one frame.</summary>
        public static float frameLength = 1f / 50f;
        internal static void Advance() { frameCount++; deltaTime = frameLength * timeScale; time += deltaTime; }
        internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; }
    }

    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Tab, Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; public Vector2 position; }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool simulateMouseWithTouches { get; set; }
        public static string inputString { get; private set; } = "";
        public static bool mouseHeld { get; set; }
        public static bool anyKey => held.Count > 0 || inputString.Length > 0 || mouseHeld;
        /// <summary>
        /// The touch count is fixed at zero here, where Unity reports the touches currently on the
        /// screen.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int i) => throw new ArgumentOutOfRangeException(nameof(i));
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        /// <summary>Stand-in only: a key pressed (and the text it types) until Release.</summary>
        public static void Press(KeyCode k, string typed = "") { held.Add(k); down.Add(k); inputString = typed; }
        public static void Release() { held.Clear(); inputString = ""; }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { held.Clear(); down.Clear(); inputString = ""; mouseHeld = false; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static float dpi { get; set; } = 326f;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SystemLanguage { English, Japanese, Chinese }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static string version => "1.0";
        public static string unityVersion => "stand-in";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; set; } =
            Environment.GetEnvironmentVariable("BELTELIO_DATA") ?? Path.Combine(Path.GetTempPath(), "beltelio-data");
        internal static void Log(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        internal static void Reset() { logMessageReceived = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); Application.Log(message?.ToString(), "", LogType.Log); }
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) { Console.WriteLine(message); Application.Log(message?.ToString(), "", LogType.Warning); }
        public static void LogError(object message) { Console.WriteLine(message); Application.Log(message?.ToString(), "", LogType.Error); }
        public static void LogException(Exception e) { Console.WriteLine($"Exception: {e.Message}"); Application.Log(e.Message, e.StackTrace, LogType.Exception); }
        /// <summary>
        /// Duration is ignored and the line is only printed, where Unity draws it in the Scene view
        /// for that long.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) => Console.WriteLine($"[DrawLine] {start} -> {end} {color}");
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// A stored string that is not a number makes int.Parse throw here, where Unity gives the
        /// default for a key stored as another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        /// <summary>
        /// Every set writes the file at once, while Unity writes on Save or on quitting.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        /// <summary>Stand-in only: where text assets are read from.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Stand-in only: makes a built prefab loadable by name.</summary>
        public static void Register(string name, Object o) { registered[name] = o; }
        public static T Load<T>(string name) where T : Object
        {
            if (registered.TryGetValue(name, out var o)) return o as T;
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            var file = Directory.Exists(root) ? Directory.GetFiles(root, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/') == name) : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name } as T;
        }
    }

    public static class JsonUtility
    {
        private class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => Object.IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                }
                return fields;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        public static string ToJson(object o) => JsonConvert.SerializeObject(o, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static class QualitySettings
    {
        public static Rendering.RenderPipelineAsset renderPipeline { get; set; }
        public static int level { get; private set; }
        /// <summary>
        /// applyExpensiveChanges is ignored and only the index is stored.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        public float renderScale = 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string loading;
        /// <summary>Stand-in only: the builder that makes a scene's objects.</summary>
        public static void Register(string name, Action build) { builders[name] = build; }
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.prefab).ToList()) Object.Destroy(g);
            }
            loading = name;
            // The scene is built within this call, and an unregistered name throws
            // KeyNotFoundException, while Unity loads the scene in the next frame.
            try { builders[name](); }
            finally { loading = null; }
        }
        public static void UnloadSceneAsync(string name)
        {
            // Destruction is requested within this call and nothing is returned, where Unity
            // unloads in the background and returns an AsyncOperation.
            foreach (var g in GameObject.all.Where(g => g.scene == name && g.transform.parent == null).ToList()) Object.Destroy(g);
        }
    }
}
