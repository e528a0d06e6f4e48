/*
 * Serializes through a Json.NET serializer that uses the framework-compatible binder and one
 * JsonTrinketConverter. Values the IJsonTrinketConverter accepts are written and read by it, and
 * everything else by Json.NET's default handling. The static helpers wrap a text reader or writer
 * for code that drives the wrappers directly.
 */
using System.IO;

using Newtonsoft.Json;

using ElbeRix.Framework.Json.JsonWrappers;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
    public class JsonTrinketSerializer : ISerializer
    {
        private readonly JsonSerializer serializer;

        public JsonTrinketSerializer(IJsonTrinketConverter jsonTrinketConverter)
        {
            serializer = new JsonSerializer
                             {
                                 SerializationBinder = new DotFrameworkToNetCompatibleSerializationBinder(),
                                 MaxDepth = 32767
                             };

            // Registered converters apply at every nesting level, not only to the root value.
            serializer.Converters.Add(new JsonTrinketConverter(jsonTrinketConverter));
        }

        public static JsonWriterWrapper CreateWriterWrapper(TextWriter writer)
        {
            return new JsonWriterWrapper(new JsonTextWriter(writer));
        }

        public static JsonReaderWrapper CreateReaderWrapper(TextReader reader)
        {
            return new JsonReaderWrapper(new JsonTextReader(reader));
        }

        public void Serialize(object obj, TextWriter writer)
        {
            serializer.Serialize(writer, obj);
        }

        public T Deserialize<T>(TextReader reader)
        {
            // The JsonTextReader is not disposed, so the caller's TextReader stays open.
            return serializer.Deserialize<T>(new JsonTextReader(reader));
        }

        public object Deserialize(TextReader reader, System.Type objectType)
        {
            return serializer.Deserialize(new JsonTextReader(reader), objectType);
        }
    }
}
