/*
 * Adds convenience projections to any terrain service. Each list overload turns horizontal points
 * into 3D points, passes the list to the service's in-place Project, and returns that same list.
 */
using System.Collections.Generic;
using System.Linq;
using DORBEDEX.Unity;
using DORBEDEX.Unity.Geometry.Curves;
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public static class TerrainServiceExtensions
{
    /// <summary>
    /// Returns the terrain geometry point at a given horizontal position.
    /// </summary>
    public static Vector3 GetExactPositionAt(this ITerrainService terrainService, Vector2 position)
    {
        return terrainService.Project(position);
    }

    public static List<Vector3> Project(this ITerrainService terrainService, IEnumerable<Vector2> positions)
    {
        // The service's list overload writes heights into the list it is given, so the list is
        // built first and returned after the call.
        var verts = positions.Select(p => p.FromHorizontal()).ToList();
        terrainService.Project(verts);
        return verts;
    }

    public static List<Vector3> Project(this ITerrainService terrainService, ICurve curve, float step)
    {
        // The curve is sampled at the given spacing first, and only each sample's position is
        // kept.
        var verts = curve.DistributePointsStable(step).Select(p => p.Position.FromHorizontal()).ToList();
        terrainService.Project(verts);
        return verts;
    }

    public static List<Vector3> Project(this ITerrainService terrainService, Polygon polygon)
    {
        return terrainService.Project(polygon.Points);
    }
}
