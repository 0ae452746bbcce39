/*
 * Plain node data: a 2D position, the paths that list it, and one area group.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigationPathNode
{
    public Vector2 Position;

    public List<NavigationPath> ConnectedPaths;

    public NavigationAreaGroup ConnectedAreaGroup;
}
