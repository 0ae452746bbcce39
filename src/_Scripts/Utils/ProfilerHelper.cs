/*
 * Static profiler helper whose sample method has an empty body.
 */
using UnityEngine;

public static class ProfilerHelper
{
    public static void EndBeginSample(string name)
    {
    }
}
