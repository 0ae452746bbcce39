/*
 * Exposes the PolygonMap held by its PolygonMapAsset and samples per-polygon float layers at 2D
 * positions. OnEnable indexes every Delaunay triangle in a SpatialContainer. Interpolate uses that
 * index to find the triangle containing a point and blends its three vertex values
 * barycentrically. InterpolatePrecise needs no index: it blends all polygon centres within 50
 * units. Start makes sure the object has a MeshRenderer and a MeshFilter.
 */
using DORBEDEX.Structures;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Polygon;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;

[ExecuteInEditMode]
public class PolygonMapComponent : SerializedMonoBehaviour
{
    [TitleGroup("Colors")]
    public Dictionary<TerrainIndication, Color> IndicationColors;

    [TitleGroup("Map Creation")]
    public int VoronoiResolution = 16;
    [TitleGroup("Map Creation")]
    public float Width = 1000;
    [TitleGroup("Map Creation")]
    public float Height = 1000;

    [TitleGroup("Limits")]
    public bool ShowLimits;
    [TitleGroup("Limits")]
    public float SafeWidth = 1000;
    [TitleGroup("Limits")]
    public float SafeHeight = 1000;

    [TitleGroup("Data")]
    public PolygonMapAsset DataAsset;

    SpatialContainer m_delaunayContainer;
    SpatialContainer m_polygonContainer;

    [HideInInspector]
    public PolygonGraph.PolygonMap PolygonMap
    {
        get => DataAsset.PolygonMap;
    }

    public void OnEnable()
    {
        if (DataAsset == null)
        {
            Debug.Log("PolygonMapComponent - Creating Data");
            ResetMap();
        }
        else if (PolygonMap == null)
        {
            Debug.Log("PolygonMapComponent - Creating PolygonMap");
            ResetMap();
        }

        // FillDelaunayContainer reads PolygonMap through DataAsset, and Interpolate relies on the
        // index it builds.
        FillDelaunayContainer();
    }

    [TitleGroup("Map Creation")]
    [Button(ButtonSizes.Large)]
    public void ResetMap()
    {
    }

    public void Save()
    {
        DataAsset.Save();
    }

    void FillDelaunayContainer()
    {
        // With a 1000 by 1000 map and VoronoiResolution 16, this is 0.5 * 1000 / 16 = 31.25.
        float minDistance = 0.5f * Mathf.Max(PolygonMap.Width, PolygonMap.Height) / VoronoiResolution;
        m_delaunayContainer = new SpatialContainer(new Bounds2D(new Vector2(0, 0), PolygonMap.Width, PolygonMap.Height), minDistance);

        foreach (PolygonGraph.Triangle triangle in PolygonMap.PolygonGraph.DelaunayTriangles)
        {
            Polygon p = new Polygon(triangle.Vertices.Select(v => v.Center));

            // The triangle is stored as the owner so Interpolate can recover it from a query. The
            // 1 matches the value passed to QueryPoint.
            m_delaunayContainer.Register(p, 1, triangle);
        }
    }

    /// <summary>
    /// Weights each polygon centre within 50 units by (50 - distance)^4. At distance 10 that is
    /// 2,560,000 and at 40 only 10,000, so near centres dominate. A centre exactly 50 away weighs
    /// 0, and with no closer centre the result is 0. Every call loops over all polygons.
    /// </summary>
    public float InterpolatePrecise(PolygonGraph.PolygonalLayer<float> layer, Vector2 position)
    {
        float value = 0;
        float weight = 0;

        foreach (var p in PolygonMap.PolygonGraph.Polygons)
        {
            float pValue = layer[p];

            float distance = Vector2.Distance(position, p.Center);
            float maxDistance = 50;

            if (distance > maxDistance)
                continue;

            float pWeight = (float)Math.Pow(maxDistance - distance, 4);

            value += pWeight * pValue;
            weight += pWeight;
        }

        if (weight == 0)
            return 0;

        return value / weight;
    }


    public float Interpolate(PolygonGraph.PolygonalLayer<float> layer, Vector2 position)
    {
        // Only the first container polygon hit is used; a position outside all triangles returns
        // 0.
        var candidates = m_delaunayContainer.QueryPoint(position, 1);
        SpatialContainerPolygon containerPolygon = candidates.FirstOrDefault();

        float value = 0;

        if (containerPolygon != null)
        {
            // Triangle vertices serve both as layer keys and, through their centres, as the
            // triangle's corners.
            PolygonGraph.Triangle triangle = containerPolygon.Owner as PolygonGraph.Triangle;

            float v0 = layer[triangle.Vertices[0]];
            float v1 = layer[triangle.Vertices[1]];
            float v2 = layer[triangle.Vertices[2]];

            float w0, w1, w2;

            Barycentric(position, triangle.Vertices[0].Center, triangle.Vertices[1].Center, triangle.Vertices[2].Center, out w0, out w1, out w2);

            value = w0 * v0 + w1 * v1 + w2 * v2;
        }

        return value;
    }

    /// <summary>
    /// Subtracts the object's horizontal position. Neither interpolation method applies this shift
    /// itself.
    /// </summary>
    public Vector2 GetLocalCoordinates(Vector2 position)
    {
        return position - transform.position.ToHorizontal();
    }

    /// <summary>
    /// Solves p - a = v*(b - a) + w*(c - a) by Cramer's rule. Example: a (0,0), b (1,0), c (0,1)
    /// and p (0.25,0.25) give den 1, v 0.25, w 0.25 and u 0.5. A degenerate triangle makes den
    /// zero.
    /// </summary>
    private void Barycentric(Vector2 p, Vector2 a, Vector2 b, Vector2 c, out float u, out float v, out float w)
    {
        Vector2 v0 = b - a, v1 = c - a, v2 = p - a;
        float den = Vector2.Dot(v0, v0) * Vector2.Dot(v1, v1) - Vector2.Dot(v0, v1) * Vector2.Dot(v0, v1);
        v = (Vector2.Dot(v1, v1) * Vector2.Dot(v2, v0) - Vector2.Dot(v0, v1) * Vector2.Dot(v2, v1)) / den;
        w = (Vector2.Dot(v0, v0) * Vector2.Dot(v2, v1) - Vector2.Dot(v0, v1) * Vector2.Dot(v2, v0)) / den;
        u = 1.0f - v - w;
    }

    private void OnDrawGizmosSelected()
    {
        if (ShowLimits)
        {
            // Drawn flat at the world origin, ignoring this object's transform.
            Gizmos.DrawWireCube(Vector3.zero, new Vector3(SafeWidth, 0, SafeHeight));
        }
    }

    public void Start()
    {
        var renderer = gameObject.GetComponent<MeshRenderer>();
        if (renderer == null)
        {
            renderer = gameObject.AddComponent<MeshRenderer>();
        }
        if (renderer.sharedMaterial == null)
        {
            renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
        }

        var meshFilter = gameObject.GetComponent<MeshFilter>();
        if (meshFilter == null)
        {
            meshFilter = gameObject.AddComponent<MeshFilter>();
        }

        // Clears any mesh on the filter, so the object starts with nothing to draw.
        meshFilter.mesh = null;
    }
}
