// Stand-in for Sirenix.Serialization.SerializationContext/DeserializationContext (Odin Serializer): the Newtonsoft
// settings used to write and read values the way Odin's Unity policy does.
using Newtonsoft.Json;

namespace Sirenix.Serialization
{
    public class SerializationContext
    {
        internal readonly JsonSerializer Serializer = OdinContractResolver.CreateSerializer();
    }

    public class DeserializationContext
    {
        internal readonly JsonSerializer Serializer = OdinContractResolver.CreateSerializer();
    }
}
