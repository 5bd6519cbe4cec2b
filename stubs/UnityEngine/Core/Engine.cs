// Stand-in for Unity's engine: the host-facing player loop (Engine) and object lifetime bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static double time;
        internal static int Version;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<ScriptableObject> assets = new List<ScriptableObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static List<Component> buildList;
        static double fixedTime;
        static readonly Dictionary<Type, Array> found = new Dictionary<Type, Array>();
        static int foundVersion = -1;
        static bool appPaused;

        public static bool QuitRequested { get; internal set; }

        public static void Reset()
        {
            foreach (var go in gameObjects.ToArray()) if (go.IsLive && go.transform.parent == null) DestroyNow(go);
            PlayerPrefs.Flush();
            foreach (var go in gameObjects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            foreach (var so in assets) so.destroyed = true;
            gameObjects.Clear(); behaviours.Clear(); assets.Clear(); destroyQueue.Clear(); startQueue.Clear();
            Coroutines.all.Clear();
            SceneManager.Clear();
            Resources.cache.Clear();
            Serialization.placeholders.Clear();
            time = fixedTime = 0;
            Time.timeScale = 1; Time.frameCount = 0; Time.deltaTime = Time.unscaledDeltaTime = Time.unscaledTime = 0;
            Input.Clear();
            PlayerPrefs.Clear();
            Application.OpenedURLs.Clear();
            QuitRequested = false;
            appPaused = false;
            Version++;
        }

        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        public static void Build(Action build) => RunBuild(null, build);

        internal static void RunBuild(SceneData scene, Action build)
        {
            var prevList = buildList; var prevTarget = SceneManager.building;
            var list = buildList = new List<Component>();
            SceneManager.building = scene;
            try { build(); }
            finally { buildList = prevList; SceneManager.building = prevTarget; }
            foreach (var c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) ActivateOne(c);
        }

        public static GameObject NewPrefab(string name) => new GameObject(name, (SceneData)null);

        public static void Step(float dt)
        {
            Time.unscaledDeltaTime = dt;
            // dt is used as given, however large; Unity caps Time.deltaTime at
            // Time.maximumDeltaTime. So a long step here runs more FixedUpdate passes than Unity
            // would.
            Time.deltaTime = dt * Time.timeScale;
            time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.frameCount++;
            Input.BeginFrame();
            SceneManager.LoadPending();
            RunStarts();
            float frameDelta = Time.deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
                RunStarts();
            }
            // Step broadcasts only FixedUpdate and Update, while Unity also sends LateUpdate after
            // Update each frame.
            Broadcast("Update");
            Coroutines.Run(false);
            Coroutines.Run(true);
            while (destroyQueue.Count > 0)
            {
                var q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            Input.EndFrame();
            PlayerPrefs.Flush();
        }

        public static void Click(float x, float y) => Input.Click(x, y);
        public static void Key(KeyCode key) => Input.Press(key);

        public static void ApplicationPause(bool paused)
        {
            if (paused == appPaused) return;
            appPaused = paused;
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnApplicationPause", paused);
        }

        internal static void Quit()
        {
            foreach (var mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnApplicationQuit", null);
            PlayerPrefs.Flush();
            QuitRequested = true;
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.isOn && !mb.destroyed)
                {
                    var m = Messages.Find(mb.GetType(), message, false);
                    if (m != null && m.GetParameters().Length == 0) Messages.Call(mb, m);
                }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var list = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in list)
                {
                    if (mb.started || !mb.isOn || mb.destroyed) continue;
                    mb.started = true;
                    var m = Messages.Find(mb.GetType(), "Start", false);
                    if (m != null && Messages.Call(mb, m) is IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        // --- lifetime -------------------------------------------------------------------------
        internal static void Registered(GameObject go) { gameObjects.Add(go); Version++; }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (!c.gameObject.IsLive) return;
            if (buildList != null) buildList.Add(c);
            else if (c.gameObject.activeInHierarchy) ActivateOne(c);
        }

        static IEnumerable<Component> Hierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) yield return c;
            foreach (var t in go.transform.children.ToArray())
                foreach (var c in Hierarchy(t.gameObject)) yield return c;
        }

        internal static void Activate(GameObject go)
        {
            if (!go.IsLive) return;
            var list = Hierarchy(go).ToList();
            if (buildList != null) { buildList.AddRange(list); return; }
            foreach (var c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) ActivateOne(c);
        }

        static void ActivateOne(Component c)
        {
            if (c is ParticleSystem ps && ps.playOnAwake) ps.Play();
            if (c is not MonoBehaviour mb) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake", null);
            }
            if (mb.enabled && !mb.isOn && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            mb.isOn = true;
            Messages.Send(mb, "OnEnable", null);
            if (!mb.started) startQueue.Add(mb);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            mb.isOn = false;
            Messages.Send(mb, "OnDisable", null);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in Hierarchy(go))
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, _ => true);
                    if (mb.isOn) Disable(mb);
                }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Any(o => (object)o == obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var list = Hierarchy(go).ToList();
                foreach (var c in list)
                    if (c is MonoBehaviour mb) { Coroutines.Stop(mb, _ => true); if (mb.isOn) Disable(mb); }
                foreach (var c in list)
                    if (c is MonoBehaviour mb && mb.awoken) Messages.Send(mb, "OnDestroy", null);
                go.transform.parentT?.children.Remove(go.transform);
                foreach (var c in list)
                {
                    c.destroyed = c.gameObject.destroyed = true;
                    if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    else if (c is Transform) gameObjects.Remove(c.gameObject);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, _ => true);
                    if (mb.isOn) Disable(mb);
                    if (mb.awoken) Messages.Send(mb, "OnDestroy", null);
                    behaviours.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                if (obj is ScriptableObject so) { Messages.Send(so, "OnDisable", null); Messages.Send(so, "OnDestroy", null); }
                obj.destroyed = true;
            }
            Version++;
        }

        // --- queries --------------------------------------------------------------------------
        internal static IEnumerable<GameObject> LiveObjects() => gameObjects.Where(g => g.IsLive);

        internal static Array Find(Type type)
        {
            if (foundVersion != Version) { found.Clear(); foundVersion = Version; }
            if (found.TryGetValue(type, out var a)) return a;
            IEnumerable<object> items = type == typeof(GameObject) ? LiveObjects().Where(g => g.activeInHierarchy)
                : typeof(ScriptableObject).IsAssignableFrom(type) ? assets.Where(s => !s.destroyed)
                : LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components);
            var matches = items.Where(type.IsInstanceOfType).ToList();
            a = Array.CreateInstance(type, matches.Count);
            for (int i = 0; i < matches.Count; i++) a.SetValue(matches[i], i);
            return found[type] = a;
        }
    }
}
