// Stand-in for Unity's lights, renderers, materials, textures, sprites and fonts (plain .NET; nothing is drawn).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine {
    public sealed class Light : Behaviour {
        public float intensity = 1f;
    }

    public class Material : Object {
    }

    public class Renderer : Component {
        Material[] mats = new Material[0];

        // One list of materials serves both names here: nothing is drawn, so no per-renderer copies are made.
        public Material[] materials {
            get { return (Material[])mats.Clone(); }
            set { mats = (Material[])value.Clone(); }
        }

        public Material[] sharedMaterials {
            get { return materials; }
            set { materials = value; }
        }
    }

    public class MeshRenderer : Renderer {
    }

    public class SkinnedMeshRenderer : Renderer {
    }

    public sealed class Font : Object {
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object {
        protected int w, h;

        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public sealed class RenderTexture : Texture {
        /// <summary>
        /// depth is ignored, as no depth buffer exists here; in Unity it sets the depth buffer's
        /// bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth) {
            w = width;
            h = height;
        }

        public static RenderTexture active { get; set; }
    }

    public sealed class Texture2D : Texture {
        readonly byte[] rgba;

        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept, whereas Unity also makes
        /// mipmap levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) {
            w = width;
            h = height;
            format = textureFormat;
            rgba = new byte[w * h * 4];
        }

        public TextureFormat format { get; }

        // Copies from the active render texture (or the screen). Nothing is drawn there, so the pixels read are opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) {
            int rw = Math.Min((int)source.width, w - destX), rh = Math.Min((int)source.height, h - destY);
            for (int y = 0; y < rh; y++)
                for (int x = 0; x < rw; x++) {
                    int i = ((destY + y) * w + destX + x) * 4;
                    rgba[i] = rgba[i + 1] = rgba[i + 2] = 0;
                    rgba[i + 3] = 255;
                }
        }

        // The pixels live only in memory here, so there is nothing to upload.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) {
        }

        public byte[] EncodeToPNG() {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--) {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) raw.Write(rgba, (y * w + x) * 4, bpp);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, w);
            BigEndian(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(bpp == 3 ? 2 : 6);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data) {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            BigEndian(b, 8 + data.Length, (int)Crc32.Compute(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }

        static void BigEndian(byte[] b, int at, int v) {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }
    }

    public sealed class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is dropped here; Unity stores it on the sprite and places the sprite around
        /// it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    static class Crc32 {
        static readonly uint[] table = new uint[256];

        static Crc32() {
            for (uint n = 0; n < 256; n++) {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
        }

        public static uint Compute(byte[] data, int offset, int count) {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }
    }
}
