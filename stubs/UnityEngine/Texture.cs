// Stand-in for the Unity engine: textures hold RGBA pixels (PNG encode and decode for real), sprites over them, materials and the audio mixer hold what is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its pixels as a Color32 array that EncodeToPNG and LoadImage pass through
    /// the Png helper. It writes 8-bit RGBA rows flipped to PNG's top-down order and reads them
    /// back the same way. Sprites, shaders, materials and the mixer only store what they are given.
    /// </summary>
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, RGBAFloat = 20 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// Pixels are always stored as Color32 whatever the format, and mipChain is ignored, so no
        /// mipmaps exist.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
            this.format = format;
        }

        public TextureFormat format { get; private set; }

        public bool Resize(int w, int h)
        {
            base.width = w; base.height = h;
            _pixels = new Color32[Math.Max(0, w * h)];
            return true;
        }

        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = c; }
        /// <summary>
        /// Does nothing here, since there is no GPU copy; in Unity it uploads the changed pixels.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies the pixels of the active render texture (the screen is blank: transparent pixels).</summary>
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, false);

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    Color c = src != null ? src.GetPixel((int)source.x + x, (int)source.y + y) : Color.clear;
                    SetPixel(destX + x, destY + y, c);
                }
        }

        public byte[] EncodeToPNG() => Png.Encode(width, height, _pixels);

        public bool LoadImage(byte[] data) => LoadImage(data, false);

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (!Png.TryDecode(data, out int w, out int h, out var px))
            {
                Resize(8, 8);
                for (int i = 0; i < _pixels.Length; i++) _pixels[i] = new Color32(255, 0, 255, 255);
                return false;
            }
            base.width = w; base.height = h; _pixels = px;
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        internal Color32[] pixels;
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; pixels = new Color32[width * height]; }
        internal Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? (Color)pixels[y * width + x] : Color.clear;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// Centred on zero whatever the pivot, while Unity's sprite bounds are offset by the pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };

        /// <summary>A blank named sprite: the placeholder for missing art.</summary>
        public static Sprite Placeholder(string name)
        {
            var s = Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 16f);
            s.name = name;
            s.texture.name = name;
            return s;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Holds the shader and the properties the code sets, and returns them.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source._props) _props[kv.Key] = kv.Value; }
    }

    /// <summary>PNG with 8-bit RGBA (and RGB, grey, grey+alpha on read), zlib through System.IO.Compression.</summary>
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public static byte[] Encode(int w, int h, Color32[] px)
        {
            using var ms = new MemoryStream();
            ms.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)w); WriteBE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var raw = new byte[h * (1 + w * 4)];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++)
                {
                    var c = px[y * w + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            using (var z = new MemoryStream())
            {
                using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
                Chunk(ms, "IDAT", z.ToArray());
            }
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public static bool TryDecode(byte[] data, out int w, out int h, out Color32[] px)
        {
            w = h = 0; px = null;
            if (data == null || data.Length < 8 || !data.Take(8).SequenceEqual(Signature)) return false;
            int pos = 8, bitDepth = 0, colorType = 0;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (int)ReadBE(data, pos);
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (start + len > data.Length) return false;
                if (type == "IHDR") { w = (int)ReadBE(data, start); h = (int)ReadBE(data, start + 4); bitDepth = data[start + 8]; colorType = data[start + 9]; }
                else if (type == "IDAT") idat.Write(data, start, len);
                else if (type == "IEND") break;
                pos = start + len + 4;
            }
            int channels = colorType switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
            // Palette images and bit depths other than 8 are refused, so LoadImage fails on some
            // PNGs that Unity reads.
            if (bitDepth != 8 || channels == 0 || w <= 0 || h <= 0) return false;
            byte[] raw;
            try
            {
                idat.Position = 0;
                using var zs = new ZLibStream(idat, CompressionMode.Decompress);
                using var outMs = new MemoryStream();
                zs.CopyTo(outMs);
                raw = outMs.ToArray();
            }
            catch (InvalidDataException) { return false; }
            int stride = w * channels;
            if (raw.Length < h * (stride + 1)) return false;
            var prev = new byte[stride];
            var cur = new byte[stride];
            px = new Color32[w * h];
            for (int row = 0; row < h; row++)
            {
                int f = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                    cur[i] = (byte)(cur[i] + p);
                }
                int y = h - 1 - row;
                for (int x = 0; x < w; x++)
                {
                    int k = x * channels;
                    px[y * w + x] = channels switch
                    {
                        1 => new Color32(cur[k], cur[k], cur[k], 255),
                        2 => new Color32(cur[k], cur[k], cur[k], cur[k + 1]),
                        3 => new Color32(cur[k], cur[k + 1], cur[k + 2], 255),
                        _ => new Color32(cur[k], cur[k + 1], cur[k + 2], cur[k + 3]),
                    };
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

        static void Chunk(Stream s, string type, byte[] body)
        {
            var len = new byte[4]; WriteBE(len, 0, (uint)body.Length);
            s.Write(len, 0, 4);
            var tb = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(tb, 0, 4);
            s.Write(body, 0, body.Length);
            var crc = new byte[4]; WriteBE(crc, 0, Crc(tb.Concat(body)));
            s.Write(crc, 0, 4);
        }

        static uint[] _table;
        static uint Crc(IEnumerable<byte> bytes)
        {
            if (_table == null)
            {
                _table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    _table[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            foreach (var b in bytes) crc = _table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static uint ReadBE(byte[] b, int o) => (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the exposed parameters that are set.</summary>
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> _values = new System.Collections.Generic.Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted, and GetFloat reads only what was set, where Unity returns false
        /// for a parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value) { _values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}

namespace UnityEngine
{
    /// <summary>A text file asset: the host makes it from the file's text.</summary>
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }
}
