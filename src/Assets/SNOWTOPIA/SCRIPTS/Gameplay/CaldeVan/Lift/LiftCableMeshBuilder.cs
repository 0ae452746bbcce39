/*
 * Accumulates one dynamic mesh of eight-sided tubes for lift cables. Call Reset first, then
 * AddSection once per straight span, then Complete, which uploads the collected vertices and
 * triangles and recalculates normals and bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORBEDEX;

public class LiftCableMeshBuilder
{

    public const int CableSides = 8;

    public Mesh Mesh;
    private List<Vector3> m_vertices;
    private List<int> m_indices;
    private float m_cableWidth;
    public LiftCableMeshBuilder( float cableWidth)
    {
        this.m_cableWidth = cableWidth;

        this.Mesh = new Mesh();
        Mesh.name = "Lift Cable";
        this.Mesh.MarkDynamic();
        this.m_vertices = new List<Vector3>();
        this.m_indices = new List<int>();
    }

    public void Reset()
    {

        this.Mesh.Clear();
        this.Mesh.UploadMeshData(false);
        this.m_vertices.Clear();
        this.m_indices.Clear();
    }

    public void AddSection(Vector3 from, Vector3 to)
    {
        //find orientation
        Vector3 dirFrom = to - from;
        // The ring lies in a vertical plane across the span's horizontal direction, spanned by
        // right and world up.
        Vector3 right = Vector3.Cross(dirFrom, Vector3.up);
        right.Normalize();

        Vector3 top = Vector3.up;

 

        int vertexCount = this.m_vertices.Count;
        // Each side adds a vertex at from and then one at to, so ring point i sits at indices 2i
        // and 2i+1. m_cableWidth scales the unit circle and so acts as the radius.
        for (int i = 0; i < CableSides; i++)
        {
            float angle = Mathf.PI * 2f * i / CableSides;

            Vector2 localPointPosition = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * this.m_cableWidth;
            this.m_vertices.Add((from + localPointPosition.x * right) + localPointPosition.y * top);
            this.m_vertices.Add((to + localPointPosition.x * right) + localPointPosition.y * top);
            

        }

        for (int i = 0; i < CableSides; i++)
        {
            // Two triangles per side join ring point i to i+1, and the modulo wraps the last side
            // back to the first; for example, side 7 uses 14, 15, 0 and 0, 15, 1.
            this.m_indices.Add(vertexCount + 2 * i);
            this.m_indices.Add(vertexCount + ((2 * i + 1) % (2 * CableSides)));
            this.m_indices.Add(vertexCount + ((2 * i + 2) % (2 * CableSides)));

            this.m_indices.Add(vertexCount + ((2 * i + 2) % (2 * CableSides)));
            this.m_indices.Add(vertexCount + ((2 * i + 1) % (2 * CableSides)));
            this.m_indices.Add(vertexCount + ((2 * i + 3) % (2 * CableSides)));
        }
    }

    public void Complete()
    {
        this.Mesh.SetVertices(m_vertices);
        this.Mesh.SetIndices(m_indices.ToArray(), MeshTopology.Triangles, 0);
        this.Mesh.RecalculateNormals();
        this.Mesh.RecalculateBounds();
    }
}
