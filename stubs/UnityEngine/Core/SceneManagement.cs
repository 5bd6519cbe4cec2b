// Stand-in for Unity's engine: scenes, built by the builders the host registers with Engine.RegisterScene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded = true;
    }

    public partial struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.gameObjects.Where(g => !g.destroyed && g.transform.parent == null && g.ownScene == d).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static partial class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static SceneData active;
        internal static SceneData building;
        internal static SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData Current => building ?? active ?? DontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded = delegate { };

        public static int sceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(d => d.name == name));
        public static Scene GetActiveScene() => new Scene(active ?? DontDestroy);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }

        /// <summary>
        /// The scene is only queued here and is built all at once when LoadPending runs, by the
        /// builder registered under its name; Unity instead loads it over several frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }

        public static bool UnloadScene(string sceneName)
        {
            var s = loaded.FirstOrDefault(d => d.name == sceneName);
            if (s == null) return false;
            Unload(s);
            return true;
        }

        static void Unload(SceneData s)
        {
            // Only root objects whose ownScene is this scene are destroyed; Unity refuses to
            // unload the last loaded scene, but nothing here stops it, and the active scene then
            // falls back to DontDestroyOnLoad.
            foreach (var go in new Scene(s).GetRootGameObjects()) Engine.DestroyNow(go);
            s.loaded = false;
            loaded.Remove(s);
            if (active == s) active = loaded.FirstOrDefault();
        }

        internal static void LoadPending()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (var (name, mode, op) in list)
            {
                if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) Unload(s);
                var data = new SceneData { name = name };
                loaded.Add(data);
                if (active == null) active = data;
                Engine.RunBuild(data, builders[name]);
                op.Finish();
                sceneLoaded(new Scene(data), mode);
            }
        }

        internal static void Clear()
        {
            builders.Clear(); loaded.Clear(); pending.Clear();
            active = building = null;
            DontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            sceneLoaded = delegate { };
        }
    }
}
