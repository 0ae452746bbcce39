/*
 * Builds an open eight-sided tube mesh between two points, for drawing a cable. It places a ring
 * of eight vertices around each end, in the plane spanned by a horizontal side vector and world
 * up, then joins the two rings with two triangles per side. The tube has no end caps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CableMeshBuilder
{

    public static Mesh CreateCable(Vector3 from, Vector3 to, float size)
    {
        Mesh mesh = new Mesh();

        // The cross product gives a horizontal vector at right angles to the cable. Together with
        // world up it spans each end ring's plane.
        Vector3 forward = Vector3.Cross(to - from, Vector3.up);
        forward.Normalize();
        Vector3 up = Vector3.up;

        int sides = 8;

        Vector3[] vertices0 = new Vector3[sides];
        Vector3[] vertices1 = new Vector3[sides];

        for (int i = 0; i < sides; i++)
        {
            // Steps of 45 degrees around the ring, with size as the radius.
            float angle = 2.0f * Mathf.PI * i / sides;

            Vector2 p = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * size;
            
            vertices0[i] = from + p.x * forward + p.y * up;
            vertices1[i] = to   + p.x * forward + p.y * up;
        }
        
        List<int> indices = new List<int>();

        for (int i = 0; i < sides; i++)
        {
            // Vertices 0 to 7 form the start ring and 8 to 15 the end ring. The modulo closes the
            // tube: for i = 7 the triangles are (7, 15, 0) and (0, 15, 8).
            indices.Add(i);
            indices.Add(i + sides);
            indices.Add((i + 1) % sides);
            
            indices.Add((i + 1) % sides);
            indices.Add(i + sides);
            indices.Add((i + 1) % sides + sides);
        }

        mesh.SetVertices(vertices0.Concat(vertices1).ToList());
        mesh.SetIndices(indices.ToArray(), MeshTopology.Triangles, 0);
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();

        return mesh;
    }
}
