// Stand-in for UnityEngine.Texture, Texture2D, Sprite and Shader (Unity engine): pixel data and properties kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAFloat = 20,
        RFloat = 18,
        RGFloat = 19,
        RHalf = 15,
        RGBAHalf = 17
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        Array m_raw;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            m_pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, UnityEngine.Experimental.Rendering.GraphicsFormat format, UnityEngine.Experimental.Rendering.TextureCreationFlags flags)
            : this(width, height, TextureFormat.RGBAFloat, false)
        {
            graphicsFormat = format;
        }

        public TextureFormat format { get; }
        public UnityEngine.Experimental.Rendering.GraphicsFormat graphicsFormat { get; }

        public static Texture2D whiteTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4);
                Array.Fill(t.m_pixels, Color.white);
                return t;
            }
        }

        public Color GetPixel(int x, int y) => m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) => m_pixels[y * width + x] = color;
        public Color[] GetPixels() => (Color[])m_pixels.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        public void LoadRawTextureData<T>(Unity.Collections.NativeArray<T> data) where T : struct => m_raw = data.ToArray();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Reinitialize(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color[width * height];
            return true;
        }

        internal override Object CloneObject()
        {
            Texture2D t = (Texture2D)base.CloneObject();
            t.m_pixels = (Color[])m_pixels.Clone();
            return t;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalFloat(int nameID, float value) => s_globals[nameID] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int nameID, Vector4 value) => s_globals[nameID] = value;
        public static void SetGlobalColor(string name, Color value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int nameID, Texture value) => s_globals[nameID] = value;
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => s_globals[PropertyToID(name)] = value;
        public static float GetGlobalFloat(string name) => s_globals.TryGetValue(PropertyToID(name), out object v) && v is float f ? f : 0f;
    }
}
