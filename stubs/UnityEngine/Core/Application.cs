// Stand-in for Unity's engine: Application, PlayerPrefs (a JSON file), Resources (JSON assets), TextAsset, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>
        /// Settable here and set to the program's base directory; Unity's is read-only and fixed by
        /// the player.
        /// </summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "coinpusher");
        public static int targetFrameRate { get; set; } = -1;
        public static readonly List<string> OpenedURLs = new List<string>();

        /// <summary>
        /// Only records and logs the URL; Unity opens it in the browser or the matching app.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit() => Engine.Quit();
    }

    public static partial class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string storePath;
        static bool dirty;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                if (store == null || storePath != FilePath)
                {
                    storePath = FilePath;
                    store = File.Exists(storePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(storePath)) : new Store();
                }
                return store;
            }
        }

        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            DeleteKey(key);
            dict[key] = value;
            dirty = true;
        }
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// Private here, while Unity's PlayerPrefs.DeleteKey is public.
        /// </summary>
        static void DeleteKey(string key) { dirty |= Data.ints.Remove(key) | Data.floats.Remove(key) | Data.strings.Remove(key); }
        public static void Save() { dirty = true; Flush(); }

        internal static void Flush()
        {
            if (!dirty || store == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(storePath));
            File.WriteAllText(storePath, JsonConvert.SerializeObject(store, Formatting.Indented));
            dirty = false;
        }
        internal static void Clear() { store = null; dirty = false; }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public static partial class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// There is one asset per path, so a typed load gives null when that asset is of another
        /// type; Unity can pick a same-named asset of the asked type.
        /// </summary>
        public static Object Load(string path, Type type) => type.IsInstanceOfType(Load(path)) ? Load(path) : null;
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit) && hit) return hit;
            string file = Path.Combine(Application.dataPath, "Resources", path);
            Object asset = null;
            if (File.Exists(file + ".json")) asset = LoadAsset(File.ReadAllText(file + ".json"));
            else if (File.Exists(file + ".bytes")) asset = new TextAsset(File.ReadAllBytes(file + ".bytes"));
            else if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllBytes(file + ".txt"));
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return cache[path] = asset;
        }

        internal static ScriptableObject LoadAsset(string json)
        {
            return ScriptableObject.Create(Serialization.FindType((string)JObject.Parse(json)["class"]), json);
        }
    }

    public static partial class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }
}
