/*
 * Builds a ribbon mesh along a slope path. Each path point becomes three vertices (left border,
 * center, right border), placed at exact terrain positions. Each vertex gets a color from the
 * point's local rating and a UV whose x is -1, 0 or 1 across the width and whose y is the distance
 * along the curve. Build clears the scratch lists, adds each point through AddPoint, then writes
 * the lists into the single reused Mesh.
 */
using System.Collections.Generic;
using DORBEDEX.Unity.Geometry.Curves;
using UnityEngine;

public class SlopePathMeshBuilder
{
    public Mesh Mesh;
    
    private List<Vector3> m_vertices;
    private List<int> m_indices;
    private List<Vector2> m_pathUVs;
    private List<Color> m_colors;
    
    public SlopePathMeshBuilder()
    {
        Mesh = new Mesh();
        Mesh.name = "SlopeMesh";
        // Marks the mesh as dynamic because Build refills this same mesh on every call.
        Mesh.MarkDynamic();
        
        m_vertices = new List<Vector3>();
        m_indices = new List<int>();
        m_pathUVs = new List<Vector2>();
        m_colors = new List<Color>();
    }
    
    public void Reset()
    {
        Mesh.Clear();
        // Passing false keeps the CPU-side copy, so the mesh stays readable after upload.
        Mesh.UploadMeshData(false);
    }

    public void Build(SampledCurve slopeCurve, SlopeGeometryData geometry, SlopeGameplayData gameplay)
    {
        m_vertices.Clear();
        m_indices.Clear();
        m_pathUVs.Clear();
        m_colors.Clear();

        // slopeCurve.Samples, and gameplay.PointsNew when gameplay is given, are indexed by i, so
        // both need at least geometry.Path.Count entries.
        for (int i = 0; i < geometry.Path.Count; i++)
        {
            PositionAndBorders2D point = geometry.Path.Items[i];
                      
            // Add vertices
            Color pointColor = Game.Data.SlopeData.RatingColors[SlopeRating.Flat];
            
            if (gameplay != null)
            {
                pointColor = Game.Data.SlopeData.RatingColors[gameplay.PointsNew[i].LocalCurrentRating];
            }

            AddPoint(World.Terrain.GetExactPositionAt(point.Center),
                     World.Terrain.GetExactPositionAt(point.LeftBorder),
                     World.Terrain.GetExactPositionAt(point.RightBorder),
                     pointColor,
                     slopeCurve.Samples[i].Distance);
        }
        
        // Build the mesh from the dynamic data
        Mesh.Clear();
        Mesh.SetVertices(m_vertices);
        Mesh.SetColors(m_colors);
        // The true argument makes Unity recompute the mesh bounds from the new vertices.
        Mesh.SetTriangles(m_indices, 0, true);
        Mesh.SetUVs(0, m_pathUVs);
        Mesh.UploadMeshData(false);
    }

    public void AddPoint(Vector3 center, Vector3 leftBorder, Vector3 rightBorder, Color color, float distance)
    {
        // Vertex 0
        m_vertices.Add(leftBorder);
        m_pathUVs.Add(new Vector2(-1, distance));
        m_colors.Add(color);
        
        // Vertex 1
        m_vertices.Add(center);
        m_pathUVs.Add(new Vector2(0, distance));
        m_colors.Add(color);
        
        // Vertex 2
        m_vertices.Add(rightBorder);
        m_pathUVs.Add(new Vector2(1, distance));
        m_colors.Add(color);

        // The first point only adds vertices, because triangles also need the previous point's
        // three vertices.
        if (m_vertices.Count < 6)
        {
            return;
        }   

        // Set new triangles
        int count = m_vertices.Count;  
        m_indices.Add(count - 1);
        m_indices.Add(count - 4);
        m_indices.Add(count - 5);
        
        m_indices.Add(count - 2);
        m_indices.Add(count - 1);
        m_indices.Add(count - 5);
        
        m_indices.Add(count - 2);
        m_indices.Add(count - 5);
        m_indices.Add(count - 6);
        
        m_indices.Add(count - 3);
        m_indices.Add(count - 2);
        m_indices.Add(count - 6);
    }
}
