// Stand-in for Sirenix.Serialization.JsonDataReader (Odin Serializer): reads the JSON object of a stream and hands out
// its named values one after the other.
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Sirenix.Serialization
{
    public class JsonDataReader
    {
        readonly DeserializationContext m_context;
        readonly string m_text;
        readonly List<JProperty> m_entries = new List<JProperty>();
        int m_next;

        public JsonDataReader(Stream stream, DeserializationContext context)
        {
            m_context = context ?? new DeserializationContext();
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true))
            {
                // This stub reads and parses the whole stream as one JSON object up front, unlike
                // Odin's reader, which reads tokens as entries are asked for.
                m_text = reader.ReadToEnd();
            }
            if (!string.IsNullOrWhiteSpace(m_text))
            {
                m_entries.AddRange(JObject.Parse(m_text).Properties());
            }
        }

        public string GetDataDump()
        {
            return m_text;
        }

        internal T ReadEntry<T>()
        {
            if (m_next >= m_entries.Count)
            {
                return default;
            }
            JToken token = m_entries[m_next++].Value;
            return token.ToObject<T>(m_context.Serializer);
        }
    }
}
