// Stand-in for Sirenix.Serialization.OdinSerializeAttribute (Odin Serializer): marks a field or property to serialise.
using System;

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}
