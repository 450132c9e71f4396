// Stand-in for Unity's player around the scripts (the host's part): settings, the frame loop, input for the
// next frame, level loads and Quit, and clearing everything between runs. Examples and tests drive the
// program through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        internal static readonly List<AsyncOperation> s_asyncLevels = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static int s_mainThread = Thread.CurrentThread.ManagedThreadId;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time; }

        /// <summary>Settings: where persistentDataPath and the Resources folder are, the screen size, the platform.</summary>
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        public static string ResourcesPath = FindResources();
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static float DeltaTime = 1f / 30f;
        /// <summary>Print what the scripts log.</summary>
        public static bool EchoLog = true;
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Exceptions thrown by scripts (logged and passed over, as Unity does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> LoadedLevels = new List<string>();
        public static bool Quitted;
        public static event Action<string> LevelLoaded;
        public static event Action QuitRequested;
        public static event Action OnReset;
        public static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_mainThread; } }
        public static IEnumerable<GameObject> SceneObjects { get { return s_scene.ToArray(); } }

        static string FindResources()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "App.slnx"))) return Path.Combine(d.FullName, "src", "Resources");
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        /// <summary>Clears everything between runs; the calling thread becomes the main thread.</summary>
        public static void Reset(string level = "")
        {
            s_mainThread = Thread.CurrentThread.ManagedThreadId;
            foreach (GameObject g in s_scene.ToArray()) MarkDestroyed(g);
            s_scene.Clear(); s_touching.Clear(); s_destroyQueue.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_asyncLevels.Clear();
            Time.s_time = 0; Time.s_frame = 0; Time.s_delta = DeltaTime; Time.timeScale = 1f;
            Input.Clear();
            PlayerPrefs.Forget();
            Application.s_level = level; Application.s_pendingLevel = null; Application.s_logCallback = null;
            Camera.s_current = null;
            Logs.Clear(); Exceptions.Clear(); LoadedLevels.Clear(); Quitted = false;
            LevelLoaded = null; QuitRequested = null;
            foreach (string m in new[] { "ResetMedia", "ResetUI" })
                typeof(Host).GetMethod(m, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(null, null);
            OnReset?.Invoke();
        }

        internal static void RaiseQuit() { QuitRequested?.Invoke(); }

        // ---- input for the next frame ----
        /// <summary>The key is down in the next frame and released after it.</summary>
        public static void PressKey(KeyCode key) { Input.s_keysNext.Add(key); Input.s_pulse.Add(key); }
        public static void SetMousePosition(Vector3 position) { Input.s_mouseNext = position; }
        /// <summary>Mouse button pressed at a position in the next frame, released in the frame after.</summary>
        public static void ClickMouse(Vector3 position, int button = 0) { SetMousePosition(position); PressKey(KeyCode.Mouse0 + button); }
        /// <summary>Touches seen in the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) { Input.s_touchesNext = touches; }
        public static void SetAxis(string name, float value) { Input.s_axesNext[name] = value; }

        // ---- running frames ----
        public static void Frame(int n = 1) { for (int i = 0; i < n; i++) OneFrame(); }
        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.s_time + seconds - 1e-4f;
            while (Time.s_time < end) OneFrame();
        }
        /// <summary>Runs frames until the condition holds or the game time runs out; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            float end = Time.s_time + maxSeconds;
            while (!condition())
            {
                if (Time.s_time >= end) return false;
                OneFrame();
                if (s_coroutines.Any(c => c.m_wait != null && !(c.m_wait is YieldInstruction) && !IsDone(c.m_wait))) Thread.Sleep(1);
            }
            return true;
        }

        static void OneFrame()
        {
            // Each frame advances game time by the fixed DeltaTime set on Host, whereas Unity
            // measures the real time between frames, so scripts here always see the same
            // deltaTime.
            Time.s_delta = DeltaTime;
            Time.s_time += DeltaTime;
            Time.s_frame++;
            Input.BeginFrame();
            var behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.m_started && Runs(mb))
                {
                    mb.m_started = true;
                    Call(mb, "Start", null);
                }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame on its own fixed timestep.
            foreach (MonoBehaviour mb in behaviours) if (Runs(mb)) Call(mb, "FixedUpdate", null);
            // Trigger messages come from comparing the world bounds boxes of every live collider
            // pair from different GameObjects, whereas Unity tests the real collider shapes.
            Triggers();
            foreach (MonoBehaviour mb in behaviours) if (Runs(mb) && mb.m_started) Call(mb, "Update", null);
            // As Unity does (delayed Start calls), a script added during Start or Update starts later in the same frame.
            foreach (MonoBehaviour mb in LiveBehaviours()) if (!mb.m_started && Runs(mb)) { mb.m_started = true; Call(mb, "Start", null); }
            StepCoroutines(false);
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.time > Time.s_time + 1e-5f) continue;
                s_invokes.Remove(e);
                if (Object.IsAlive(e.owner)) Call(e.owner, e.method, null);
            }
            foreach (MonoBehaviour mb in behaviours) if (Runs(mb) && mb.m_started) Call(mb, "LateUpdate", null);
            // Every enabled renderer gets OnWillRenderObject once per camera here, with no check
            // that the camera can see it, unlike Unity, which calls it only for objects visible to
            // that camera.
            foreach (Camera cam in Camera.allCameras)
            {
                Camera.s_current = cam;
                foreach (GameObject g in s_scene.ToArray())
                    if (g.activeInHierarchy && g.m_components.Any(c => c is Renderer r && r.enabled))
                        foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) if (mb.enabled) Call(mb, "OnWillRenderObject", null);
                foreach (MonoBehaviour mb in cam.gameObject.GetComponents<MonoBehaviour>()) if (mb.enabled) Call(mb, "OnPostRender", null);
            }
            Camera.s_current = null;
            // OnGUI is called once per frame here, whereas Unity calls it at least once per GUI
            // event (layout, repaint and input), often several times a frame.
            foreach (MonoBehaviour mb in LiveBehaviours()) if (Runs(mb)) Call(mb, "OnGUI", null);
            typeof(Host).GetMethod("UIFrameEnd", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)?.Invoke(null, null);
            StepCoroutines(true);
            foreach (var kv in s_destroyQueue.ToArray())
                if (kv.Value <= Time.s_time + 1e-5f) { s_destroyQueue.Remove(kv); DestroyNow(kv.Key); }
            s_coroutines.RemoveAll(c => c.m_done);
            foreach (AsyncOperation op in s_asyncLevels.ToArray())
            {
                // Load progress rises by a fixed 0.3 per frame up to 0.9, for example 0.3, 0.6 and
                // then 0.9 in the third frame, rather than following real loading as in Unity; the
                // level switches in a later frame once activation is allowed.
                if (op.m_progress < 0.9f) op.m_progress = Math.Min(0.9f, op.m_progress + 0.3f);
                else if (op.allowSceneActivation && Application.s_pendingLevel == null) { s_asyncLevels.Remove(op); Application.s_pendingLevel = op; }
            }
            if (Application.s_pendingLevel != null)
            {
                AsyncOperation op = Application.s_pendingLevel;
                Application.s_pendingLevel = null;
                foreach (GameObject g in s_scene.ToArray())
                    if (g.m_transform.m_parent == null && !g.m_keep) DestroyNow(g);
                Application.s_level = op.m_level;
                op.m_done = true;
                LoadedLevels.Add(op.m_level);
                Debug.Log("[host] level loaded: " + op.m_level);
                LevelLoaded?.Invoke(op.m_level);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            var res = new List<MonoBehaviour>();
            foreach (GameObject g in s_scene.ToArray())
                foreach (Component c in g.m_components) if (c is MonoBehaviour mb) res.Add(mb);
            return res;
        }
        static bool Runs(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_awoken && mb.m_gameObject.activeInHierarchy; }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            string key = t.FullName + "." + name + "/" + argc;
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
                for (Type x = t; x != null && m == null; x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == argc);
                if (m == null && argc == 1) m = FindMethod(t, name, 0);
                return s_methods[key] = m;
            }
        }

        /// <summary>Calls a Unity message on a script: logs and keeps an exception, starts an IEnumerator as a coroutine.</summary>
        internal static void Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return;
            if (m.GetParameters().Length == 0) args = null;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Fail(ex.InnerException ?? ex); }
        }
        static void Fail(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_awoken) return;
            mb.m_awoken = true;
            Call(mb, "Awake", null);
        }
        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            mb.m_enabledCalled = true;
            Call(mb, "OnEnable", null);
        }
        internal static void Disable(MonoBehaviour mb)
        {
            mb.m_enabledCalled = false;
            Call(mb, "OnDisable", null);
        }

        // ---- trigger messages: every pair of enabled colliders whose world boxes overlap ----
        static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();
        static void Triggers()
        {
            var cols = Physics.Live().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if (cols[i].m_gameObject != cols[j].m_gameObject && cols[i].bounds.Intersects(cols[j].bounds)) now.Add((cols[i], cols[j]));
            foreach (var p in now) Touch(p, s_touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var p in s_touching) if (!now.Contains(p)) Touch(p, "OnTriggerExit");
            s_touching = now;
        }
        static void Touch((Collider a, Collider b) p, string message)
        {
            if (Object.IsAlive(p.a.m_gameObject))
                foreach (MonoBehaviour mb in p.a.m_gameObject.GetComponents<MonoBehaviour>()) Call(mb, message, new object[] { p.b });
            if (Object.IsAlive(p.b.m_gameObject))
                foreach (MonoBehaviour mb in p.b.m_gameObject.GetComponents<MonoBehaviour>()) Call(mb, message, new object[] { p.a });
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = go.Subtree();
                foreach (GameObject g in all)
                    foreach (Component c in g.m_components.ToArray()) DestroyComponent(c, false);
                if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
                foreach (GameObject g in all) { g.m_destroyed = true; s_scene.Remove(g); }
            }
            else if (obj is Component c) DestroyComponent(c, true);
            else obj.m_destroyed = true;
        }
        static void DestroyComponent(Component c, bool remove)
        {
            if (c.m_destroyed || c is Transform && remove) return;
            if (c is MonoBehaviour mb && !c.m_gameObject.m_isAsset)
            {
                if (mb.m_enabledCalled) Disable(mb);
                StopCoroutinesOf(mb);
                s_invokes.RemoveAll(e => e.owner == mb);
                if (mb.m_awoken) Call(mb, "OnDestroy", null);
            }
            c.m_destroyed = true;
            if (remove) c.m_gameObject.m_components.Remove(c);
        }
        static void MarkDestroyed(GameObject g) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine { m_owner = owner, m_root = routine };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Step(c);
            return c;
        }
        internal static void StopCoroutinesOf(MonoBehaviour mb) { foreach (Coroutine c in s_coroutines) if (c.m_owner == mb) c.m_done = true; }

        static bool IsDone(object w)
        {
            PropertyInfo p = w.GetType().GetProperty("isDone");
            return p == null || (bool)p.GetValue(w);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.m_wait;
            if (endOfFrame) return w is WaitForEndOfFrame;
            if (w is WaitForEndOfFrame) return false;
            if (w is WaitForSeconds) return Time.s_time + 1e-5f >= c.m_resumeTime;
            if (w is Coroutine co) return co.m_done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            // A coroutine that yields WaitForFixedUpdate resumes in the next frame's pass after
            // Update, unlike Unity, which resumes it right after FixedUpdate.
            if (w == null || w is WaitForFixedUpdate || w is YieldInstruction && !(w is AsyncOperation)) return Time.s_frame > c.m_resumeFrame;
            return IsDone(w);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done) continue;
                if (!Object.IsAlive(c.m_owner) || !c.m_owner.m_gameObject.activeInHierarchy) { c.m_done = true; continue; }
                if (Ready(c, endOfFrame)) Step(c);
            }
        }

        static void Step(Coroutine c)
        {
            while (c.m_stack.Count > 0)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Fail(ex); c.m_done = true; return; }
                if (c.m_done) return;
                if (!more) { c.m_stack.Pop(); continue; }
                object w = top.Current;
                if (w is IEnumerator nested && !(w is CustomYieldInstruction)) { c.m_stack.Push(nested); continue; }
                c.m_wait = w;
                c.m_resumeFrame = Time.s_frame;
                if (w is WaitForSeconds ws) c.m_resumeTime = Time.s_time + ws.m_Seconds;
                return;
            }
            c.m_done = true;
            // A coroutine waiting on this one resumes now, in the same frame, as in Unity.
            foreach (Coroutine w in s_coroutines.ToArray())
                if (w.m_wait == c && !w.m_done && Object.IsAlive(w.m_owner) && w.m_owner.m_gameObject.activeInHierarchy) Step(w);
        }
    }
}
