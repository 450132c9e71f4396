// Stand-in for Unity's textures, PNG codec, sprites, materials, shaders, renderers, Animator, ParticleSystem and GL.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>Pixels kept in memory, row 0 at the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        int w, h;
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            w = width; h = height; this.format = format;
            pixels = new Color[w * h];
        }

        public override int width { get => w; set { } }
        public override int height { get => h; set { } }

        bool HasAlpha => format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
        Color Store(Color c) => HasAlpha ? c : new Color(c.r, c.g, c.b, 1f);

        int Wrap(int v, int n) => wrapMode == TextureWrapMode.Clamp ? Math.Max(0, Math.Min(n - 1, v)) : ((v % n) + n) % n;

        public Color GetPixel(int x, int y) => w == 0 || h == 0 ? new Color(0, 0, 0, 0) : pixels[Wrap(y, h) * w + Wrap(x, w)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = Store(color);
        }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture");
            for (int i = 0; i < colors.Length; i++) pixels[i] = Store(colors[i]);
        }

        /// <summary>
        /// Unity's Apply uploads the pixels to the GPU, and with makeNoLongerReadable set it makes
        /// later pixel reads fail; here the pixels live only in memory, so both overloads do
        /// nothing and the texture stays readable.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        public bool Resize(int width, int height)
        {
            // Unity leaves the pixel contents undefined after a resize; here they are reset to
            // transparent black (0,0,0,0), and the format stays as it was.
            w = width; h = height; pixels = new Color[w * h];
            return true;
        }

        /// <summary>Reads the blank screen frame (Screen.width x Screen.height, opaque black) into the texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            for (int y = 0; y < sh; y++)
                for (int x = 0; x < sw; x++)
                    if (sx + x >= 0 && sy + y >= 0 && sx + x < Screen.width && sy + y < Screen.height)
                        SetPixel(destX + x, destY + y, new Color(0, 0, 0, 1));
        }

        public byte[] EncodeToPNG() => Png.Encode(w, h, pixels, HasAlpha);

        /// <summary>Replaces size and pixels with a decoded PNG (8-bit gray/RGB/RGBA, non-interlaced).</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also reads JPG data; here only PNG is decoded, and any other bytes
            // return false with size, pixels and format left untouched.
            if (!Png.Decode(data, out int dw, out int dh, out Color[] px, out bool alpha)) return false;
            w = dw; h = dh; pixels = px;
            format = alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            return true;
        }
    }

    internal static class Png
    {
        static readonly uint[] crcTable = MakeTable();
        static uint[] MakeTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] a, int off, int len)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = off; i < off + len; i++) c = crcTable[(c ^ a[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void BE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static int BE(byte[] a, int i) => (a[i] << 24) | (a[i + 1] << 16) | (a[i + 2] << 8) | a[i + 3];
        static byte B(float v) => (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 0);
            Array.Copy(data, 0, buf, 4, data.Length);
            BE(s, (uint)data.Length);
            s.Write(buf, 0, buf.Length);
            BE(s, Crc(buf, 0, buf.Length));
        }

        internal static byte[] Encode(int w, int h, Color[] px, bool alpha)
        {
            int ch = alpha ? 4 : 3;
            var raw = new byte[h * (1 + w * ch)];
            int p = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    raw[p++] = B(c.r); raw[p++] = B(c.g); raw[p++] = B(c.b);
                    if (alpha) raw[p++] = B(c.a);
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var ihdr = new MemoryStream();
            BE(ihdr, (uint)w); BE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(o, "IHDR", ihdr.ToArray());
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        internal static bool Decode(byte[] d, out int w, out int h, out Color[] px, out bool alpha)
        {
            w = h = 0; px = null; alpha = false;
            if (d == null || d.Length < 8 || d[0] != 137 || d[1] != 80 || d[2] != 78 || d[3] != 71) return false;
            int colorType = -1, pos = 8;
            var idat = new MemoryStream();
            while (pos + 8 <= d.Length)
            {
                int len = BE(d, pos);
                string type = Encoding.ASCII.GetString(d, pos + 4, 4);
                if (len < 0 || pos + 12 + len > d.Length) return false;
                if (type == "IHDR")
                {
                    w = BE(d, pos + 8); h = BE(d, pos + 12);
                    colorType = d[pos + 17];
                    if (d[pos + 16] != 8 || d[pos + 20] != 0) return false;
                }
                else if (type == "IDAT") idat.Write(d, pos + 8, len);
                else if (type == "IEND") break;
                pos += 12 + len;
            }
            int ch = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (ch == 0 || w <= 0 || h <= 0) return false;
            var raw = new MemoryStream();
            idat.Position = 0;
            try { using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw); }
            catch (InvalidDataException) { return false; }
            byte[] r = raw.ToArray();
            int stride = w * ch;
            if (r.Length < h * (stride + 1)) return false;
            var prev = new byte[stride];
            var cur = new byte[stride];
            px = new Color[w * h];
            alpha = colorType == 4 || colorType == 6;
            for (int row = 0; row < h; row++)
            {
                int f = r[row * (stride + 1)];
                Array.Copy(r, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? cur[i - ch] : 0, b = prev[i], c = i >= ch ? prev[i - ch] : 0;
                    int pred = f == 1 ? a : f == 2 ? b : f == 3 ? (a + b) / 2 : f == 4 ? Paeth(a, b, c) : 0;
                    cur[i] = (byte)(cur[i] + pred);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int i = x * ch;
                    float g = cur[i] / 255f;
                    px[y * w + x] = ch == 1 ? new Color(g, g, g, 1) : ch == 2 ? new Color(g, g, g, cur[i + 1] / 255f)
                        : new Color(cur[i] / 255f, cur[i + 1] / 255f, cur[i + 2] / 255f, ch == 4 ? cur[i + 3] / 255f : 1f);
                }
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>Any name gives a shader of that name (the same object each time).</summary>
        public static Shader Find(string name)
        {
            // Unity gives null for a name whose shader is not in the build; here a lookup never
            // fails, so a check for a missing shader never finds one.
            if (!found.TryGetValue(name, out Shader s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Shader and property values; nothing is drawn.</summary>
    public class Material : Object
    {
        internal Renderer owner;
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader;
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }

        object Get(string n) => props.TryGetValue(n, out object v) ? v : null;

        public Texture mainTexture { get => Get("_MainTex") as Texture; set => props["_MainTex"] = value; }
        public void SetMatrix(string name, Matrix4x4 value) => props[name] = value;
        public Matrix4x4 GetMatrix(string name) => Get(name) is Matrix4x4 m ? m : Matrix4x4.identity;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public Vector4 GetVector(string name) => Get(name) is Vector4 v ? v : new Vector4(0, 0, 0, 0);
    }

    /// <summary>Keeps enabled and its materials; reading material/materials makes this renderer's own instances, as Unity does.</summary>
    public class Renderer : Component
    {
        bool enabledField = true;
        Material[] shared;

        public bool enabled { get => enabledField; set => enabledField = value; }

        Material[] Shared => shared ?? (shared = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } });

        Material Own(int i)
        {
            var s = Shared;
            if (s[i] != null && s[i].owner != this)
                s[i] = new Material(s[i]) { name = s[i].name + " (Instance)", owner = this };
            return s[i];
        }

        public Material sharedMaterial { get => Shared.Length > 0 ? Shared[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])Shared.Clone(); set => shared = (Material[])value.Clone(); }

        public Material material
        {
            get => Shared.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < Shared.Length; i++) Own(i);
                return (Material[])Shared.Clone();
            }
            set => sharedMaterials = value;
        }

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state, float time) { this.state = state; normalizedTime = time; }

        /// <summary>Seconds spent in the state (each state lasts one second).</summary>
        public float normalizedTime { get; }
        public float length => 1f;
        public bool IsName(string name) => name == state || name == "Base Layer." + state;
    }

    /// <summary>No clips or controller: states last one second; Play/CrossFade switch at once; parameters are only kept.</summary>
    public class Animator : Behaviour
    {
        string state = "New State";
        float stateStart = float.NaN; // set when first seen live
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        internal float Start() { if (float.IsNaN(stateStart)) stateStart = Time.time; return stateStart; }

        void Switch(string stateName, float normalizedTime)
        {
            bool keep = stateName == state && float.IsNegativeInfinity(normalizedTime) && !float.IsNaN(stateStart);
            if (keep) return;
            state = stateName;
            stateStart = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Switch(stateName, normalizedTime);
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Switch(stateName, normalizedTime);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, Time.time - Start());

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        /// <summary>
        /// A trigger stays set here until ResetTrigger, whereas in Unity a transition that uses it
        /// clears it; names that were never declared are simply stored here, where Unity warns that
        /// the parameter does not exist.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
    }

    /// <summary>Keeps its values; emits nothing.</summary>
    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;
    }

    /// <summary>
    /// GetGPUProjectionMatrix ignores renderIntoTexture and returns the matrix unchanged; Unity
    /// adjusts it for Direct3D-style graphics APIs (depth range, and a Y flip when rendering into a
    /// texture).
    /// </summary>
    public static class GL
    {
        /// <summary>OpenGL-style convention: the projection matrix is used as it is.</summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }
}
