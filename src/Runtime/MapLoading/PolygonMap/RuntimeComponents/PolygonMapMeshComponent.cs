/*
 * Builds a triangle mesh from the polygon graph of the sibling PolygonMapComponent by fanning each
 * polygon from its center to every border edge, then recolours or lifts that mesh per polygon.
 * InitializeMesh fills a mesh buffer, records which polygon each vertex came from, and keeps flat
 * and lifted position arrays. SetColors and SetHeight edit those arrays. BuildMesh turns the
 * chosen array and the buffer colours into a new Mesh assigned to the MeshFilter and MeshCollider.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using VectorHelper = DORBEDEX.Unity.VectorHelper;

using Debug = UnityEngine.Debug;

[ExecuteInEditMode]
public class PolygonMapMeshComponent : MonoBehaviour
{
    [TitleGroup("References")]
    public PolygonMapComponent PolygonMapComponent;
    [TitleGroup("References")]
    public Mesh Mesh;

    [ShowInInspector]
    [SerializeField]
    private bool m_showHeight = false;

    public float HeightScale = 300;
    public bool ShowHeight
    {
        get
        {
            return m_showHeight;
        }

        set
        {
            m_showHeight = value;
            BuildMesh();
        }
    }

    private List<int>      m_vertexPolygonIndex;
    private Vector3[]      m_vertices2D;
    private Vector3[]      m_vertices3D;

    private BufferMeshImplementation m_meshBuffer;

    public void OnEnable()
    {
        PolygonMapComponent = GetComponent<PolygonMapComponent>();
        hideFlags = HideFlags.DontSave;
    }

    public void Start()
    {
        // Disabling here does not end Start, so the mesh below is still assigned in play mode.
        if (Application.isPlaying)
        {
            enabled = false;
        }
        PolygonMapComponent = GetComponent<PolygonMapComponent>();
        if (Mesh == null)
        {
            Reset();
        }
        SetMesh(Mesh);
    }

    [Button]
    public void Reset()
    {
        PolygonMapComponent = GetComponent<PolygonMapComponent>(); 

        m_vertices2D = new Vector3[0];
        m_vertices3D = new Vector3[0];

        InitializeMesh();
        Show2D();
    }

    public void Show2D()
    {
        m_showHeight = false;
        BuildMesh();
    }

    public void Show3D()
    {
        m_showHeight = true;
        BuildMesh();
    }
    public void UpdateMesh()
    {
        BuildMesh();
    }

    public void SetColors(PolygonGraph.PolygonalLayer<float> valueLayer, float minValue, float maxValue)
    {
        // The lambda's index comes from m_vertexPolygonIndex, so valueLayer is read per polygon.
        // Each value is mapped against minValue..maxValue by Unit.MapFromClamped before
        // ColorGradient.
        UpdateColors((int i) => ColorGradient(Unit.MapFromClamped(minValue, maxValue, valueLayer[i])));
    }

    public void SetColors<T>(PolygonGraph.PolygonalLayer<T> valueLayer, Func<T, Color> colorMapper)
    {
        UpdateColors((int i) => colorMapper(valueLayer[i]));
    }

    public void SetHeight(PolygonGraph.PolygonalLayer<float> heightLayer)
    {
        if (PolygonMapComponent == null)
        {
            return;
        }

        if (PolygonMapComponent.PolygonMap == null)
        {
            return;
        }

        // Heights are sampled at each vertex's flat 2D position, not at its current lifted one.
        UpdateHeights((Vector2 v) => PolygonMapComponent.Interpolate(heightLayer, v));
    }

    private void UpdateColors(Func<int, Color> colorMapper)
    {
        if (m_meshBuffer == null)
        {
            Reset();
        }
        // Colours change only in the buffer; call UpdateMesh, Show2D or Show3D to copy them into a
        // new Mesh.
        Parallel.For(0, m_meshBuffer.Colors.Count, delegate (int i)
        {
            m_meshBuffer.Colors[i] = colorMapper(m_vertexPolygonIndex[i]);
        });
    }

    private void UpdateHeights(Func<Vector2, float> heightMapper)
    {
        if (m_meshBuffer == null)
        {
            Reset();
        }
        Parallel.For(0, m_meshBuffer.Vertices.Count, delegate (int i)
        {
            // Example: with HeightScale 300, an interpolated value of 0.5 lifts the vertex to 150.
            // Only m_vertices3D changes, so Show2D still shows the flat mesh.
            float height = HeightScale * heightMapper(m_vertices2D[i].ToHorizontal());

            m_vertices3D[i] = m_vertices2D[i].ReplaceHeight(height);
        });
    }

    private void InitializeMesh()
    {
        if (PolygonMapComponent == null)
        {
            return;
        }

        if (PolygonMapComponent.PolygonMap == null)
        {
            return;
        }

        var graph = PolygonMapComponent.PolygonMap.PolygonGraph;

        m_meshBuffer = new BufferMeshImplementation();
        var builder = new MeshBuilder(m_meshBuffer);

        m_vertexPolygonIndex = new List<int>();

        var color = Color.white;

        builder.Parameters.Reset();
        builder.Parameters.SurfaceColor = color;

        foreach (var polygon in graph.Polygons)
        {
            foreach (var edge in polygon.Borders)
            {
                // The sign of the cross determinant of the center-relative edge ends picks the
                // vertex order, so every triangle gets the same winding whichever way the border
                // edge is stored.
                if (VectorHelper.CrossDet(edge.A - polygon.Center, edge.B - polygon.Center) < 0)
                {
                    builder.Triangle(polygon.Center.FromHorizontal(), edge.A.FromHorizontal(), edge.B.FromHorizontal());
                }
                else
                {
                    builder.Triangle(polygon.Center.FromHorizontal(), edge.B.FromHorizontal(), edge.A.FromHorizontal());
                }

                // One entry per triangle vertex keeps entry i aligned with vertex i of the buffer,
                // which UpdateColors relies on.
                m_vertexPolygonIndex.Add(polygon.Index);
                m_vertexPolygonIndex.Add(polygon.Index);
                m_vertexPolygonIndex.Add(polygon.Index);
            }
        }

        // These are two separate arrays: heights are written into the 3D copy while the 2D copy
        // stays flat as the sampling source.
        m_vertices2D = m_meshBuffer.Vertices.ToArray();
        m_vertices3D = m_meshBuffer.Vertices.ToArray();
    }

    private void BuildMesh()
    {
        if (m_meshBuffer == null)
        {
            return;
        }

        Vector3[] vertices;

        if (m_showHeight)
        {
            vertices = m_vertices3D;
        }
        else
        {
            vertices = m_vertices2D;
        }

        var mesh = new Mesh();
        mesh.name = "PolygonMap";

        mesh.subMeshCount = 1;
        mesh.vertices = vertices;
        mesh.colors = m_meshBuffer.Colors.ToArray();

        // 32-bit indices let the mesh exceed the 65535-vertex limit of the default 16-bit format.
        mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        mesh.SetIndices(m_meshBuffer.TriangleIndices.ToArray(), MeshTopology.Triangles, submesh: 0);

        // Passing false leaves the mesh readable on the CPU after upload.
        mesh.UploadMeshData(false);

        SetMesh(mesh);
    }

    private void SetMesh(Mesh mesh)
    {
        Mesh = mesh;
        // This object needs both a MeshFilter and a MeshCollider; the collider gets the same mesh
        // so it matches what is drawn.
        GetComponent<MeshFilter>().mesh = Mesh;
        GetComponent<MeshCollider>().sharedMesh = Mesh;
    }

    private Color ColorGradient(float k)
    {
        // Channel endpoints are given on a 0-255 scale and divided by 255 for Unity's 0-1 range.
        // Red goes from 50 to 220 and blue from 230 to 50 by k, and green from 65 to 200 by
        // Unit.Triangle(k).
        float red = Unit.Lerp(50, 220, k);
        float green = Unit.Lerp(65, 200, Unit.Triangle(k));
        float blue = Unit.Lerp(230, 50, k);

        return new Color(red / 255, green / 255, blue / 255);
    }
}
