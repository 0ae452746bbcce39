// Stand-in for UnityEngine.Renderer, MeshRenderer, MeshFilter, Graphics, ComputeShader, Gizmos and quality settings (Unity engine): state only, nothing drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_sharedMaterials = new Material[0];
        internal Material m_firstMaterial;
        bool m_instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only enabled and active; Unity's isVisible means some camera currently sees the
        /// renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null;
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_sharedMaterials.Clone();
            set
            {
                m_sharedMaterials = (Material[])value.Clone();
                m_firstMaterial ??= sharedMaterial;
            }
        }

        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { sharedMaterial = value; m_instanced = false; }
        }

        void Instance()
        {
            if (m_instanced)
            {
                return;
            }
            m_instanced = true;
            for (int i = 0; i < m_sharedMaterials.Length; i++)
            {
                if (m_sharedMaterials[i] != null)
                {
                    m_sharedMaterials[i] = new Material(m_sharedMaterials[i]) { name = m_sharedMaterials[i].name + " (Instance)" };
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;
        bool m_instanced;

        public Mesh sharedMesh { get => m_mesh; set { m_mesh = value; m_instanced = false; } }

        public Mesh mesh
        {
            get
            {
                if (!m_instanced && m_mesh != null)
                {
                    m_mesh = (Mesh)Object.Instantiate(m_mesh);
                }
                m_instanced = true;
                return m_mesh ??= new Mesh();
            }
            set
            {
                m_mesh = value;
                m_instanced = true;
            }
        }
    }

    public sealed class ComputeShader : Object
    {
        readonly Dictionary<string, int> m_kernels = new Dictionary<string, int>();
        readonly MaterialPropertyBlock m_values = new MaterialPropertyBlock();

        public int FindKernel(string name)
        {
            // Any name is accepted and numbered by first request; Unity fails for a kernel the
            // shader does not define.
            if (!m_kernels.TryGetValue(name, out int k))
            {
                k = m_kernels.Count;
                m_kernels[name] = k;
            }
            return k;
        }

        public void SetInt(string name, int val) => m_values.SetInt(name, val);
        public void SetFloat(string name, float val) => m_values.SetFloat(name, val);
        public void SetVector(string name, Vector4 val) => m_values.SetVector(name, val);
        /// <summary>
        /// The kernel index is ignored, so bindings are shared by every kernel; Unity binds buffers
        /// and textures per kernel.
        /// </summary>
        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) => m_values.SetBuffer(name, buffer);
        public void SetTexture(int kernelIndex, string name, Texture texture) => m_values.SetTexture(name, texture);

        // Runs nothing; the buffers bound to it keep the instance count it was dispatched over
        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
        {
            if (m_values.m_values.TryGetValue(Shader.PropertyToID("InstanceCount"), out object count))
            {
                foreach (ComputeBuffer buffer in m_values.m_values.Values.OfType<ComputeBuffer>())
                {
                    buffer.m_dispatchedOver = (int)(float)count;
                }
            }
        }
    }

    public static class Graphics
    {
        // The meshes asked to be drawn in the frame, by name: draw calls and instances (an indirect draw's instance
        // count is filled on the GPU: it keeps the most instances its data was gathered from)
        internal static readonly SortedDictionary<string, (int Draws, int Instances, bool Indirect)> s_drawn = new SortedDictionary<string, (int, int, bool)>();

        static void Drawn(Mesh mesh, int instances, bool indirect = false)
        {
            string name = mesh != null ? mesh.name : "null";
            s_drawn.TryGetValue(name, out var drawn);
            s_drawn[name] = (drawn.Draws + 1, indirect ? Mathf.Max(drawn.Instances, instances) : drawn.Instances + instances, drawn.Indirect || indirect);
        }

        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) => Drawn(mesh, 1);
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) => Drawn(mesh, 1);
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) => Drawn(mesh, 1);
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) => Drawn(mesh, 1);

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count = 1023, MaterialPropertyBlock properties = null,
            ShadowCastingMode castShadows = ShadowCastingMode.On, bool receiveShadows = true, int layer = 0, Camera camera = null)
        {
            Drawn(mesh, Mathf.Min(count, matrices.Length));
        }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices, MaterialPropertyBlock properties = null,
            ShadowCastingMode castShadows = ShadowCastingMode.On, bool receiveShadows = true, int layer = 0, Camera camera = null)
        {
            Drawn(mesh, matrices.Count);
        }

        public static void DrawMeshInstancedIndirect(Mesh mesh, int submeshIndex, Material material, Bounds bounds, ComputeBuffer bufferWithArgs, int argsOffset = 0,
            MaterialPropertyBlock properties = null, ShadowCastingMode castShadows = ShadowCastingMode.On, bool receiveShadows = true, int layer = 0, Camera camera = null)
        {
            Drawn(mesh, properties != null && properties.m_values.TryGetValue(Shader.PropertyToID("InstanceData"), out object data)
                && data is ComputeBuffer buffer ? buffer.m_dispatchedOver : 0, true);
        }

        /// <summary>
        /// Copies nothing; Unity would draw source into dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class GeometryUtility
    {
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes) => CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes);

        public static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
        {
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            Vector4[] eq = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
            for (int i = 0; i < 6; i++)
            {
                Vector3 n = new Vector3(eq[i].x, eq[i].y, eq[i].z);
                float len = n.magnitude;
                planes[i] = new Plane(n / len, eq[i].w / len);
            }
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        /// <summary>
        /// Only stores the index, which nothing reads; Unity applies that quality level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) => s_level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_level = index;
        static int s_level = 2;
    }

    public static class DynamicGI
    {
        /// <summary>
        /// Always true; Unity reports whether global illumination has finished converging.
        /// </summary>
        public static bool isConverged => true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
