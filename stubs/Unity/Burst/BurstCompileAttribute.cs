// Stand-in for Unity.Burst.BurstCompileAttribute (Unity Burst package): marks jobs for Burst; no effect here.
using System;

namespace Unity.Burst
{
    public class BurstCompileAttribute : Attribute
    {
    }
}
