// Stand-in for the game engine's graphics: textures that hold pixels and encode real PNG files,
// sprites, renderers that only keep their settings, and an orthographic camera. Nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }

    public class Texture2D : Object
    {
        public readonly int width, height;
        readonly TextureFormat format;
        readonly Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public void Apply() { }

        /// <summary>Copies the rectangle of the active render texture (all its colour) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var color = RenderTexture.active == null ? Color.black : RenderTexture.active.color;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, color);
        }

        public byte[] EncodeToPNG()
        {
            int channels = format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new byte[height * (width * channels + 1)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    raw[i++] = Byte(c.r);
                    raw[i++] = Byte(c.g);
                    raw[i++] = Byte(c.b);
                    if (channels == 4) raw[i++] = Byte(c.a);
                }
            }
            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Fastest, true)) zlib.Write(raw, 0, raw.Length);
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(channels == 3 ? 2 : 6);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) { return (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255); }

        static void BigEndian(byte[] buffer, int at, uint value)
        {
            for (int k = 0; k < 4; k++) buffer[at + k] = (byte)(value >> (24 - 8 * k));
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            var chunk = new byte[body.Length + 12];
            BigEndian(chunk, 0, (uint)body.Length);
            for (int k = 0; k < 4; k++) chunk[4 + k] = (byte)type[k];
            body.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int k = 4; k < chunk.Length - 4; k++)
            {
                crc ^= chunk[k];
                for (int bit = 0; bit < 8; bit++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(chunk, chunk.Length - 4, ~crc);
            png.Write(chunk);
        }
    }

    /// <summary>A camera's target: it holds the one colour that the camera clears it to.</summary>
    public class RenderTexture : Object
    {
        public static RenderTexture active;
        public readonly int width, height;
        internal Color color = Color.black;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's lower left corner, as the engine gives it.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class BoxCollider2D : Behaviour { }

    public class Material : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Orthographic; the screen is Screen.width x Screen.height pixels, 2 x orthographicSize units high.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.30f, 0.47f);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get { return Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(c => c.enabled); }
        }

        float UnitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }

        /// <summary>Clears the target texture to the background colour; no object is drawn.</summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.color = backgroundColor;
        }
    }
}
