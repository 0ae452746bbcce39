/*
 * Builds a ribbon mesh from a sequence of cross-sections. Each point adds a right and a left
 * vertex with the same color, and from the second point on, two triangles join it to the previous
 * pair. Points must be added in path order; End then packs the buffers into a triangle mesh with a
 * single submesh.
 */
using UnityEngine;
using DORBEDEX.Unity;
using System.Collections.Generic;

public class PathMeshBuilder
{
    private const int C_NUM_POINTS_PER_SEGMENT_GROUP = 2;

    private List<Vector3> m_vertices;
    private List<int> m_indices;
    private List<Color> m_colors;

    public PathMeshBuilder()
    {
        m_vertices = new List<Vector3>();
        m_indices = new List<int>();
        m_colors = new List<Color>();
    }

    public void AddPoint(Vector3 position, Vector2 direction, Color color, float width)
    {
        // Compute widths
        Vector2 _pointVector = direction.OrthogonalLeft();
        // The two edges sit width away on each side of position along the perpendicular, so the
        // ribbon is 2 × width wide when that perpendicular has unit length.
        Vector2 horDir = width * _pointVector;
        AddPoint(position + horDir.FromHorizontal(), position - horDir.FromHorizontal(), color);
    }
    public void AddPoint(Vector3 left, Vector3 right, Color color)
    {
        // Push position to vertex buffer
        m_vertices.Add(right);
        m_vertices.Add(left);

        // Push color
        m_colors.Add(color);
        m_colors.Add(color);

        // Nothing to compute in this case
        if (m_vertices.Count == C_NUM_POINTS_PER_SEGMENT_GROUP)
        {
            return;
        }

        // Connect previous points
        m_indices.Add(m_vertices.Count - 1);
        m_indices.Add(m_vertices.Count - 1 - 1);
        m_indices.Add(m_vertices.Count - 1 - C_NUM_POINTS_PER_SEGMENT_GROUP - 1);
        m_indices.Add(m_vertices.Count - 1);
        m_indices.Add(m_vertices.Count - 1 - C_NUM_POINTS_PER_SEGMENT_GROUP - 1);
        m_indices.Add(m_vertices.Count - C_NUM_POINTS_PER_SEGMENT_GROUP - 1);
    }

    public Mesh End()
    {
        // Create mesh
        Mesh mesh = new Mesh();
        // The builder's lists are not cleared, so calling End again returns a new mesh with the
        // same data.
        mesh.Clear();
        mesh.MarkDynamic();
        mesh.SetVertices(m_vertices);
        mesh.SetIndices(m_indices.ToArray(), MeshTopology.Triangles, 0);
        mesh.SetColors(m_colors);
        mesh.name = "Curve";
        return mesh;
    }
}
