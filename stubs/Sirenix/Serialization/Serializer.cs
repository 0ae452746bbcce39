// Stand-in for Sirenix.Serialization.Serializer (Odin Serializer): writes and reads values of T through the JSON
// writer and reader.
namespace Sirenix.Serialization
{
    public abstract class Serializer
    {
        public static Serializer<T> Get<T>()
        {
            return new Serializer<T>();
        }
    }

    public class Serializer<T> : Serializer
    {
        public T ReadValue(JsonDataReader reader)
        {
            return reader.ReadEntry<T>();
        }

        public void WriteValue(string name, T value, JsonDataWriter writer)
        {
            writer.WriteEntry(name, value);
        }
    }
}
