/*
 * Serializes with one Json.NET serializer that uses the framework-compatible binder; the field is
 * protected so that a subclass can change its settings.
 */
using System.IO;

using Newtonsoft.Json;

using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.Json
{
    public class JsonDotNetSerializer : ISerializer
    {
        protected readonly JsonSerializer serializer = new JsonSerializer
        {
            SerializationBinder = new DotFrameworkToNetCompatibleSerializationBinder(),
            MaxDepth = 32767
        };

        public void Serialize(object obj, TextWriter writer)
        {
            JsonTextWriter jsonWriter = new JsonTextWriter(writer);
            serializer.Serialize(jsonWriter, obj);
            // The writer is flushed but not disposed, leaving the caller's TextWriter open.
            jsonWriter.Flush();
        }

        public T Deserialize<T>(TextReader reader)
        {
            // Disposing the JsonTextReader also closes the caller's TextReader, because CloseInput
            // defaults to true; the non-generic overload leaves it open.
            using (JsonReader jsonReader = new JsonTextReader(reader))
            {
                return serializer.Deserialize<T>(jsonReader);
            }
        }

        public object Deserialize(TextReader reader, System.Type objectType)
        {
            JsonReader jsonReader = new JsonTextReader(reader);
            return serializer.Deserialize(jsonReader, objectType);
        }
    }
}
