// Stand-in for UnityEngine.Material and MaterialPropertyBlock (Unity engine): shader properties kept by name, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps shader properties in a dictionary keyed by Shader.PropertyToID and draws nothing.
    /// Material and MaterialPropertyBlock share it through a common base that Unity does not have.
    /// Copying a material copies its property values and keywords.
    /// </summary>
    public class MaterialProperties
    {
        internal Dictionary<int, object> m_values = new Dictionary<int, object>();

        T Get<T>(int id) => m_values.TryGetValue(id, out object v) && v is T t ? t : default;

        public void SetFloat(string name, float value) => m_values[Shader.PropertyToID(name)] = value;
        public void SetInt(string name, int value) => m_values[Shader.PropertyToID(name)] = (float)value;
        public void SetColor(string name, Color value) => m_values[Shader.PropertyToID(name)] = value;
        public Color GetColor(string name) => Get<Color>(Shader.PropertyToID(name));
        public void SetVector(string name, Vector4 value) => m_values[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => m_values[Shader.PropertyToID(name)] = value;
        public Texture GetTexture(string name) => Get<Texture>(Shader.PropertyToID(name));
        public void SetBuffer(string name, ComputeBuffer value) => m_values[Shader.PropertyToID(name)] = value;
    }

    public class Material : Object
    {
        internal readonly MaterialProperties m_properties = new MaterialProperties();
        readonly HashSet<string> m_keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            m_properties.m_values = new Dictionary<int, object>(source.m_properties.m_values);
            m_keywords = new HashSet<string>(source.m_keywords);
        }

        internal Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(string name, float value) => m_properties.SetFloat(name, value);
        public void SetColor(string name, Color value) => m_properties.SetColor(name, value);
        public Color GetColor(string name) => m_properties.GetColor(name);
        public void SetVector(string name, Vector4 value) => m_properties.SetVector(name, value);
        public void SetTexture(string name, Texture value) => m_properties.SetTexture(name, value);

        internal override Object CloneObject() => new Material(this);
    }

    public sealed class MaterialPropertyBlock : MaterialProperties
    {
        public void Clear() => m_values.Clear();
    }
}
