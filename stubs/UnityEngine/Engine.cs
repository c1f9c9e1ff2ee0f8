// Stand-in of the Unity engine's player: the frame loop, lifecycle messages, coroutines, invokes and scenes, with the one entry the host and tests drive it through
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Everything runs on the calling thread, one frame per Frame call. A frame advances a fixed
    /// FrameTime whatever the wall clock says, runs starts, fixed steps with physics, Update,
    /// coroutines, invokes, LateUpdate and end-of-frame coroutines, then destroys queued objects
    /// and loads any pending scene. Scenes and prefabs exist only once the host registers them.
    /// Reset must come before a run: it clears state, reloads prefs and reseeds Random.
    /// </summary>
    public static class Engine
    {
        public static string PrefsPath = Environment.GetEnvironmentVariable("PREFS_PATH") ?? "PlayerPrefs.json";
        /// <summary>
        /// RANDOM_SEED fixes Random's seed at each Reset, so runs repeat, unlike Unity's varying
        /// seed.
        /// </summary>
        public static int RandomSeed = int.TryParse(Environment.GetEnvironmentVariable("RANDOM_SEED"), out int s) ? s : 1;
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested;

        internal class Invocation { internal MonoBehaviour owner; internal string method; internal double at; internal float repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        internal static double time, realTime;
        static double fixedTime;
        static int frame, stamp;
        static bool building, inFrame, focused;
        static string pendingLoad, asyncName;
        static AsyncOperation asyncOp;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
        }
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            objects.Remove(go);
            go.components.ForEach(c => components.Remove(c));
            foreach (Transform child in go.transform) MakePrefab(child.gameObject);
            return go;
        }
        public static void RegisterPrefab(string path, GameObject go) { prefabs[path] = MakePrefab(go); }
        public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Frame(); }
        /// <summary>
        /// At 1/60, 0.5 seconds gives 30 frames; the count is rounded, so a time that is not a
        /// multiple of FrameTime runs slightly more or less.
        /// </summary>
        public static void RunSeconds(float seconds) { RunFrames((int)Math.Round(seconds / FrameTime)); }
        public static void Press(KeyCode key) { Input.queue.Add(key); }
        public static void Release(KeyCode key) { Input.queue.Add(~key); }
        public static void Touch(Vector2 screenPosition) { Input.touchAt = screenPosition; }
        public static void Untouch() { Input.touchAt = null; }

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); startQueue.Clear(); Physics2D.contacts.Clear();
            pendingLoad = null; asyncOp = null;
            building = inFrame = focused = QuitRequested = false;
            time = fixedTime = realTime = 0; frame = stamp = 0;
            Time.time = Time.deltaTime = 0f; Time.timeScale = 1f; Time.maximumDeltaTime = 1f / 3f;
            Application.loadedLevelName = "";
            Input.Clear();
            PlayerPrefs.Load();
            Random.seed = RandomSeed;
        }

        static void Frame()
        {
            inFrame = true;
            frame++;
            // Real time also steps by FrameTime, so AudioSource timing follows frames rather than
            // the clock.
            realTime += FrameTime;
            Input.NextFrame();
            double dt = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            time += dt;
            Time.time = (float)time;
            Time.deltaTime = (float)dt;
            RunStarts();
            if (!focused) { focused = true; Broadcast("OnApplicationFocus", true); }
            // With FrameTime 1/60 and fixedDeltaTime 0.02, frame 1 (t≈0.0167) runs no fixed step
            // and frames 2 to 6 run one each, 5 steps per 6 frames; the 1e-7 slack lets frame 6
            // (t=0.1) take the step due at 0.1 despite rounding.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-7)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.time = (float)fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                int s = ++stamp;
                Resume(c => c.wait is WaitForFixedUpdate && c.stamp < s);
            }
            Time.time = (float)time;
            Time.deltaTime = (float)dt;
            RunStarts();
            Each("Update");
            Resume(c => !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame || c.wait is Coroutine) && c.frame < frame && (!(c.wait is WaitForSeconds) || Time.time >= c.until));
            foreach (Invocation i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || time < i.at) continue;
                if (i.repeat > 0f && !i.owner.destroyed) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
            Each("LateUpdate");
            Renderer.UpdateVisibility();
            int e = ++stamp;
            Resume(c => c.wait is WaitForEndOfFrame && c.stamp < e);
            if (asyncOp != null)
            {
                // No work is spread over frames: progress is 0.9 after the first frame, and the
                // scene loads at the end of the next frame in which activation is allowed.
                if (asyncOp.allowSceneActivation && asyncOp.progress >= 0.9f) { asyncOp.progress = 1f; asyncOp = null; pendingLoad = asyncName; }
                else asyncOp.progress = 0.9f;
            }
            while (destroyQueue.Count > 0)
            {
                Object[] queue = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queue) DestroyNow(o);
            }
            if (pendingLoad != null) { string name = pendingLoad; pendingLoad = null; Load(name); }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            inFrame = false;
        }

        // Scenes: everything not kept is destroyed, the builder runs, then the new objects wake and all get OnLevelWasLoaded
        internal static void LoadLevel(string name) { if (inFrame) pendingLoad = name; else Load(name); }
        internal static AsyncOperation LoadLevelAsync(string name) { asyncName = name; return asyncOp = new AsyncOperation(); }
        static void Load(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no scene of that name"); return; }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keep) DestroyNow(g);
            Application.loadedLevelName = name;
            building = true;
            try { build(); }
            catch (Exception e) { Debug.LogError(e); }
            finally { building = false; }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null) Activate(g);
            // The index is the order in which RegisterScene was called, not a build index as in
            // Unity.
            Broadcast("OnLevelWasLoaded", sceneNames.IndexOf(name));
        }

        // Lifecycle
        internal static bool Live(GameObject go) { return !building && !go.prefab && !go.destroyed && go.activeInHierarchy; }
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) Activate(go); else Deactivate(go);
        }
        static void Activate(GameObject go)
        {
            if (!Live(go)) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) Wake((MonoBehaviour)c);
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform child in go.transform) if (child.gameObject.active) Activate(child.gameObject);
        }
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m == null) continue;
                m.StopAllCoroutines();
                if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
            }
            foreach (Transform child in go.transform) if (child.gameObject.active) Deactivate(child.gameObject);
        }
        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
            if (!m.enabled || m.onEnabled || m.destroyed || !Live(m.gameObject)) return;
            m.onEnabled = true;
            Send(m, "OnEnable");
            if (!m.started && !m.startQueued) { m.startQueued = true; startQueue.Add(m); }
        }
        internal static void EnabledChanged(MonoBehaviour m)
        {
            if (m.enabled) { if (m.awoken && Live(m.gameObject)) Wake(m); }
            else if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
        }
        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] queue = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour m in queue)
                {
                    m.startQueued = false;
                    if (m.started || !m.onEnabled || m.destroyed) continue;
                    m.started = true;
                    IEnumerator routine = Send(m, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(m, routine);
                }
            }
        }
        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                if (g.activeInHierarchy) Deactivate(g);
                Tear(g);
                g.transform.Detach();
            }
            else if (c is MonoBehaviour)
            {
                Retire((MonoBehaviour)c);
                c.gameObject.components.Remove(c);
            }
            else if (c is Transform) return;
            else if (c != null) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }
        static void Tear(GameObject g)
        {
            foreach (Transform child in g.transform) Tear(child.gameObject);
            foreach (Component c in g.components) { if (c is MonoBehaviour) Retire((MonoBehaviour)c); c.destroyed = true; }
            g.destroyed = true;
        }
        static void Retire(MonoBehaviour m)
        {
            m.StopAllCoroutines();
            m.CancelInvoke();
            if (m.onEnabled) { m.onEnabled = false; Send(m, "OnDisable"); }
            if (m.awoken && !m.destroyed) Send(m, "OnDestroy");
        }

        // Messages: the most derived method of that name (any access) on the script's class and its bases
        internal static object Send(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo mi = Method(m.GetType(), name);
            if (mi == null) return null;
            try { return mi.Invoke(m, mi.GetParameters().Length == 0 ? null : new object[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }
        static MethodInfo Method(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo>();
            MethodInfo mi;
            if (byName.TryGetValue(name, out mi)) return mi;
            for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return byName[name] = mi;
        }
        static void Each(string name)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.started && m.onEnabled && !m.destroyed) Send(m, name);
            }
        }
        static void Broadcast(string name, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && !c.destroyed && c.gameObject.activeInHierarchy) Send((MonoBehaviour)c, name, arg);
        }

        // Coroutines: run at once up to the first yield, then resumed by the pass that their yield waits for
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }
        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); more = false; }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    if (c.waiter != null && !c.waiter.done) Step(c.waiter);
                    return;
                }
                object y = c.routine.Current;
                Coroutine nested = y as Coroutine;
                if (nested != null && nested.done) continue;
                if (nested != null) nested.waiter = c;
                c.wait = y;
                c.frame = frame;
                c.stamp = stamp;
                if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (!c.done && ready(c)) Step(c);
        }
    }
}
