// Stand-in for Unity's UnityEngine.Texture, Texture2D and RenderTexture (engine stand-in; pixels in memory, EncodeToPNG writes a real PNG).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A texture whose pixels live in memory, row 0 at the bottom as in Unity.</summary>
    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly bool alpha;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            alpha = textureFormat != TextureFormat.RGB24;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        /// <summary>
        /// Copies the source rectangle of RenderTexture.active to (destX, destY) of this texture.
        /// With no active render texture it reads the screen, which the stand-in never draws: black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int tx = destX + x, ty = destY + y, fx = sx + x, fy = sy + y;
                    if (tx < 0 || ty < 0 || tx >= width || ty >= height) continue;
                    Color c = Color.black;
                    if (rt != null && fx >= 0 && fy >= 0 && fx < rt.width && fy < rt.height) c = rt.pixels[fy * rt.width + fx];
                    pixels[ty * width + tx] = c;
                }
        }

        /// <summary>Would upload the pixels to the GPU; the stand-in keeps them in memory only.</summary>
        public void Apply() { }

        /// <summary>A PNG of the pixels: 8-bit RGB (RGB24) or RGBA, top row first.</summary>
        public byte[] EncodeToPNG()
        {
            int channels = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * channels];
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0; // filter: none
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = pixels[y * width + x];
                        int o = 1 + x * channels;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b;
                        if (alpha) row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;                       // bits per channel
            header[9] = (byte)(alpha ? 6 : 2);   // colour type: RGBA or RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BigEndian(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            System.Array.Copy(data, 0, buf, 8, data.Length);
            BigEndian(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length));
            s.Write(buf, 0, buf.Length);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint[] crcTable;

        /// <summary>The CRC-32 PNG uses (reflected polynomial 0xEDB88320) over chunk type and data.</summary>
        static uint Crc32(byte[] b, int start, int count)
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
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    /// <summary>A render target: a camera's Render fills its pixels, Texture2D.ReadPixels reads them.</summary>
    public class RenderTexture : Texture
    {
        internal readonly Color[] pixels;

        /// <summary>The render texture ReadPixels reads from; null means the screen.</summary>
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }
}
