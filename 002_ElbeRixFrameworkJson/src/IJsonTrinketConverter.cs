/*
 * Converter contract shaped like Newtonsoft's JsonConverter, but it takes this library's reader
 * and writer wrappers and has no serializer argument.
 */
using System;
using ElbeRix.Framework.Json.JsonWrappers;

namespace ElbeRix.Framework.Json {
    public interface IJsonTrinketConverter {
        bool CanConvert(Type objectType);
        void WriteJson(JsonWriterWrapper writer, object value);
        object ReadJson(JsonReaderWrapper reader, Type objectType, object existingValue);
    }
}
