/*
 * Pairs a list of chunk indices with a list of path indices.
 */
using System.Collections.Generic;

public class TerrainInvalidationResult
{
    public List<int> Chunks;
    public List<int> Paths;
}
