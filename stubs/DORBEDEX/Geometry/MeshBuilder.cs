// Stand-in for DORBEDEX.Unity.MeshBuilder and its mesh implementations (DORBEDEX framework): surfaces to triangles, lines draw nothing.
using System.Collections.Generic;
using UnityEngine;

namespace DORBEDEX.Unity
{
    public interface IMeshImplementation
    {
        int Vertex(Vector3 position, Color color);
        void Triangle(int a, int b, int c);
    }

    public class BufferMeshImplementation : IMeshImplementation
    {
        public List<Vector3> Vertices = new List<Vector3>();
        public List<Color> Colors = new List<Color>();
        public List<int> TriangleIndices = new List<int>();

        public int Vertex(Vector3 position) => Vertex(position, Color.white);

        public int Vertex(Vector3 position, Color color)
        {
            Vertices.Add(position);
            Colors.Add(color);
            return Vertices.Count - 1;
        }

        public void Triangle(int a, int b, int c)
        {
            TriangleIndices.Add(a);
            TriangleIndices.Add(b);
            TriangleIndices.Add(c);
        }

        public void Quad(int a, int b, int c, int d)
        {
            Triangle(a, b, c);
            Triangle(a, c, d);
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = Vertices.ToArray();
            mesh.colors = Colors.ToArray();
            mesh.SetIndices(TriangleIndices.ToArray(), MeshTopology.Triangles, 0);
        }
    }

    public class MeshBuilder
    {
        public class MeshParameters
        {
            public bool DrawLines = true;
            public bool DrawSurfaces = true;
            public Color LineColor = Color.white;
            public Color SurfaceColor = Color.white;

            public void Reset()
            {
                DrawLines = true;
                DrawSurfaces = true;
                LineColor = Color.white;
                SurfaceColor = Color.white;
            }
        }

        const int CircleSegments = 16;

        readonly IMeshImplementation m_implementation;

        public bool Enabled;
        public MeshParameters Parameters = new MeshParameters();

        // A builder without implementation (a debug channel) is disabled and keeps nothing.
        public MeshBuilder()
        {
        }

        public MeshBuilder(IMeshImplementation implementation)
        {
            m_implementation = implementation;
            Enabled = true;
        }

        bool Surfaces => Enabled && Parameters.DrawSurfaces && m_implementation != null;

        public void Triangle(Vector3 a, Vector3 b, Vector3 c)
        {
            if (!Surfaces)
            {
                return;
            }
            Color color = Parameters.SurfaceColor;
            m_implementation.Triangle(m_implementation.Vertex(a, color), m_implementation.Vertex(b, color), m_implementation.Vertex(c, color));
        }

        void Quad(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            Triangle(a, b, c);
            Triangle(a, c, d);
        }

        // Horizontal rectangle centred on `center`.
        public void RectangleXZ(Vector3 center, float width, float depth)
        {
            Vector3 x = new Vector3(width * 0.5f, 0f, 0f);
            Vector3 z = new Vector3(0f, 0f, depth * 0.5f);
            Quad(center - x - z, center - x + z, center + x + z, center + x - z);
        }

        // Vertical walls of `height` raised on the closed contour.
        public void Contour3D(List<Vector3> points, float height)
        {
            Vector3 up = Vector3.up * height;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 a = points[i], b = points[(i + 1) % points.Count];
                Quad(a, a + up, b + up, b);
            }
        }

        // Vertical cylinder standing on `position`: side walls and top cap.
        public void Cylinder(Vector3 position, float radius, float height)
        {
            if (!Surfaces)
            {
                return;
            }
            Vector3 up = Vector3.up * height;
            for (int i = 0; i < CircleSegments; i++)
            {
                float a0 = 2f * Mathf.PI * i / CircleSegments, a1 = 2f * Mathf.PI * (i + 1) / CircleSegments;
                Vector3 p0 = position + new Vector3(Mathf.Cos(a0), 0f, Mathf.Sin(a0)) * radius;
                Vector3 p1 = position + new Vector3(Mathf.Cos(a1), 0f, Mathf.Sin(a1)) * radius;
                Quad(p0, p0 + up, p1 + up, p1);
                Triangle(position + up, p1 + up, p0 + up);
            }
        }

        public void Contour(List<Vector3> points)
        {
        }

        public void Line(Vector3 from, Vector3 to)
        {
        }

        public void Line(IEnumerable<Vector3> points)
        {
        }

        public void WireSphere(Vector3 position, float radius)
        {
        }

        public void Arrow(Vector3 from, Vector3 to, float size)
        {
        }

        public void Tube(Vector3 from, Vector3 to, float radius)
        {
        }
    }
}
