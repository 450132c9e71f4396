// Stand-in for the Unity engine's core (UnityEngine): objects, components, lifecycle, coroutines, time,
// application, logging, player prefs, input, physics and camera. The host's part is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the core UnityEngine types on top of one scene list and several static queues kept
    /// by Host. GameObjects join Host.s_scene when created, except inside a BuildingAssets scope,
    /// where they become assets; components are made by reflection. MonoBehaviour lifecycle calls,
    /// coroutines, delayed invokes and destruction are handed to Host. SetActive records every
    /// object's activeInHierarchy in the subtree before and after the change, and only objects
    /// whose value flipped get enable or disable calls. Instantiate goes through Cloner, which
    /// builds the copy outside the scene, repoints references into the copied tree through a map,
    /// and only then adds the copy to the scene and wakes its behaviours. Input keeps next-frame
    /// key, mouse, touch and axis state, which BeginFrame promotes once per frame.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum Space { World, Self }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum LogType { Error, Assert, Warning, Log }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public class Object
    {
        static int s_nextId;
        internal static int s_assetDepth;
        internal bool m_destroyed;
        internal bool m_isAsset;
        internal string m_name = "";
        readonly int m_id = ++s_nextId;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string v) { m_name = v; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !IsAlive(this)); }
        public override int GetHashCode() { return m_id; }

        /// <summary>Within this scope new GameObjects are assets (prefabs), not scene objects.</summary>
        internal static IDisposable BuildingAssets() { s_assetDepth++; return new Scope(() => s_assetDepth--); }
        class Scope : IDisposable { readonly Action a; public Scope(Action a) { this.a = a; } public void Dispose() { a(); } }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            Host.s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored and the object is destroyed at once, unlike
        /// Unity, which refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keep = true;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var res = new List<Object>();
            foreach (GameObject go in Host.s_scene.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) res.Add(go);
                foreach (Component c in go.m_components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) res.Add(c);
            }
            return res.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keep;
        internal Transform m_transform;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            m_isAsset = s_assetDepth > 0;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!m_isAsset) Host.s_scene.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public int layer { get; set; }
        public bool CompareTag(string t) { return m_tag == t; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false; return !m_destroyed; }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            var before = Subtree().Select(g => g.activeInHierarchy).ToList();
            m_activeSelf = value;
            if (m_isAsset) return;
            var all = Subtree();
            for (int i = 0; i < all.Count; i++)
            {
                bool now = all[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in all[i].m_components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (now) { Host.Awaken(mb); if (mb.enabled) Host.Enable(mb); }
                        else { if (mb.enabled && mb.m_enabledCalled) Host.Disable(mb); Host.StopCoroutinesOf(mb); }
                    }
            }
        }

        internal List<GameObject> Subtree()
        {
            var res = new List<GameObject> { this };
            for (int i = 0; i < res.Count; i++) foreach (Transform c in res[i].m_transform.m_children) res.Add(c.m_gameObject);
            return res;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_transform)) return m_transform;
                var nt = (Transform)Activator.CreateInstance(type, true);
                nt.m_gameObject = this;
                Transform old = m_transform;
                nt.CopyFrom(old);
                m_components[m_components.IndexOf(old)] = nt;
                m_transform = nt;
                return nt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (!m_isAsset && activeInHierarchy && c is Animator an) an.Start();
            if (!m_isAsset && activeInHierarchy && c is MonoBehaviour mb)
            {
                Host.Awaken(mb);
                if (mb.enabled && c.m_gameObject == this && !mb.m_destroyed) Host.Enable(mb);
            }
            return c;
        }

        public Component GetComponent(Type type) { foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c; return null; }
        public T GetComponent<T>() { foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t; return default(T); }
        public Component GetComponent(string type) { foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c; return null; }
        public T[] GetComponents<T>() { return m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var res = new List<T>();
            Walk(this, includeInactive, g => res.AddRange(g.GetComponents<T>()));
            return res.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var res = new List<Component>();
            Walk(this, includeInactive, g => res.AddRange(g.GetComponents(type)));
            return res.ToArray();
        }
        static void Walk(GameObject g, bool inactive, Action<GameObject> f)
        {
            if (!inactive && !g.activeInHierarchy) return;
            f(g);
            foreach (Transform c in g.m_transform.m_children.ToArray()) Walk(c.m_gameObject, inactive, f);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent) { T c = t.m_gameObject.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// The options argument is ignored, unlike Unity, where RequireReceiver logs an error when
        /// no component has the method and DontRequireReceiver stays silent.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb) Host.Call(mb, methodName, value == null ? null : new[] { value });
        }
        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (GameObject g in Subtree()) if (g.activeInHierarchy) g.SendMessage(methodName, value);
        }

        public static GameObject Find(string name)
        {
            var roots = Host.s_scene.Where(g => g.activeInHierarchy && !g.m_destroyed).ToList();
            if (!name.Contains("/")) return roots.FirstOrDefault(g => g.m_name == name);
            string[] parts = name.Trim('/').Split('/');
            IEnumerable<GameObject> starts = name.StartsWith("/") ? roots.Where(g => g.m_transform.m_parent == null) : roots;
            foreach (GameObject s in starts.Where(g => g.m_name == parts[0]))
            {
                Transform t = s.m_transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.m_children.FirstOrDefault(c => c.m_gameObject.m_name == parts[i] && c.m_gameObject.activeInHierarchy);
                if (t != null) return t.m_gameObject;
            }
            return null;
        }

        /// <summary>
        /// Every primitive gets a MeshRenderer and a BoxCollider but no MeshFilter, unlike Unity,
        /// which also adds a MeshFilter with the primitive's mesh and a collider shaped to fit it,
        /// such as a SphereCollider for a sphere.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.m_transform; } }
        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : m_name; }
        internal override void SetName(string v) { if (m_gameObject != null) m_gameObject.name = v; else m_name = v; }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName, object value = null) { m_gameObject.BroadcastMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { SetEnabled(value); } }
        internal virtual void SetEnabled(bool v) { m_enabled = v; }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_enabledCalled;

        internal override void SetEnabled(bool v)
        {
            if (m_enabled == v) return;
            m_enabled = v;
            if (m_isAsset || m_gameObject == null || !m_gameObject.activeInHierarchy || !m_awoken) return;
            if (v) Host.Enable(this); else Host.Disable(this);
        }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            var c = Host.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
            if (c != null) c.m_methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Host.s_coroutines) if (c.m_owner == this && c.m_root == routine) c.m_done = true; }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in Host.s_coroutines) if (c.m_owner == this && c.m_methodName == methodName) c.m_done = true; }
        public void StopAllCoroutines() { Host.StopCoroutinesOf(this); }

        public void Invoke(string methodName, float time) { Host.s_invokes.Add(new Host.InvokeEntry { owner = this, method = methodName, time = Time.time + time }); }
        public void CancelInvoke() { Host.s_invokes.RemoveAll(e => e.owner == this); }
        public void CancelInvoke(string methodName) { Host.s_invokes.RemoveAll(e => e.owner == this && e.method == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        protected internal Transform() { }
        internal void CopyFrom(Transform o)
        {
            m_parent = o.m_parent;
            m_children.AddRange(o.m_children);
            foreach (Transform c in m_children) c.m_parent = this;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(o)] = this;
            m_localPosition = o.m_localPosition; m_localRotation = o.m_localRotation; m_localScale = o.m_localScale;
        }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) p.m_children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_localScale = new Vector3(D(scale.x, ps.x), D(scale.y, ps.y), D(scale.z, ps.z));
            }
        }
        static float D(float a, float b) { return b == 0 ? 0 : a / b; }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public IEnumerator GetEnumerator() { return m_children.ToList().GetEnumerator(); }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.m_gameObject.m_name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value.normalized; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? m : m_parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = (m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value).normalized; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_localScale;
                for (Transform t = m_parent; t != null; t = t.m_parent) s = Vector3.Scale(s, t.m_localScale);
                return s;
            }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(t) : t; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q; else rotation = q * rotation;
        }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_wait;
        internal float m_resumeTime;
        internal int m_resumeFrame;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        internal float m_progress;
        internal string m_level;
        bool m_allow = true;
        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : m_progress; } }
        public bool allowSceneActivation { get { return m_allow; } set { m_allow = value; } }
        internal static AsyncOperation Done() { return new AsyncOperation { m_done = true, m_progress = 1f }; }
    }

    public static class Time
    {
        internal static float s_time, s_delta = 1f / 30f;
        internal static int s_frame;
        public static float time { get { return s_time; } }
        /// <summary>
        /// This is a fixed step of 1/30 second times timeScale, so it is about 0.0333 at scale 1
        /// and 0 when paused, unlike Unity, which measures the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return s_delta * timeScale; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_frame; } }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback s_logCallback;
        internal static string s_level = "";
        internal static AsyncOperation s_pendingLevel;
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
        public static RuntimePlatform platform { get { return Host.Platform; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get { return s_level; } }
        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }
        internal static void RaiseLog(string c, string st, LogType t) { s_logCallback?.Invoke(c, st, t); logMessageReceived?.Invoke(c, st, t); }

        public static void LoadLevel(string name) { s_pendingLevel = new AsyncOperation { m_level = name, m_progress = 0.9f }; }
        /// <summary>
        /// The build index becomes its decimal text and is used as a level name, so index 2 asks
        /// for a level named "2", unlike Unity, which loads the scene at that index in the build
        /// settings.
        /// </summary>
        public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { m_level = name };
            Host.s_asyncLevels.Add(op);
            return op;
        }
        public static void Quit() { Host.Quitted = true; Host.RaiseQuit(); }
        /// <summary>
        /// Only a log line is written, unlike Unity, which opens the URL in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        static readonly object s_lock = new object();
        public static void Log(object message) { Write(message, LogType.Log); }
        /// <summary>
        /// The context object is dropped, unlike Unity, which uses it to highlight that object when
        /// the message is selected in the Editor console.
        /// </summary>
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (s_lock)
            {
                Host.Logs.Add(text);
                if (Host.EchoLog) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            }
            // Callbacks always receive an empty stack trace, unlike Unity, which supplies the
            // stack trace of the logging call.
            if (Host.IsMainThread) Application.RaiseLog(text, "", type);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_data;
        static string s_file;
        static Dictionary<string, object> Data
        {
            get
            {
                // Values are kept in a tab-separated text file under persistentDataPath, with each
                // key and value stored as Base64 text, unlike Unity, which uses the platform's own
                // store, such as the registry on Windows.
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_data != null && s_file == file) return s_data;
                s_file = file;
                s_data = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string key = Encoding.UTF8.GetString(Convert.FromBase64String(p[1]));
                        string val = Encoding.UTF8.GetString(Convert.FromBase64String(p[2]));
                        s_data[key] = p[0] == "i" ? (object)int.Parse(val) : p[0] == "f" ? (object)float.Parse(val, System.Globalization.CultureInfo.InvariantCulture) : val;
                    }
                return s_data;
            }
        }
        internal static void Forget() { s_data = null; }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(t).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(kv.Key)))
                  .Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(v))).Append('\n');
            }
            File.WriteAllText(s_file, sb.ToString());
        }
        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
    }

    public static class Screen
    {
        public static int width { get { return Host.ScreenWidth; } }
        public static int height { get { return Host.ScreenHeight; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine: derived from the machine id (or host name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> s_keysNext = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>(), s_keysPrev = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> s_pulse = new HashSet<KeyCode>();
        internal static Vector3 s_mouse, s_mouseNext;
        internal static Touch[] s_touches = new Touch[0], s_touchesNext = null;
        internal static Dictionary<string, float> s_axes = new Dictionary<string, float>(), s_axesNext = new Dictionary<string, float>();

        internal static void BeginFrame()
        {
            s_keysPrev = s_keys;
            s_keys = new HashSet<KeyCode>(s_keysNext);
            foreach (KeyCode k in s_pulse) s_keysNext.Remove(k);
            s_pulse.Clear();
            s_mouse = s_mouseNext;
            s_touches = s_touchesNext ?? new Touch[0];
            s_touchesNext = null;
            s_axes = s_axesNext;
            s_axesNext = new Dictionary<string, float>();
        }
        internal static void Clear()
        {
            s_keysNext.Clear(); s_keys.Clear(); s_keysPrev.Clear(); s_pulse.Clear();
            s_mouse = s_mouseNext = Vector3.zero; s_touches = new Touch[0]; s_touchesNext = null;
            s_axes.Clear(); s_axesNext.Clear();
        }

        public static bool GetKey(KeyCode k) { return s_keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return s_keys.Contains(k) && !s_keysPrev.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return !s_keys.Contains(k) && s_keysPrev.Contains(k); }
        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
        static KeyCode KeyOf(string name)
        {
            // A name that matches no KeyCode gives KeyCode.None, so the query returns false,
            // unlike Unity, which throws an ArgumentException for an unknown key name. Unity names
            // such as "up" for the arrow key also find nothing here, because only the enum names
            // are compared, with spaces removed.
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (string.Equals(k.ToString(), name.Replace(" ", ""), StringComparison.OrdinalIgnoreCase)) return k;
            return KeyCode.None;
        }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
        public static Vector3 mousePosition { get { return s_mouse; } }
        public static int touchCount { get { return s_touches.Length; } }
        public static Touch[] touches { get { return s_touches.ToArray(); } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        /// <summary>
        /// An axis that has no value this frame reads as 0, unlike Unity, which throws an
        /// ArgumentException for an axis name that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public class Collider : Component
    {
        internal bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        /// <summary>World-space axis-aligned box around the collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// Only BoxCollider overrides this method, so every other collider type never reports a hit
        /// here, unlike Unity, where sphere, capsule and mesh colliders can also be hit.
        /// </summary>
        internal virtual bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { hit = default(RaycastHit); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = m.MultiplyPoint3x4(c);
                    min = Vector3.Min(min, w); max = Vector3.Max(max, w);
                }
                var b = new Bounds(); b.SetMinMax(min, max); return b;
            }
        }
        internal override bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default(RaycastHit);
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(ray.origin), d = toLocal.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float t0 = 0f, t1 = float.MaxValue;
            for (int a = 0; a < 3; a++)
            {
                if (Mathf.Abs(d[a]) < 1e-9f) { if (o[a] < min[a] || o[a] > max[a]) return false; continue; }
                float ta = (min[a] - o[a]) / d[a], tb = (max[a] - o[a]) / d[a];
                if (ta > tb) { float s = ta; ta = tb; tb = s; }
                t0 = Mathf.Max(t0, ta); t1 = Mathf.Min(t1, tb);
                if (t0 > t1) return false;
            }
            // Because t0 starts at 0, a ray whose origin lies inside the box hits at that origin
            // with distance 0, unlike Unity, which ignores colliders that contain the ray's
            // origin.
            Vector3 point = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * t0);
            float dist = Vector3.Distance(ray.origin, point);
            if (dist > maxDistance) return false;
            // The normal is left at zero, unlike Unity, which reports the surface normal at the
            // hit point.
            hit = new RaycastHit { point = point, distance = dist, collider = this };
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Live()
        {
            foreach (GameObject g in Host.s_scene.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.m_components) if (c is Collider col && col.m_enabled && !col.m_destroyed) yield return col;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (Collider c in Live())
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            return any;
        }
        /// <summary>
        /// The layerMask argument is ignored, so colliders on every layer can be hit, unlike Unity,
        /// which only tests colliders on layers included in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }
        public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit _); }
    }

    public class Camera : Behaviour
    {
        Matrix4x4? m_projection;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        internal static Camera s_current;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.s_scene.ToArray())
                    if (g.activeInHierarchy && g.tag == "MainCamera") { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        public static Camera current { get { return s_current; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); } }

        public Matrix4x4 projectionMatrix
        {
            get { return m_projection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { m_projection = value; }
        }
        public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
            Vector4 clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
            float w = clip.w == 0 ? 1e-6f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f * pixelWidth, (clip.y / w + 1f) * 0.5f * pixelHeight, -v.z);
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Matrix4x4 inv = projectionMatrix.inverse;
            float nx = pos.x / pixelWidth * 2f - 1f, ny = pos.y / pixelHeight * 2f - 1f;
            Vector3 near = inv.MultiplyPoint(new Vector3(nx, ny, -1f)), far = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
            Matrix4x4 toWorld = cameraToWorldMatrix;
            Vector3 a = toWorld.MultiplyPoint3x4(near), b = toWorld.MultiplyPoint3x4(far);
            return new Ray(a, (b - a).normalized);
        }
    }

    /// <summary>Copies an object tree for Instantiate, as Unity does.</summary>
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (original is GameObject go) return CloneTree(go, parent, pos, rot);
            if (original is Component c)
            {
                GameObject copy = CloneTree(c.gameObject, parent, pos, rot);
                int i = c.gameObject.m_components.IndexOf(c);
                return copy.m_components[i];
            }
            var o = (Object)CloneValue(original, null, true);
            o.m_destroyed = false; o.m_isAsset = false; o.name = original.name + "(Clone)";
            return o;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<object, object>();
            List<GameObject> srcAll = src.Subtree();
            int depth = Object.s_assetDepth; Object.s_assetDepth = 0;
            try
            {
                foreach (GameObject s in srcAll)
                {
                    var n = new GameObject(s.m_name);
                    Host.s_scene.Remove(n);
                    n.tag = s.tag; n.layer = s.layer; n.m_activeSelf = s.m_activeSelf;
                    map[s] = n;
                    n.m_components.Clear();
                    foreach (Component c in s.m_components)
                    {
                        var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                        nc.m_gameObject = n;
                        n.m_components.Add(nc);
                        if (nc is Transform nt) n.m_transform = nt;
                        map[c] = nc;
                    }
                }
            }
            finally { Object.s_assetDepth = depth; }
            foreach (GameObject s in srcAll)
            {
                var n = (GameObject)map[s];
                Transform st = s.m_transform, nt = n.m_transform;
                nt.m_localPosition = st.m_localPosition; nt.m_localRotation = st.m_localRotation; nt.m_localScale = st.m_localScale;
                foreach (Transform ch in st.m_children) { var nc = (Transform)map[ch]; nc.m_parent = nt; nt.m_children.Add(nc); }
                for (int i = 0; i < s.m_components.Count; i++) CopyFields(s.m_components[i], n.m_components[i], map);
            }
            var root = (GameObject)map[src];
            root.m_name = src.m_name + "(Clone)";
            if (parent != null) root.m_transform.SetParent(parent, false);
            if (pos.HasValue) root.m_transform.position = pos.Value;
            if (rot.HasValue) root.m_transform.rotation = rot.Value;
            foreach (GameObject s in srcAll) Host.s_scene.Add((GameObject)map[s]);
            foreach (GameObject s in srcAll)
            {
                var n = (GameObject)map[s];
                if (!n.activeInHierarchy) continue;
                foreach (Component c in n.m_components.ToArray())
                    if (c is MonoBehaviour mb) { Host.Awaken(mb); if (mb.enabled && !mb.m_destroyed) Host.Enable(mb); }
                    else if (c is Animator an) an.Start(); // the default state plays from the moment the copy is live
            }
            return root;
        }

        static FieldInfo[] Fields(Type t)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(t, out FieldInfo[] f)) return f;
                var list = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour) && x != typeof(Transform) && x != typeof(Object); x = x.BaseType)
                    foreach (FieldInfo fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsNotSerialized || fi.IsInitOnly && x.Assembly != s_engine) continue;
                        bool engine = x.Assembly == s_engine;
                        if (!engine && !(fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))) continue;
                        if (!engine && !Serializable(fi.FieldType)) continue;
                        list.Add(fi);
                    }
                return s_fields[t] = list.ToArray();
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsSerializable;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).m_enabled = b.m_enabled;
            foreach (FieldInfo fi in Fields(from.GetType()))
                fi.SetValue(to, CloneValue(fi.GetValue(from), map, false));
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool shallowSelf)
        {
            if (v == null) return null;
            if (map != null && map.TryGetValue(v, out object m)) return m;
            if (shallowSelf)
                return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            if (v is Array arr)
            {
                Array na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, false), i);
                return na;
            }
            Type t = v.GetType();
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var n = (IEnumerable)Activator.CreateInstance(t, v);
                if (v is IList list && map != null)
                {
                    var nl = (IList)n;
                    for (int i = 0; i < nl.Count; i++) nl[i] = CloneValue(list[i], map, false);
                }
                return n;
            }
            // Other reference values, including instances of serializable plain classes, are
            // returned unchanged, so the copy shares one instance with the original, unlike Unity,
            // which gives each clone its own copy of such serialized data.
            return v;
        }
    }
}
