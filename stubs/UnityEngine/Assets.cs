// Stand-in for Unity's assets and rendering components (no rendering): Resources (text assets
// read from the Resources folder beside the program), Texture2D and Sprite holding size, pixels
// and bytes, a render texture that a texture is copied into, Material, Renderer, Camera, Canvas,
// colliders.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        /// <summary>The folder that ships with the main code; the host may point it elsewhere.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            foreach (var candidate in new[] { full, full + ".json", full + ".txt", full + ".png" })
            {
                if (!File.Exists(candidate)) continue;
                if (type == typeof(Texture2D) || type == typeof(Sprite))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(candidate));
                    return type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero) : tex;
                }
                return new TextAsset(File.ReadAllText(candidate)) { name = Path.GetFileNameWithoutExtension(candidate) };
            }
            return null;
        }
        /// <summary>Every component of the type, active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() { return Engine.All().SelectMany(g => g.GetComponents<T>()).ToArray(); }
        /// <summary>
        /// Frees nothing and returns an operation that is already done; Unity unloads the unused
        /// assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        // The pixels, rows counted from the bottom.
        internal Color32[] pixels;
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture that holds its pixels and the encoded bytes it was loaded from.</summary>
    public class Texture2D : Texture
    {
        public byte[] EncodedBytes { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            Resize(width, height);
        }
        private void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }
        public void SetPixels(Color[] colors)
        {
            for (int k = 0; k < pixels.Length && k < colors.Length; k++)
                SetPixel(k % width, k / width, colors[k]);
        }

        /// <summary>Reads the size from a PNG or JPEG header and keeps the bytes; false for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P')
            {
                Resize(ReadInt(data, 16), ReadInt(data, 20));
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && !(data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2))) i++;
                if (i + 9 >= data.Length) return false;
                Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
            }
            else return false;
            // Whichever header matched, only the size was read and the pixels stay as the cleared
            // array Resize made; Unity decodes the image into the pixels.
            EncodedBytes = data;
            return true;
        }
        private static int ReadInt(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public Color GetPixel(int x, int y) { var p = pixels[y * width + x]; return new Color(p.r / 255f, p.g / 255f, p.b / 255f, p.a / 255f); }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255)); }
        /// <summary>Copies a block of the active render texture's pixels.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }
        public void Apply() { }
        /// <summary>The bytes it was loaded from, else its pixels encoded by SkiaSharp.</summary>
        public byte[] EncodeToPNG()
        {
            // Loaded bytes come back as they were, even JPEG ones or after the pixels were changed
            // since; Unity encodes the current pixels as PNG.
            if (EncodedBytes != null) return EncodedBytes;
            using (var bitmap = new SkiaSharp.SKBitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var p = pixels[y * width + x];
                        bitmap.SetPixel(x, height - 1 - y, new SkiaSharp.SKColor(p.r, p.g, p.b, p.a));
                    }
                return bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? null : texture.name };
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public static RenderTexture active { get; set; }
    }

    public static class Graphics
    {
        /// <summary>Copies the texture's pixels into the render texture (of the same size).</summary>
        public static void Blit(Texture source, RenderTexture dest) { Array.Copy(source.pixels, dest.pixels, dest.pixels.Length); }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) { }
        /// <summary>
        /// The property name is ignored, so any name sets color; in Unity it sets only the named
        /// shader property.
        /// </summary>
        public void SetColor(string name, Color value) { color = value; }
    }

    public class Renderer : Component
    {
        private Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } }
    }
    public class MeshRenderer : Renderer { }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera found counts here; Unity's main camera is the first enabled one tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Draws nothing, so targetTexture keeps its pixels; Unity renders the camera's view into
        /// it.
        /// </summary>
        public void Render() { }
    }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class AudioClip : Object { }
    public static class AudioListener { public static float volume { get; set; } = 1f; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called; in Unity it turns false when a clip that does
        /// not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() { isPlaying = false; }
    }
}
