/*
 * Forwards both calls to one shared Json.NET serializer, so its settings fix the format: type
 * names appear only where a runtime type differs from the declared one, and they are resolved
 * through SerializationBinder.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json
{
    public class DefaultFastSerializer : IFastSerializer
    {
        public object Deserialize(TextReader reader, Type type)
        {
            return _serializer.Deserialize(reader, type);
        }

        public void Serialize(TextWriter writer, object value)
        {
            _serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Date-like strings stay strings instead of becoming DateTime values.
        /// </summary>
        private readonly JsonSerializer _serializer = new JsonSerializer
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new SerializationBinder(),
            DateParseHandling = DateParseHandling.None,
            MaxDepth = 32767
        };
    }
}
