/*
 * Each update, draws the navigation geometry into the "Navigation" debug renderer: zone polygons
 * as contours, path centre curves as lines and path nodes as wire spheres, each with its own
 * colour and toggle. Every shape is projected onto the terrain first, so nothing is drawn while
 * the geometry service or the terrain is missing.
 */
using DORBEDEX.Unity;
using UnityEngine;

// Debug view of the navigation geometry: zones (area groups), paths and path nodes drawn on the terrain
[CreateAssetMenu(menuName = "Snowtopia/Views/Navigation")]
public class NavigationView : BaseSystemView
{
    public bool DrawZones = true;
    public bool DrawPaths = true;
    public bool DrawNodes = true;
    /// <summary>
    /// Sampling step handed to the terrain projection of each path curve.
    /// </summary>
    public float PathStep = 2f;

    public override string GetName()
    {
        return "Navigation";
    }

    public override void OnUpdate()
    {
        NavigationGeometrySystem _geometry = Game.NavigationGeometryService;
        if (_geometry == null || World.Terrain == null)
        {
            return;
        }
        MeshBuilder _renderer = Core.Debug["Navigation"].Renderer;

        if (DrawZones)
        {
            _renderer.Parameters.LineColor = ColorPalette.DeepGreen;
            foreach (NavigationAreaGroup _group in _geometry.AreaGroups)
            {
                // Groups with a null polygon are skipped instead of being projected.
                if (_group.Polygon != null)
                {
                    _renderer.Contour(World.Terrain.Project(_group.Polygon));
                }
            }
        }
        if (DrawPaths)
        {
            _renderer.Parameters.LineColor = ColorPalette.Orange;
            foreach (NavigationPath _path in _geometry.Paths)
            {
                _renderer.Line(World.Terrain.Project(_path.Geometry.Curve, PathStep));
            }
        }
        if (DrawNodes)
        {
            _renderer.Parameters.LineColor = ColorPalette.Coral;
            foreach (NavigationPathNode _node in _geometry.PathNodes)
            {
                _renderer.WireSphere(World.Terrain.Project(_node.Position), 1f);
            }
        }
    }
}
