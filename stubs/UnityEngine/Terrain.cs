// Stand-in for UnityEngine.Terrain, TerrainData and RenderTexture (Unity engine): a real heightfield (normalised heights times size.y).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here, while Unity uses it for the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public sealed class TerrainData : Object
    {
        [SerializeField]
        float[,] m_heights = new float[33, 33];
        Vector3 m_size = new Vector3(1000f, 600f, 1000f);
        RenderTexture m_heightmapTexture;

        public int heightmapResolution
        {
            get => m_heights.GetLength(0);
            // Any size is kept as given here, while Unity rounds the heightmap resolution to a
            // power of two plus one.
            set
            {
                if (value != m_heights.GetLength(0))
                {
                    m_heights = new float[value, value];
                }
            }
        }

        public int heightmapWidth => heightmapResolution;
        public int heightmapHeight => heightmapResolution;
        public Vector3 size { get => m_size; set => m_size = value; }
        public Bounds bounds => new Bounds(m_size * 0.5f, m_size);
        /// <summary>
        /// The texture is made empty and is never filled from the heights, unlike Unity, whose
        /// heightmap texture holds the terrain's heights.
        /// </summary>
        public RenderTexture heightmapTexture => m_heightmapTexture ??= new RenderTexture(heightmapResolution, heightmapResolution, 0) { name = name + " Heightmap" };

        public float GetInterpolatedHeight(float x, float y)
        {
            int r = heightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * r, fy = Mathf.Clamp01(y) * r;
            int x0 = Math.Min((int)fx, r - 1), y0 = Math.Min((int)fy, r - 1);
            float tx = fx - x0, ty = fy - y0;
            float h0 = Mathf.LerpUnclamped(m_heights[y0, x0], m_heights[y0, x0 + 1], tx);
            float h1 = Mathf.LerpUnclamped(m_heights[y0 + 1, x0], m_heights[y0 + 1, x0 + 1], tx);
            return Mathf.LerpUnclamped(h0, h1, ty) * m_size.y;
        }

        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            int r = heightmapResolution - 1;
            float dx = 1f / r, dy = 1f / r;
            float hx = GetInterpolatedHeight(x + dx, y) - GetInterpolatedHeight(x - dx, y);
            float hy = GetInterpolatedHeight(x, y + dy) - GetInterpolatedHeight(x, y - dy);
            return new Vector3(-hx / (2f * dx * m_size.x), 1f, -hy / (2f * dy * m_size.z)).normalized;
        }

        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            float[,] result = new float[height, width];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    result[y, x] = m_heights[yBase + y, xBase + x];
                }
            }
            return result;
        }

        public void SetHeights(int xBase, int yBase, float[,] heights)
        {
            for (int y = 0; y < heights.GetLength(0); y++)
            {
                for (int x = 0; x < heights.GetLength(1); x++)
                {
                    m_heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
                }
            }
        }

        /// <summary>
        /// Nothing is delayed here, since this writes just as SetHeights does, so
        /// ApplyDelayedHeightmapModification has no work left to do.
        /// </summary>
        public void SetHeightsDelayLOD(int xBase, int yBase, float[,] heights) => SetHeights(xBase, yBase, heights);

        internal override Object CloneObject()
        {
            TerrainData copy = (TerrainData)base.CloneObject();
            copy.m_heights = (float[,])m_heights.Clone();
            copy.m_heightmapTexture = null;
            return copy;
        }
    }

    public sealed class Terrain : Behaviour
    {
        public enum MaterialType
        {
            BuiltInStandard,
            BuiltInLegacyDiffuse,
            BuiltInLegacySpecular,
            Custom
        }

        MaterialPropertyBlock m_splatBlock;

        public MaterialType materialType { get; set; }
        public void SetSplatMaterialPropertyBlock(MaterialPropertyBlock properties) => m_splatBlock = properties;

        public void GetSplatMaterialPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (m_splatBlock != null)
            {
                foreach (KeyValuePair<int, object> pair in m_splatBlock.m_values)
                {
                    dest.m_values[pair.Key] = pair.Value;
                }
            }
        }

        public TerrainData terrainData { get; set; }
        internal Material m_firstMaterial;
        Material m_materialTemplate;

        public Material materialTemplate
        {
            get => m_materialTemplate;
            set
            {
                m_materialTemplate = value;
                m_firstMaterial ??= value;
            }
        }

        public void ApplyDelayedHeightmapModification() { }
    }
}
