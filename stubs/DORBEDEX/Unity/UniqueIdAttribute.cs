// Stand-in for DORBEDEX.Unity.UniqueIdAttribute (studio framework): editor marker on id fields; no runtime effect.
using System;

namespace DORBEDEX.Unity
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class UniqueIdAttribute : Attribute
    {
    }
}
