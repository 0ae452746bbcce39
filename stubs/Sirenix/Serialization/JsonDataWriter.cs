// Stand-in for Sirenix.Serialization.JsonDataWriter (Odin Serializer): collects named values into one JSON object
// and writes it to the stream on FlushToStream.
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sirenix.Serialization
{
    public class JsonDataWriter
    {
        readonly Stream m_stream;
        readonly SerializationContext m_context;
        readonly JObject m_root = new JObject();

        public bool FormatAsReadable { get; set; }
        /// <summary>
        /// This stub sets the flag but never reads it; in Odin it makes the writer write each type
        /// name in full only once.
        /// </summary>
        public bool EnableTypeOptimization { get; set; }

        public JsonDataWriter(Stream stream, SerializationContext context, bool formatAsReadable = true)
        {
            m_stream = stream;
            m_context = context ?? new SerializationContext();
            FormatAsReadable = formatAsReadable;
        }

        internal void WriteEntry<T>(string name, T value)
        {
            using (JTokenWriter writer = new JTokenWriter())
            {
                m_context.Serializer.Serialize(writer, value, typeof(T));
                m_root[name] = writer.Token ?? JValue.CreateNull();
            }
        }

        public void FlushToStream()
        {
            using (StreamWriter writer = new StreamWriter(m_stream, new UTF8Encoding(false), 1024, true))
            {
                writer.Write(m_root.ToString(FormatAsReadable ? Formatting.Indented : Formatting.None));
            }
            m_stream.Flush();
        }
    }
}
