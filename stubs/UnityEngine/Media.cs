// Stand-in for Unity's assets and media: Resources, the placeholder text form, WWW, AssetBundle, TextAsset, audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Clears the media caches (Resources cache, shader table, resolved types, listener volume).</summary>
        internal static void ResetMedia()
        {
            Resources.cache.Clear();
            Shader.found.Clear();
            PlaceholderForm.types.Clear();
            AssetBundle.loaded.Clear();
            AudioListener.volume = 1f;
        }
    }

    /// <summary>
    /// The placeholder text form of prefabs and bundles: "path: Type Type [tag=T] [inactive] [pos=x,y,z]
    /// [shader=NAME] [Type.field=path]" lines (the field set to the part at that path), parents first;
    /// bundles hold "[asset NAME]" sections and/or a "[manifest]" section of "bundle: dep dep" lines.
    /// </summary>
    internal static class PlaceholderForm
    {
        internal static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        static IEnumerable<string> Lines(string text) =>
            text.Replace("\r", "").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"));

        /// <summary>Builds one asset tree from its lines; the root is named assetName when given.</summary>
        internal static GameObject Build(IEnumerable<string> lines, string assetName)
        {
            var byPath = new Dictionary<string, GameObject>();
            var inactive = new List<GameObject>();
            var refs = new List<(Component c, FieldInfo f, string path)>();
            GameObject root = null;
            using (Object.BuildingAssets())
            {
                foreach (string line in lines)
                {
                    int colon = line.IndexOf(':');
                    string path = (colon < 0 ? line : line.Substring(0, colon)).Trim().Trim('/');
                    string[] words = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    int slash = path.LastIndexOf('/');
                    var go = new GameObject(slash < 0 ? path : path.Substring(slash + 1));
                    if (root == null) root = go;
                    else
                    {
                        if (slash < 0 || !byPath.TryGetValue(path.Substring(0, slash), out GameObject parent))
                            throw new InvalidDataException("placeholder: no parent line for '" + path + "'");
                        go.transform.SetParent(parent.transform, false);
                    }
                    byPath[path] = go;
                    foreach (string w in words)
                    {
                        if (w == "inactive") inactive.Add(go);
                        else if (w.StartsWith("tag=")) go.tag = w.Substring(4);
                        else if (w.StartsWith("pos=")) { float[] p = w.Substring(4).Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray(); go.transform.localPosition = new Vector3(p[0], p[1], p[2]); }
                        else if (w.StartsWith("shader=")) go.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find(w.Substring(7))) { name = w.Substring(7) };
                        else if (w == "texture") go.GetComponent<Renderer>().sharedMaterial.mainTexture = new Texture2D(1, 1) { name = go.name };
                        else if (w.Contains('='))
                        {
                            int eq = w.IndexOf('='), dot = w.LastIndexOf('.', eq);
                            Component c = go.GetComponent(w.Substring(0, dot));
                            refs.Add((c, c.GetType().GetField(w.Substring(dot + 1, eq - dot - 1)), w.Substring(eq + 1)));
                        }
                        else if (w != "Transform") go.AddComponent(FindType(w));
                    }
                }
                if (root == null) return null;
                foreach (var (c, f, p) in refs)
                    f.SetValue(c, byPath.TryGetValue(p, out GameObject part) ? part : throw new InvalidDataException("placeholder: no part '" + p + "'"));
                if (assetName != null) root.name = assetName;
                foreach (var go in inactive) go.SetActive(false);
            }
            return root;
        }

        internal static GameObject BuildPrefab(string text, string assetName) => Build(Lines(text), assetName);

        /// <summary>Reads a bundle file: its assets in file order (the manifest under "AssetBundleManifest").</summary>
        internal static List<KeyValuePair<string, Object>> ParseBundle(string text)
        {
            var result = new List<KeyValuePair<string, Object>>();
            string section = null, name = null;
            var body = new List<string>();
            void Flush()
            {
                if (section == "manifest")
                {
                    var m = new AssetBundleManifest { name = "AssetBundleManifest" };
                    foreach (string l in body)
                    {
                        int c = l.IndexOf(':');
                        string bundle = (c < 0 ? l : l.Substring(0, c)).Trim();
                        m.deps[bundle] = c < 0 ? new string[0] : l.Substring(c + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    result.Add(new KeyValuePair<string, Object>("AssetBundleManifest", m));
                }
                else if (body.Count > 0)
                {
                    var go = Build(body, name);
                    result.Add(new KeyValuePair<string, Object>(go.name, go));
                }
                body.Clear();
            }
            foreach (string line in Lines(text))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    Flush();
                    string head = line.Substring(1, line.Length - 2).Trim();
                    if (head == "manifest") { section = "manifest"; name = null; }
                    else if (head.StartsWith("asset ")) { section = "asset"; name = head.Substring(6).Trim(); }
                    else throw new InvalidDataException("placeholder: unknown section [" + head + "]");
                }
                else body.Add(line);
            }
            Flush();
            return result;
        }

        /// <summary>A component type by simple (or full) name: UnityEngine first, then Plugins, Assembly-CSharp, any other.</summary>
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            var asms = new List<Assembly> { typeof(GameObject).Assembly };
            foreach (string an in new[] { "Plugins", "Assembly-CSharp" })
                try { asms.Add(Assembly.Load(an)); } catch (Exception) { }
            asms.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (var a in asms.Distinct())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
                if (t != null) return types[name] = t;
            }
            throw new InvalidDataException("placeholder: unknown component type '" + name + "'");
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>
        /// Only files with these five extensions are found by Load and LoadAll, whereas Unity loads
        /// any asset type imported under a Resources folder.
        /// </summary>
        static readonly string[] exts = { ".prefab", ".png", ".wav", ".txt", ".bytes" };

        static Type Produces(string ext, Type asked)
        {
            switch (ext)
            {
                case ".prefab": return typeof(GameObject);
                case ".png": return asked == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
                case ".wav": return typeof(AudioClip);
                default: return typeof(TextAsset);
            }
        }

        /// <summary>Finds a file or folder under the Resources folder, matching names case-insensitively as Unity does.</summary>
        static string Resolve(string rel)
        {
            string cur = Host.ResourcesPath;
            foreach (string part in rel.Replace('\\', '/').Split('/').Where(p => p.Length > 0))
            {
                if (!Directory.Exists(cur)) return null;
                string exact = Path.Combine(cur, part);
                if (File.Exists(exact) || Directory.Exists(exact)) { cur = exact; continue; }
                cur = Directory.EnumerateFileSystemEntries(cur).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
                if (cur == null) return null;
            }
            return cur;
        }

        static Object LoadFile(string file, Type type)
        {
            string key = Path.GetFullPath(file).ToLowerInvariant() + "|" + type.Name;
            if (cache.TryGetValue(key, out Object o) && o != null) return o;
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(GameObject)) o = PlaceholderForm.BuildPrefab(File.ReadAllText(file), name);
            else if (type == typeof(AudioClip)) o = AudioClip.FromWav(name, File.ReadAllBytes(file));
            else if (type == typeof(TextAsset)) o = new TextAsset(File.ReadAllBytes(file)) { name = name };
            else if (type == typeof(Texture2D))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(File.ReadAllBytes(file));
                tex.name = name;
                o = tex;
            }
            else
            {
                var tex = (Texture2D)LoadFile(file, typeof(Texture2D));
                o = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                o.name = name;
            }
            cache[key] = o;
            return o;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type asked = systemTypeInstance ?? typeof(Object);
            foreach (string ext in exts)
            {
                Type made = Produces(ext, asked);
                if (!asked.IsAssignableFrom(made)) continue;
                string file = Resolve(path + ext);
                if (file != null && File.Exists(file)) return LoadFile(file, made);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // A path that names a single asset without its extension resolves to nothing here, so
            // an empty array comes back, whereas Unity's LoadAll returns that one asset.
            string dir = Resolve(path);
            if (dir == null || !Directory.Exists(dir)) return new T[0];
            var list = new List<T>();
            foreach (string file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (!exts.Contains(ext)) continue;
                Type made = Produces(ext, typeof(T));
                if (typeof(T).IsAssignableFrom(made)) list.Add((T)LoadFile(file, made));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Completes at once and frees nothing, whereas Unity's UnloadUnusedAssets runs
        /// asynchronously and unloads assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Done();
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        /// <summary>
        /// This constructor is internal and takes bytes, whereas Unity's TextAsset also has a
        /// public constructor that takes a string.
        /// </summary>
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    /// <summary>A download or file read; the coroutine runner resumes a yielded WWW once isDone.</summary>
    public class WWW : IDisposable
    {
        static HttpClient http;
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        volatile bool done;
        volatile float prog;
        byte[] data;
        string err;
        AssetBundle bundle;
        bool bundleRead;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(5).TrimStart('/');
                if (!OperatingSystem.IsWindows()) path = "/" + path;
                try { data = File.ReadAllBytes(path); }
                catch (Exception) { err = "Couldn't open file " + path; }
                Finish();
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                if (http == null) http = new HttpClient(); // default handler: HttpClient.DefaultProxy (HTTP_PROXY)
                var client = http;
                Task.Run(() => Fetch(client));
            }
            else { err = "<url> malformed"; Finish(); }
        }

        void Finish() { prog = 1f; done = true; }

        async Task Fetch(HttpClient client)
        {
            try
            {
                using (var resp = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    long? len = resp.Content.Headers.ContentLength;
                    var ms = new MemoryStream();
                    using (var s = await resp.Content.ReadAsStreamAsync(cts.Token))
                    {
                        var buf = new byte[65536];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            if (len > 0) prog = Math.Min(0.99f, (float)ms.Length / len.Value);
                        }
                    }
                    data = ms.ToArray();
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + (resp.ReasonPhrase ?? resp.StatusCode.ToString());
                }
            }
            catch (OperationCanceledException) { err = "Aborted"; }
            catch (Exception) { err = "Cannot connect to destination host"; }
            Finish();
        }

        public string url { get; }
        public bool isDone => done;
        public float progress => prog;
        public string error => done ? err : null;
        public byte[] bytes => done ? (data ?? new byte[0]) : null;
        public string text => done && data != null ? Encoding.UTF8.GetString(data) : "";

        /// <summary>A new texture from the downloaded PNG (Unity makes a new one on each access).</summary>
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                if (done && data != null) tex.LoadImage(data);
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || bundleRead) return bundle;
                bundleRead = true;
                if (data == null || err != null) return null;
                var assets = PlaceholderForm.ParseBundle(Encoding.UTF8.GetString(data));
                string bname = Path.GetFileName(url);
                if (assets.Count > 0 && !AssetBundle.loaded.Add(bname)) Debug.LogError("The AssetBundle '" + url + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                else if (assets.Count > 0) bundle = new AssetBundle(assets) { name = bname };
                else Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a valid AssetBundle.");
                return bundle;
            }
        }

        public void Dispose() { if (!done) cts.Cancel(); }
    }

    public class AssetBundle : Object
    {
        /// <summary>Names of the bundles loaded and not yet unloaded: Unity refuses a second load of a loaded bundle.</summary>
        internal static readonly HashSet<string> loaded = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly List<KeyValuePair<string, Object>> assets;
        bool unloaded;
        internal AssetBundle(List<KeyValuePair<string, Object>> assets) { this.assets = assets; }

        public Object mainAsset => unloaded || assets.Count == 0 ? null : assets[0].Value;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            if (unloaded || name == null) return null;
            string shortName = Path.GetFileNameWithoutExtension(name.Replace('\\', '/'));
            foreach (var kv in assets)
                if ((string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase) || string.Equals(kv.Key, shortName, StringComparison.OrdinalIgnoreCase))
                    && (type ?? typeof(Object)).IsAssignableFrom(kv.Value.GetType()))
                    return kv.Value;
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (!unloaded) loaded.Remove(name);
            unloaded = true;
            if (unloadAllLoadedObjects)
                foreach (var kv in assets) Object.DestroyImmediate(kv.Value, true);
        }
    }

    public class AssetBundleManifest : Object
    {
        internal readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Direct and indirect dependencies of a bundle; empty when it has none or is unknown.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Queue<string>();
            todo.Enqueue(assetBundleName);
            while (todo.Count > 0)
                if (deps.TryGetValue(todo.Dequeue(), out string[] ds))
                    foreach (string d in ds)
                        if (!all.Contains(d) && !string.Equals(d, assetBundleName, StringComparison.OrdinalIgnoreCase)) { all.Add(d); todo.Enqueue(d); }
            return all.ToArray();
        }
    }

    public class AudioClip : Object
    {
        float len;
        public float length => len;

        /// <summary>A clip whose length comes from the WAV header: data bytes / byte rate.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            var clip = new AudioClip { name = name };
            int byteRate = 0, pos = 12;
            while (pos + 8 <= wav.Length)
            {
                string id = Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (id == "fmt " && pos + 20 <= wav.Length) byteRate = BitConverter.ToInt32(wav, pos + 16);
                if (id == "data") { if (byteRate > 0) clip.len = (float)size / byteRate; break; }
                pos += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    /// <summary>Plays nothing; isPlaying is true for clip.length of game time after Play, or until Stop when looping.</summary>
    public class AudioSource : Behaviour
    {
        AudioClip clipField;
        bool playing;
        float startTime;
        public bool loop;
        public float volume = 1f;

        public AudioClip clip { get => clipField; set { clipField = value; playing = false; } }

        public bool isPlaying => playing && clipField != null && (loop || Time.time - startTime < clipField.length);

        public void Play()
        {
            if (clipField == null) return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}
