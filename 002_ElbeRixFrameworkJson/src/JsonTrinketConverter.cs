/*
 * Adapts an IJsonTrinketConverter to Json.NET's JsonConverter: Json.NET asks CanConvert about each
 * type, and for the types it accepts, reads and writes go to the inner converter through wrappers
 * around the Json.NET reader or writer.
 */
using System;
using Newtonsoft.Json;
using ElbeRix.Framework.Json.JsonWrappers;

namespace ElbeRix.Framework.Json
{
    public class JsonTrinketConverter : JsonConverter
    {
        private readonly IJsonTrinketConverter jsonTrinketConverter;

        public JsonTrinketConverter(IJsonTrinketConverter jsonTrinketConverter)
        {
            this.jsonTrinketConverter = jsonTrinketConverter;
        }

        public override bool CanConvert(Type objectType)
        {
            return jsonTrinketConverter.CanConvert(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The serializer is not passed on, so the inner converter handles nested values
            // itself.
            jsonTrinketConverter.WriteJson(new JsonWriterWrapper(writer), value);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return jsonTrinketConverter.ReadJson(new JsonReaderWrapper(reader), objectType, existingValue);
        }
    }
}
