/*
 * Holds a map as polygon nodes, each with a center and a closed ring of border edges, plus
 * triangles that link three nodes. Load rebuilds the node and triangle lists from the flat
 * PolygonGraphData, and Save flattens them back; triangles refer to nodes by their Index.
 * PolygonalLayer stores one value per node, addressed by that Index. PolygonMap pairs a graph with
 * its size and a dictionary of named layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The map editor's polygon map: a Voronoi-like graph of polygons, its dual Delaunay triangles, and per-polygon value layers
public static class PolygonGraph
{
    public struct Edge
    {
        public Vector2 A;
        public Vector2 B;
    }

    public class PolygonNode
    {
        public int Index;
        public Vector2 Center;
        public List<Edge> Borders = new List<Edge>();
    }

    // Three polygons whose centers are neighbours
    public class Triangle
    {
        public PolygonNode[] Vertices = new PolygonNode[3];
    }

    // Serialised form: the centers, the border points of each polygon (BorderCounts[i] points from the running offset), triangles as triples of indices
    [Serializable]
    public class PolygonGraphData
    {
        public Vector2[] Centers = new Vector2[0];
        public int[] BorderCounts = new int[0];
        public Vector2[] BorderPoints = new Vector2[0];
        public int[] Triangles = new int[0];
    }

    public class PolygonalGraph
    {
        public List<PolygonNode> Polygons = new List<PolygonNode>();
        public List<Triangle> DelaunayTriangles = new List<Triangle>();

        public void Load(PolygonGraphData a_data)
        {
            Polygons.Clear();
            DelaunayTriangles.Clear();
            if (a_data == null)
            {
                return;
            }
            int _offset = 0;
            for (int i = 0; i < a_data.Centers.Length; ++i)
            {
                PolygonNode _polygon = new PolygonNode { Index = i, Center = a_data.Centers[i] };
                int _count = a_data.BorderCounts[i];
                for (int j = 0; j < _count; ++j)
                {
                    // Edge j joins point j to point j+1, and the last edge wraps back to the first
                    // point: a count of 3 at offset 5 gives edges 5-6, 6-7 and 7-5.
                    _polygon.Borders.Add(new Edge { A = a_data.BorderPoints[_offset + j], B = a_data.BorderPoints[_offset + (j + 1) % _count] });
                }
                // The offset moves past this polygon's points so the next polygon reads its own
                // run.
                _offset += _count;
                Polygons.Add(_polygon);
            }
            // Indices left over that do not fill a whole triple are ignored: a length of 7 gives
            // two triangles.
            for (int i = 0; i + 2 < a_data.Triangles.Length; i += 3)
            {
                Triangle _triangle = new Triangle();
                for (int k = 0; k < 3; ++k)
                {
                    // Triangle entries are positions in Centers, so each must be below
                    // Centers.Length.
                    _triangle.Vertices[k] = Polygons[a_data.Triangles[i + k]];
                }
                DelaunayTriangles.Add(_triangle);
            }
        }

        public PolygonGraphData Save()
        {
            PolygonGraphData _data = new PolygonGraphData();
            List<Vector2> _points = new List<Vector2>();
            _data.Centers = new Vector2[Polygons.Count];
            _data.BorderCounts = new int[Polygons.Count];
            for (int i = 0; i < Polygons.Count; ++i)
            {
                _data.Centers[i] = Polygons[i].Center;
                _data.BorderCounts[i] = Polygons[i].Borders.Count;
                foreach (Edge _edge in Polygons[i].Borders)
                {
                    // Only each edge's start point is stored, and Load rebuilds each end by
                    // wrapping, so edges survive a round trip only if they form an ordered closed
                    // chain.
                    _points.Add(_edge.A);
                }
            }
            _data.BorderPoints = _points.ToArray();
            _data.Triangles = new int[DelaunayTriangles.Count * 3];
            for (int i = 0; i < DelaunayTriangles.Count; ++i)
            {
                for (int k = 0; k < 3; ++k)
                {
                    // This writes the node's Index, so Index must equal the node's position in
                    // Polygons for Load to resolve the same node.
                    _data.Triangles[i * 3 + k] = DelaunayTriangles[i].Vertices[k].Index;
                }
            }
            return _data;
        }
    }

    // One value per polygon of the graph
    [Serializable]
    public class PolygonalLayer<T>
    {
        public T[] Values;

        public PolygonalLayer(int a_count)
        {
            Values = new T[a_count];
        }

        /// <summary>
        /// The layer must be built with the graph's polygon count, or indexing by node goes out of
        /// range.
        /// </summary>
        public T this[PolygonNode a_polygon] => Values[a_polygon.Index];

        public T this[int a_index] => Values[a_index];
    }

    public class PolygonMap
    {
        public PolygonalGraph PolygonGraph { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }
        public Dictionary<string, object> Layers { get; private set; } = new Dictionary<string, object>();

        public PolygonMap(PolygonalGraph a_graph, float a_width, float a_height)
        {
            PolygonGraph = a_graph;
            Width = a_width;
            Height = a_height;
        }

        public void SetLayers(Dictionary<string, object> a_layers)
        {
            // A null argument leaves an empty dictionary, so Layers is never null.
            Layers = a_layers ?? new Dictionary<string, object>();
        }
    }
}
