/*
 * Renders a slope's overlay mesh with a material whose shader reads the runtime terrain heightmap,
 * and switches that material between color modes. The modes are one flat global color, per-point
 * rating display and density display. Create builds a child object under the slope's component and
 * adds a mesh renderer and this component. Initialise then fetches the renderer, the filter and
 * the material, and fills in the heightmap parameters. Each Show method enables the renderer and
 * rewrites the mode flags together with the heightmap parameters, while Hide only disables the
 * renderer. SetMesh supplies the geometry separately.
 */
using DORBEDEX.Unity;
using UnityEngine;

public class SlopeOverlayComponent : MonoBehaviour
{
    public float Width = 1f;
    public float VerticalOffset = 0.5f;

    private Slope m_slope;
    private Material m_material;
    private Mesh m_mesh;
    private MeshRenderer m_meshRenderer;
    private MeshFilter m_meshFilter;

    public static SlopeOverlayComponent Create(Slope slope, Material overlayMaterial)
    {
        var builder = new GameObjectBuilder("Overlay", slope.SlopeComponent.gameObject) { GameObject = { transform = { position = Vector3.zero } } };
        builder.AddMeshRenderer(null, overlayMaterial);
        var component = builder.AddComponent<SlopeOverlayComponent>(cmp => {cmp.Initialise(slope, overlayMaterial);});
        component.Initialise(slope, overlayMaterial);
        return component;
    }

    public void Initialise(Slope slope, Material material)
    {
        m_slope = slope;
        m_meshRenderer = GetComponent<MeshRenderer>();
        m_meshFilter = GetComponent<MeshFilter>(); 
        m_meshRenderer.material = material;
        
        // Half the original terrain's x and z size, negated for _HeightmapMin, so the heightmap
        // bounds passed to the shader form a rectangle centered on the origin. For example, a 1000
        // by 1000 terrain maps to -500..500 on both axes.
        Vector4 globalHeightmapSize = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f, 0, 0);
        float globalHeightmapVerticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
        m_material = m_meshRenderer.material;

        // Starts in global-color mode with the Flat rating color until a Show method picks another
        // mode.
        m_material.SetFloat("_UseGlobalColor", 1);
        m_material.SetColor("_GlobalColor", Game.Data.SlopeData.RatingColors[SlopeRating.Flat]);
        // The texture comes from RuntimeHeightmap, while the size and vertical scale computed
        // above come from OriginalHeightmap.
        m_material.SetTexture("_Heightmap", (World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture));
        m_material.SetVector("_HeightmapMin", -globalHeightmapSize);
        m_material.SetVector("_HeightmapMax", globalHeightmapSize);
        m_material.SetFloat("_HeightmapVerticalScale", globalHeightmapVerticalScale);

        UpdateData();
    }


    public void SetMesh(Mesh mesh)
    {
        m_mesh = mesh;
        m_meshFilter.sharedMesh = m_mesh;
    }

    /// <summary>
    /// Does nothing until the slope has a control curve. Otherwise it pushes the curve length and
    /// re-sends the heightmap texture, bounds and vertical scale so the material matches the
    /// current curve and terrain.
    /// </summary>
    public void UpdateData()
    {
        if (m_slope.ControlCurve == null)
        {
            return;
        }
        
        Vector4 globalHeightmapSize = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f, 0, 0);
        float globalHeightmapVerticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
        
        m_material.SetFloat("_Width", 4);
        m_material.SetFloat("_Length", m_slope.ControlCurve.Length);
        m_material.SetTexture("_Heightmap", (World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture));
        m_material.SetVector("_HeightmapMin", -globalHeightmapSize);
        m_material.SetVector("_HeightmapMax", globalHeightmapSize);
        m_material.SetFloat("_HeightmapVerticalScale", globalHeightmapVerticalScale);
    }

    public void Hide()
    {
        m_meshRenderer.enabled = false;
    }

    /// <summary>
    /// The renderer is enabled even when GameplayData is null, in which case the material keeps
    /// whatever mode it had before.
    /// </summary>
    public void ShowLocalRating()
    {
        m_meshRenderer.enabled = true;
        
        if (m_slope.GameplayData == null)
        {
            return;
        }

        Vector4 globalHeightmapSize = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f, 0, 0);
        float globalHeightmapVerticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
        
        m_material.SetFloat("_UseGlobalColor", 0);
        m_material.SetFloat("_UseDensity", 0);
        m_material.SetTexture("_Heightmap", (World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture));
        m_material.SetVector("_HeightmapMin", -globalHeightmapSize);
        m_material.SetVector("_HeightmapMax", globalHeightmapSize);
        m_material.SetFloat("_HeightmapVerticalScale", globalHeightmapVerticalScale);
    }

    /// <summary>
    /// Colors the whole overlay with the color of the slope's selected rating. The RatingColors
    /// lookup throws if that rating has no entry.
    /// </summary>
    public void ShowGlobalRating()
    {
        m_meshRenderer.enabled = true;

        if (m_slope.GameplayData == null)
        {
            return;
        }
        
        Vector4 globalHeightmapSize = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f, 0, 0);
        float globalHeightmapVerticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
        
        
        m_material.SetFloat("_UseGlobalColor", 1);
        m_material.SetFloat("_UseDensity", 0);
        m_material.SetColor("_GlobalColor", Game.Data.SlopeData.RatingColors[m_slope.GameplayData.SelectedRating]);
        m_material.SetTexture("_Heightmap", (World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture));
        m_material.SetVector("_HeightmapMin", -globalHeightmapSize);
        m_material.SetVector("_HeightmapMax", globalHeightmapSize);
        m_material.SetFloat("_HeightmapVerticalScale", globalHeightmapVerticalScale);
    }

    /// <summary>
    /// Unlike the rating modes, this one does not require GameplayData, and the density value is
    /// passed to the shader unchanged.
    /// </summary>
    public void ShowDensity(float density)
    {
        m_meshRenderer.enabled = true;
        
        Vector4 globalHeightmapSize = new Vector4(World.TerrainSystem.OriginalHeightmap.TerrainData.size.x * 0.5f, World.TerrainSystem.OriginalHeightmap.TerrainData.size.z * 0.5f, 0, 0);
        float globalHeightmapVerticalScale = World.TerrainSystem.OriginalHeightmap.TerrainData.size.y;
 
        m_material.SetFloat("_UseGlobalColor", 0);
        m_material.SetFloat("_UseDensity", 1);
        m_material.SetFloat("_Density", density);
        m_material.SetTexture("_Heightmap", (World.TerrainSystem.RuntimeHeightmap.TerrainData.heightmapTexture));
        m_material.SetVector("_HeightmapMin", -globalHeightmapSize);
        m_material.SetVector("_HeightmapMax", globalHeightmapSize);
        m_material.SetFloat("_HeightmapVerticalScale", globalHeightmapVerticalScale);
    }
}
