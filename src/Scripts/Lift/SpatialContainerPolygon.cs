/*
 * An entry in the spatial container: the polygon, its layer bits and whichever owner reference the
 * registering overload filled.
 */
using DORBEDEX.Unity.Geometry.Polygon;
using UnityEngine;

public class SpatialContainerPolygon
{
    public Polygon Polygon;

    public int Layer;
    public object Owner;
    public GameObject GameObject;
    public InstancingRendererComponenent PropSystem;
    public int InstanceId;
}
