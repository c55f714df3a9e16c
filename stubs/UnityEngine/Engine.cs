// Stand-in for the Unity engine's player loop, for the host (start program and tests): one call
// runs one frame; scenes are built by builders the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float at, Action act)> timers = new List<(float, Action)>();
        class Invocation { public MonoBehaviour mb; public string name; public float at, rate; }
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static bool inFrame;
        /// <summary>Errors and exceptions logged while running (Unity logs them and goes on).</summary>
        public static readonly List<string> errors = new List<string>();
        /// <summary>Scene names in build order, for SceneManager.LoadScene(int).</summary>
        public static readonly List<string> buildScenes = new List<string>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            foreach (Transform c in go.transform.children) Register(c.gameObject);
        }
        internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed && !InAsset(g)).ToList();
        static bool InAsset(GameObject g) => g.transform.root.gameObject.asset;

        /// <summary>A prefab: an object of no scene whose components get no life cycle until instantiated.</summary>
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, false);
            go.asset = true;
            return go;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!buildScenes.Contains(name)) buildScenes.Add(name);
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (inFrame) { pendingScene = name; return; }
            DoLoad(name);
        }
        static void DoLoad(string name)
        {
            pendingScene = null;
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.keep && !g.asset) DestroyNow(g);
            invokes.RemoveAll(i => i.mb.destroyed);
            Application.loadedLevelName = name;
            scenes[name]();
        }

        /// <summary>Destroys every object, clears timers, scenes, time and input: a fresh engine for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear(); destroyQueue.Clear(); timers.Clear(); invokes.Clear(); scenes.Clear(); buildScenes.Clear(); errors.Clear();
            pendingScene = null; inFrame = false;
            Time.ResetTime();
            Input.ResetInput();
            Physics2D.Reset();
            Application.loadedLevelName = "";
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); if (!inFrame) FlushDestroy(); }
        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                go.transform.destroyed = true;
                go.destroyed = true;
                go.transform.SetParentRaw(null);
                objects.Remove(go);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { DestroyComponent(c); c.gameObject.RemoveComponent(c); }
            else o.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.Sleep(true);
                if (mb.awoken) mb.SafeCall("OnDestroy");
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        internal static void Later(float delay, Action act) => timers.Add((Time.time + delay, act));
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) => invokes.Add(new Invocation { mb = mb, name = name, at = Time.time + time, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.mb == mb && (name == null || i.name == name));
        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Any(i => i.mb == mb && (name == null || i.name == name));

        static List<MonoBehaviour> Live() =>
            Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled && !m.destroyed).ToList();

        static List<MonoBehaviour> Running() =>
            Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => !m.destroyed && m.routines.Count > 0).ToList();

        static void Each(List<MonoBehaviour> list, string method, bool needStarted)
        {
            foreach (MonoBehaviour m in list)
            {
                if (m.destroyed || !m.isActiveAndEnabled || (needStarted && !m.started)) continue;
                Guard(() => m.Call(method));
            }
        }
        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>Runs one frame of step seconds (scaled by Time.timeScale for game time).</summary>
        public static void Frame(float step = 1f / 60f)
        {
            inFrame = true;
            Time.Advance(step);
            Input.BeginFrame();
            // Start runs before the physics step, also for objects made by another's Start.
            List<MonoBehaviour> live;
            while ((live = Live()).Any(m => !m.started && !m.destroyed && m.isActiveAndEnabled))
                foreach (MonoBehaviour m in live)
                    if (!m.started && !m.destroyed && m.isActiveAndEnabled) { m.started = true; Guard(() => m.Call("Start")); }
            // FixedUpdate and the physics step run exactly once per frame whatever fixedDeltaTime
            // is, whereas Unity runs them as many times as fixed steps fit into the frame's time.
            Each(live, "FixedUpdate", true);
            Physics2D.Step();
            foreach (var t in timers.Where(t => t.at <= Time.time).ToList()) { timers.Remove(t); Guard(t.act); }
            live = Live();
            Each(live, "Update", true);
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.rate > 0f) inv.at += inv.rate; else invokes.Remove(inv);
                if (!inv.mb.destroyed) Guard(() => inv.mb.Call(inv.name));
            }
            foreach (MonoBehaviour m in Running()) foreach (Coroutine c in m.routines.ToArray()) c.Tick(false);
            Each(live, "LateUpdate", true);
            foreach (MonoBehaviour m in Running()) foreach (Coroutine c in m.routines.ToArray()) c.Tick(true);
            FlushDestroy();
            inFrame = false;
            if (pendingScene != null) DoLoad(pendingScene);
        }

        /// <summary>Runs frames until seconds of unscaled time have passed.</summary>
        public static void Run(float seconds, float step = 1f / 60f)
        {
            for (float t = 0; t < seconds; t += step) Frame(step);
        }
    }
}
