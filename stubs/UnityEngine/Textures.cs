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

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        Array m_raw;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        /// <summary>
        /// mipChain and linear are ignored here, while Unity uses them to build mipmaps and to pick
        /// the color space.
        /// </summary>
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

        public void SetPixels(Color[] colors) => Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        /// <summary>
        /// The raw data is kept apart from the pixels given to SetPixels, while in Unity it
        /// replaces the texture's pixel data.
        /// </summary>
        public void LoadRawTextureData<T>(Unity.Collections.NativeArray<T> data) where T : struct => m_raw = data.ToArray();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        internal override Object CloneObject()
        {
            Texture2D t = (Texture2D)base.CloneObject();
            t.m_pixels = (Color[])m_pixels.Clone();
            return t;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        /// <summary>
        /// A new shader with the asked name is always returned, unlike Unity, which returns null
        /// when no shader has that name.
        /// </summary>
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
    }
}
