/*
 * Holds terrain modifiers sorted by kind and keeps each one twice: the managed modifier, and a
 * native copy built from it at the same index of a parallel list. Add converts a modifier into its
 * native form. Remove deletes and disposes the matching pair, and Clear disposes every native copy
 * before emptying all lists. The modification service hands the native data to jobs, and it reads
 * the managed bounds of paths, zones and gradients for its intersection tests.
 */
using System;
using System.Collections.Generic;
using DORBEDEX;

public class TerrainModifierContainer
{
    public List<TerrainModificationGradient>     Gradients;
    public List<TerrainModification.NativeGradientData> GradientsNative;

    public List<TerrainModificationPath>         Paths;
    public List<TerrainModification.NativePathData>     PathsNative;

    public List<TerrainModificationZone>         Zones;
    public List<TerrainModification.NativeZoneData>     ZonesNative;

    public List<TerrainModificationPolygon>      Polygons;
    public List<TerrainModification.NativePolygonData>  PolygonsNative;

    public TerrainModifierContainer()
    {
        Gradients   = new ();
        GradientsNative = new();

        Paths       = new ();
        PathsNative = new();

        Zones       = new ();
        ZonesNative = new();

        Polygons = new();
        PolygonsNative = new();
    }

    public void Clear()
    {
        // Native data is disposed before the lists are cleared, since no reference to it remains
        // afterwards.
        foreach (var n in GradientsNative)
        {
            n.Dispose();
        }

        foreach (var n in PathsNative)
        {
            n.Dispose();
        }

        foreach (var n in ZonesNative)
        {
            n.Dispose();
        }

        foreach (var n in PolygonsNative)
        {
            n.Dispose();
        }

        GradientsNative.Clear();
        PathsNative.Clear();
        ZonesNative.Clear();
        PolygonsNative.Clear();

        Gradients.Clear();
        Paths.Clear();
        Zones.Clear();
        Polygons.Clear();
    }

    /// <summary>
    /// There is no duplicate check. Adding the same modifier twice stores two pairs, and each
    /// Remove call drops one of them. Any other modifier type throws NotImplementedException.
    /// </summary>
    public void Add(ITerrainModifier modifier)
    {
        if (modifier is TerrainModificationGradient gradient)
        {
            Gradients.Add(gradient);
            GradientsNative.Add(TerrainModification.NativeGradientData.FromGradient(gradient));
        }
        else if (modifier is TerrainModificationPath path)
        {
            Paths.Add(path);
            PathsNative.Add(TerrainModification.NativePathData.FromPath(path));
        }
        else if (modifier is TerrainModificationZone zone)
        {
            Zones.Add(zone);
            ZonesNative.Add(TerrainModification.NativeZoneData.FromZone(zone));
        }
        else if (modifier is TerrainModificationPolygon polygon)
        {
            Polygons.Add(polygon);
            PolygonsNative.Add(TerrainModification.NativePolygonData.FromPolygon(polygon));
        }
        else
        {
            throw new NotImplementedException();
        }
    }

    public void Remove(ITerrainModifier modifier)
    {
        if (modifier is TerrainModificationGradient gradient)
        {
            // A modifier that is not in the container is ignored. The same index is removed from
            // both lists, so they stay aligned whatever order SwapRemove leaves.
            var index = Gradients.IndexOf(gradient);
            if (index == -1) return;
            Gradients.SwapRemove(index);
            // The native entry is read before removal so its memory can be disposed.
            var nativeG = GradientsNative[index];
            nativeG.Dispose();

            GradientsNative.SwapRemove(index);
        }
        else if (modifier is TerrainModificationPath path)
        {
            var index = Paths.IndexOf(path);
            if (index == -1) return;
            Paths.SwapRemove(index);
            var nativeP = PathsNative[index];
            nativeP.Dispose();
            PathsNative.SwapRemove(index);
        }
        else if (modifier is TerrainModificationZone zone)
        {
            var index = Zones.IndexOf(zone);
            if (index == -1) return;
            Zones.SwapRemove(index);

            var nativeZ = ZonesNative[index];
            nativeZ.Dispose();
            ZonesNative.SwapRemove(index);
        }
        else if (modifier is TerrainModificationPolygon polygon)
        {
            var index = Polygons.IndexOf(polygon);
            if (index == -1) return;
            Polygons.SwapRemove(index);

            var nativeZ = PolygonsNative[index];
            nativeZ.Dispose();
            PolygonsNative.SwapRemove(index);
        }
        else
        {
            // Unlike Add, an unknown type throws ArgumentException here.
            throw new ArgumentException();
        }
    }
}
