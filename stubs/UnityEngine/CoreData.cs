// Stand-in for the Unity engine (UnityEngine): application, logging, PlayerPrefs in a file, Resources placeholders, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Unity picks this folder per app. Here it comes from GAME_PERSISTENT_DATA_PATH or a
        /// folder under the system temp path.
        /// </summary>
        internal static string persistentDataPathValue = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "game-persistent-data");
        public static string persistentDataPath { get { Directory.CreateDirectory(persistentDataPathValue); return persistentDataPathValue; } }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// These are fixed answers where Unity reports the device: a Linux player, never the
        /// editor, always on a local network.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// OpenURL and Quit only log, where Unity opens the URL and quits the player.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("[Application] OpenURL " + url);
        public static void Quit() => Debug.Log("[Application] Quit");
        /// <summary>
        /// The request finishes at once and HasUserAuthorization always answers true, where Unity
        /// asks the user.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Player.Report(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        internal static void Reload() => values = null;

        /// <summary>
        /// Every set rewrites the JSON file at once, where Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f)
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (Player.assets.TryGetValue(path, out var asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                var go = asset as GameObject ?? (asset as Component)?.gameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            // A path with no asset gives a cached placeholder where Unity gives null. A destroyed
            // placeholder is made again.
            if (!placeholders.TryGetValue((path, type), out var p) || !p)
                placeholders[(path, type)] = p = Placeholder(path.Split('/').Last(), type);
            return p;
        }
        /// <summary>
        /// This returns the single Load result, not every asset under the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new[] { Load<T>(path) };
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
        internal static void Clear() => placeholders.Clear();

        static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return new Texture2D(4, 4) { name = name };
            if (type == typeof(Sprite))
            {
                var sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Material)) return new Material(Shader.Find("Sprites/Default")) { name = name };
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true);
                // A prefab named after one of the game's scripts holds that script.
                var script = AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(Player).Assembly)
                    .Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(MonoBehaviour).IsAssignableFrom(t));
                if (script != null) go.AddComponent(script);
                if (typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) == null) go.AddComponent(type);
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        /// <summary>
        /// Settable public properties are written too, and prettyPrint below is ignored. Unity
        /// writes serialized fields only and can indent.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static string ToJson(object obj, bool prettyPrint) => ToJson(obj);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        // As Unity does, the object is made without its constructor and its public fields are filled from the JSON.
        public static object FromJson(string json, Type type)
        {
            var obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            using var doc = JsonDocument.Parse(json);
            // Only public fields are filled, while Unity also fills private fields marked
            // SerializeField.
            foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                if (doc.RootElement.TryGetProperty(f.Name, out var v)) f.SetValue(obj, v.Deserialize(f.FieldType, options));
            return obj;
        }
    }
}
