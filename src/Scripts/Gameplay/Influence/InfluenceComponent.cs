/*
 * Scene component that applies one visitor-need influence over a circular area. OnValidate samples
 * the shape's local points and builds a polygon from them. GetTransformedPoints and
 * GetTransformedPolygon rewrite that polygon's points in place, passing the cached local points
 * through the object's transform and flattening them to the horizontal plane. Both return the same
 * shared polygon, so each later call overwrites what earlier callers received. When the object is
 * selected, its outline is drawn projected onto the terrain, or at the object's own height when
 * there is no terrain.
 */
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry;
using DORBEDEX.Unity.Geometry.Shape;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InfluenceComponent : SerializedMonoBehaviour
{
    public EVisitorNeed InfluenceType;


    [TitleGroup("Shape")]
    public CircleShape Shape;

    private Vector2[] m_shapePoints;
    private DORBEDEX.Unity.Geometry.Polygon.Polygon m_transformedPolygon; 

    public void OnValidate()
    {
        // With no shape, this leaves an empty array and therefore an empty polygon.
        m_shapePoints = new Vector2[0];
        if (Shape != null)
            m_shapePoints = Shape.GetPoints();

        m_transformedPolygon = new DORBEDEX.Unity.Geometry.Polygon.Polygon(m_shapePoints);
    }

    public void OnDrawGizmosSelected()
    {
        if (Shape == null)
            return;

        Gizmos.color = ColorPalette.SnowtopiaOrange;

        List<Vector3> pts = new List<Vector3>();
        if (World.Terrain != null)
        {
            pts = World.Terrain.Project(GetTransformedPoints()).ToList();
        }
        else
        {
            pts = GetTransformedPoints().Select(p => p.FromHorizontal().ReplaceHeight(transform.position.y)).ToList();
        }

        GizmosExtensions.DrawPolygon3D(pts);
    }

    public Vector2[] GetTransformedPoints()
    {
        // Builds the cache on first use when OnValidate has not run.
        if(m_shapePoints == null)
        {
            OnValidate();
        }

        // The polygon was built from m_shapePoints, so both arrays have the same length and
        // indexing them together stays in range.
        for (int i = 0; i < m_transformedPolygon.Points.Length; i++)
        {
            m_transformedPolygon.Points[i] = transform.TransformPoint(m_shapePoints[i].FromHorizontal()).ToHorizontal();
        }
        m_transformedPolygon.SetPointsDirect(m_transformedPolygon.Points);
        return m_transformedPolygon.Points;
    }

    public DORBEDEX.Unity.Geometry.Polygon.Polygon GetTransformedPolygon()
    {
        if (m_shapePoints == null)
        {
            OnValidate();
        }

        for (int i = 0; i < m_transformedPolygon.Points.Length; i++)
        {
            m_transformedPolygon.Points[i] = transform.TransformPoint(m_shapePoints[i].FromHorizontal()).ToHorizontal();
        }
        m_transformedPolygon.SetPointsDirect(m_transformedPolygon.Points);
        return m_transformedPolygon;
    }
}
