/*
 * Helpers that convert between heightmap grid coordinates, linear indices and terrain-centered
 * world positions.
 */
using DORBEDEX;
using DORBEDEX.Unity;
using UnityEngine;
public static class TerrainDataUtils {
    public static int ToLinearIndex(TerrainData data, int x, int y) {
        // Row-major by x: with resolution 513, (2, 3) gives 2*513+3 = 1029, and FromLinearIndex
        // turns 1029 back into (2, 3).
        return x * data.heightmapResolution + y;
    }

    public static (int x, int y) FromLinearIndex(TerrainData data, int i) {
        return (i / data.heightmapResolution, i % data.heightmapResolution);
    }

    public static Vector2 WorldPositionAtCoordinates(this TerrainData data, int x, int y) {
        // Grid indices 0 and resolution-1 are mapped onto the minus-half and plus-half edges of
        // the size, so the grid is centered on zero.
        return new Vector2(
            Unit.Map(0, data.heightmapResolution - 1, -0.5f * data.size.x, 0.5f * data.size.x, x),
            Unit.Map(0, data.heightmapResolution - 1, -0.5f * data.size.z, 0.5f * data.size.z, y));
    }

    public static (int x, int y) CoordinatesAtWorldPosition(TerrainData data, Vector2 position) {
        // Maps the centered position onto 0..resolution with clamping, then truncates by the int
        // cast; positions past the edges land on the end values.
        int x = (int)Unit.MapClamped(-data.size.x * 0.5f, data.size.x * 0.5f, 0, data.heightmapResolution, position.x);
        int y = (int)Unit.MapClamped(-data.size.z * 0.5f, data.size.z * 0.5f, 0, data.heightmapResolution, position.y);
        return (x, y);
    }
}
