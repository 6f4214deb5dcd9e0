// Stand-in for UnityEngine's Texture, Texture2D (with its PNG encoding and decoding), Sprite,
// Screen (with a plain frame buffer), Graphics.DrawTexture and ScreenCapture.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixels are kept row by row from the bottom row up (y = 0 is the bottom), as in Unity.</summary>
    public class Texture2D : Texture
    {
        internal Color[] px;
        static Texture2D white;
        static Texture2D() { Engine.Resetting += () => white = null; }

        public Texture2D(int width, int height) { Resize(width, height); }

        internal void Resize(int w, int h)
        {
            if (w <= 0 || h <= 0) throw new ArgumentException("Texture2D size must be positive");
            width = w; height = h; px = new Color[w * h];
        }

        /// <summary>
        /// Always true here, whereas in Unity an imported texture is readable only when its import
        /// settings allow it.
        /// </summary>
        public bool isReadable => true;

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null) { white = new Texture2D(4, 4) { name = "UnityWhite" }; Array.Fill(white.px, new Color(1, 1, 1, 1)); }
                return white;
            }
        }

        // Out-of-range coordinates repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y) => px[Wrap(y, height) * width + Wrap(x, width)];
        static int Wrap(int v, int n) => ((v % n) + n) % n;

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) px[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing here because SetPixel already changes what every read sees, whereas in
        /// Unity pixel changes reach the GPU copy only after Apply.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies the screen frame's pixels in source (bottom-left origin) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Always reads Screen.frame, whereas Unity reads the active render target, which is
            // RenderTexture.active when one is set.
            Texture2D f = Screen.frame;
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx >= 0 && fy >= 0 && fx < f.width && fy < f.height && tx >= 0 && ty >= 0 && tx < width && ty < height)
                        px[ty * width + tx] = f.px[fy * f.width + fx];
                }
        }

        public byte[] EncodeToPNG() => Png.Encode(px, width, height);

        /// <summary>Decodes a PNG into this texture and takes its size; false when data is not a readable PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data decodes here, so JPG data, which Unity's LoadImage accepts, returns
            // false.
            if (!Png.Decode(data, out int w, out int h, out Color[] c)) return false;
            width = w; height = h; px = c;
            return true;
        }
    }

    static class Png
    {
        static readonly byte[] Sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        static uint Crc(byte[] b, int off, int len)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint r = 0xFFFFFFFFu;
            for (int i = off; i < off + len; i++) r = crcTable[(r ^ b[i]) & 0xFF] ^ (r >> 8);
            return r ^ 0xFFFFFFFFu;
        }

        static void U32(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static int U32(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
        static byte B(float v) => (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
            Array.Copy(data, 0, buf, 4, data.Length);
            U32(s, (uint)data.Length);
            s.Write(buf, 0, buf.Length);
            U32(s, Crc(buf, 0, buf.Length));
        }

        public static byte[] Encode(Color[] px, int w, int h)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * 4]; // filter byte 0 (None), then RGBA
                for (int y = h - 1; y >= 0; y--) // the file stores the top row first
                {
                    for (int x = 0; x < w; x++)
                    {
                        Color c = px[y * w + x];
                        int o = 1 + x * 4;
                        row[o] = B(c.r); row[o + 1] = B(c.g); row[o + 2] = B(c.b); row[o + 3] = B(c.a);
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var hdr = new MemoryStream();
            U32(hdr, (uint)w); U32(hdr, (uint)h);
            hdr.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8-bit RGBA, deflate, adaptive filtering, no interlace
            var png = new MemoryStream();
            png.Write(Sig);
            Chunk(png, "IHDR", hdr.ToArray());
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        /// <summary>Non-interlaced PNGs: grey, RGB, palette (8-bit), grey+alpha and RGBA (8 or 16-bit).</summary>
        public static bool Decode(byte[] d, out int w, out int h, out Color[] px)
        {
            w = h = 0; px = null;
            if (d == null || d.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (d[i] != Sig[i]) return false;
            int depth = 0, type = 0;
            byte[] plte = null, trns = null;
            var idat = new MemoryStream();
            try
            {
                for (int p = 8; p + 12 <= d.Length;)
                {
                    int len = U32(d, p);
                    string t = System.Text.Encoding.ASCII.GetString(d, p + 4, 4);
                    int s = p + 8;
                    if (len < 0 || s + len > d.Length) return false;
                    if (t == "IHDR")
                    {
                        w = U32(d, s); h = U32(d, s + 4); depth = d[s + 8]; type = d[s + 9];
                        if (d[s + 12] != 0) return false; // interlaced
                    }
                    else if (t == "PLTE") plte = d[s..(s + len)];
                    else if (t == "tRNS") trns = d[s..(s + len)];
                    else if (t == "IDAT") idat.Write(d, s, len);
                    else if (t == "IEND") break;
                    p = s + len + 4;
                }
                int ch = type switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (w <= 0 || h <= 0 || ch == 0 || !(depth == 8 || (depth == 16 && type != 3)) || (type == 3 && plte == null)) return false;
                int sb = depth / 8, bpp = ch * sb, stride = w * bpp;
                var data = new byte[(long)(stride + 1) * h];
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                    z.ReadExactly(data, 0, data.Length);
                px = new Color[w * h];
                var prev = new byte[stride];
                var cur = new byte[stride];
                for (int y = 0; y < h; y++)
                {
                    int o = y * (stride + 1), f = data[o];
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, v = data[o + 1 + i];
                        int pred = f switch
                        {
                            0 => 0, 1 => a, 2 => b, 3 => (a + b) / 2,
                            4 => Paeth(a, b, c),
                            _ => throw new InvalidDataException("bad PNG filter")
                        };
                        cur[i] = (byte)(v + pred);
                    }
                    int row = (h - 1 - y) * w; // the file's first row is the top one
                    for (int x = 0; x < w; x++)
                    {
                        int q = x * bpp;
                        float S(int k) => cur[q + k * sb] / 255f; // high byte of 16-bit samples
                        px[row + x] = type switch
                        {
                            0 => new Color(S(0), S(0), S(0), 1),
                            2 => new Color(S(0), S(1), S(2), 1),
                            4 => new Color(S(0), S(0), S(0), S(1)),
                            6 => new Color(S(0), S(1), S(2), S(3)),
                            _ => Pal(plte, trns, cur[q])
                        };
                    }
                    (prev, cur) = (cur, prev);
                }
                return true;
            }
            catch (Exception) // truncated, corrupt or oversized data
            {
                w = h = 0; px = null;
                return false;
            }
        }

        static int Paeth(int a, int b, int c)
        {
            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        static Color Pal(byte[] plte, byte[] trns, int i) =>
            new Color(plte[i * 3] / 255f, plte[i * 3 + 1] / 255f, plte[i * 3 + 2] / 255f, trns != null && i < trns.Length ? trns[i] / 255f : 1f);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// pivot and pixelsPerUnit are ignored and not kept, whereas a Unity Sprite keeps both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public static class Screen
    {
        static int w = 1920, h = 1080;
        static Texture2D f;
        static Screen() { Engine.Resetting += () => { w = 1920; h = 1080; f = null; }; }

        /// <summary>
        /// Settable here to change the screen size, whereas in Unity Screen.width and Screen.height
        /// are read-only and change through Screen.SetResolution.
        /// </summary>
        public static int width { get => w; set => w = value; }
        public static int height { get => h; set => h = value; }

        /// <summary>The screen's frame (bottom row first): blank black at first, it keeps what is drawn into it;
        /// a new blank frame is made when the screen size changes.</summary>
        public static Texture2D frame
        {
            get
            {
                if (f == null || f.width != w || f.height != h)
                {
                    f = new Texture2D(w, h) { name = "Screen" };
                    Array.Fill(f.px, new Color(0, 0, 0, 1));
                }
                return f;
            }
        }
    }

    public static class Graphics
    {
        /// <summary>Draws texture stretched (nearest pixel, alpha blended) over screenRect, whose origin is the
        /// screen's top-left as in GUI coordinates.</summary>
        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            if (!(texture is Texture2D t) || screenRect.width <= 0 || screenRect.height <= 0) return;
            Texture2D f = Screen.frame;
            int x0 = Math.Max(0, (int)Math.Floor(screenRect.xMin)), x1 = Math.Min(f.width, (int)Math.Ceiling(screenRect.xMax));
            int y0 = Math.Max(0, (int)Math.Floor(screenRect.yMin)), y1 = Math.Min(f.height, (int)Math.Ceiling(screenRect.yMax));
            for (int gy = y0; gy < y1; gy++)
            {
                float v = (screenRect.yMax - (gy + 0.5f)) / screenRect.height; // 0 at the rect's bottom
                if (v < 0 || v >= 1) continue;
                int ty = Math.Min(t.height - 1, (int)(v * t.height)), row = (f.height - 1 - gy) * f.width;
                for (int x = x0; x < x1; x++)
                {
                    float u = (x + 0.5f - screenRect.xMin) / screenRect.width;
                    if (u < 0 || u >= 1) continue;
                    Color s = t.px[ty * t.width + Math.Min(t.width - 1, (int)(u * t.width))];
                    f.px[row + x] = Over(s, f.px[row + x]);
                }
            }
        }

        internal static Color Over(Color s, Color d)
        {
            float a = s.a + d.a * (1 - s.a);
            if (a <= 0) return new Color(0, 0, 0, 0);
            float k = d.a * (1 - s.a);
            return new Color((s.r * s.a + d.r * k) / a, (s.g * s.a + d.g * k) / a, (s.b * s.a + d.b * k) / a, a);
        }
    }

    public static class ScreenCapture
    {
        static readonly List<string> pending = new List<string>();
        static ScreenCapture()
        {
            Engine.EndOfFrame += () =>
            {
                if (pending.Count == 0) return;
                byte[] png = Screen.frame.EncodeToPNG();
                foreach (string p in pending) File.WriteAllBytes(p, png);
                pending.Clear();
            };
            Engine.Resetting += pending.Clear;
        }

        /// <summary>Writes the frame as a PNG file to filename at the end of this frame.</summary>
        public static void CaptureScreenshot(string filename) => pending.Add(filename);
    }
}
