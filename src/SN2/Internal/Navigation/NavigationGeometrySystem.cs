/*
 * A plain record that pairs one area group and one path with a list of path nodes.
 */
using System.Collections.Generic;

public class NavigationGeometrySystemZonePathIntersection
{
    public NavigationAreaGroup AreaGroup;
    public NavigationPath Path;
    public List<NavigationPathNode> PathNodes;
}
