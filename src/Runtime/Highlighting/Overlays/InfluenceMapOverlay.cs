/*
 * Feeds a terrain shader an influence-map texture, its min and max values, the terrain bounds, an
 * opacity and a 16x1 colour lookup sampled from a Gradient. The lookup texture and colour array
 * are allocated once in the constructor. Each OnBeforeRender call resamples the gradient into them
 * and binds everything by shader property name on the given block.
 */
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using System;
using UnityEngine;

public class InfluenceMapOverlay : ITerrainOverlay
{
    private const int GradientSampleCount = 16;

    public Material Material
    {
        get
        {
            return m_material;
        }
    }

    private IInfluenceMapValue  m_influenceMap;
    private Material            m_material;
    private Gradient            m_gradient;
    private float               m_min;
    private float               m_max;
    private Texture2D           m_gradientTexture;
    private Color[]             m_colorArray;

    public InfluenceMapOverlay(Material material, IInfluenceMapValue map, Gradient gradient, float min, float max)
    {
        m_material          = material;
        m_influenceMap      = map;
        m_gradient          = gradient;
        m_min               = min;
        m_max               = max;
        m_colorArray        = new Color[GradientSampleCount];
        
        // The texture is one row with no mipmaps. Clamp wrapping makes lookups past either end
        // reuse the first or last colour.
        m_gradientTexture   = new Texture2D(GradientSampleCount, 1, TextureFormat.RGBA32, false);
        m_gradientTexture.wrapMode = TextureWrapMode.Clamp;
    }

    public void OnBeforeRender(MaterialPropertyBlock propertyBlock, float opacity)
    {
        m_influenceMap.SyncTexture();
        propertyBlock.SetFloat("Opacity", opacity);

        propertyBlock.SetVector("TerrainMin", World.Terrain.Bounds.Min);
        propertyBlock.SetVector("TerrainMax", World.Terrain.Bounds.Max);

        propertyBlock.SetTexture("Texture", m_influenceMap.Texture);
        propertyBlock.SetFloat("MinValue", m_min);
        propertyBlock.SetFloat("MaxValue", m_max);

        for (int i = 0; i < GradientSampleCount; ++i)
        {
            // Samples run from 0 to 1 inclusive: i = 0 gives 0, i = 5 gives 5/15 ≈ 0.333, and i =
            // 15 gives 1.
            float value = i / (float)(GradientSampleCount - 1);
            m_colorArray[i] = m_gradient.Evaluate(value);
        }
        // Apply uploads the refilled pixels to the GPU. The gradient is resampled on every call,
        // so edits to it show on the next render.
        m_gradientTexture.SetPixels(m_colorArray);
        m_gradientTexture.Apply();

        propertyBlock.SetTexture("GradientTexture", m_gradientTexture);
    }

    [Serializable]
    public class ColorScheme
    {
        public bool UseNeutralValue;
        public Color ColorMin;
        public Color ColorMax;
    }
}
