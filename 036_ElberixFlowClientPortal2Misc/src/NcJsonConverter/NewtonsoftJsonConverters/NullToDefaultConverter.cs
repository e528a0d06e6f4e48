/*
 * Maps JSON null to default(T) when reading and default(T) back to null when writing. For int, a
 * null reads as 0 and a 0 is written as null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elberix.Flow.Client.Portal2.Misc.NcJsonConverter.NewtonsoftJsonConverters
{
    public class NullToDefaultConverter<T> : JsonConverter where T : struct
    {
        /// <summary>
        /// Matches only T itself, not Nullable&lt;T&gt;.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }
    
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token == null || token.Type == JTokenType.Null)
            {
                return default(T);
            }
    
            // Any non-null token is converted normally through ToObject.
            return token.ToObject(objectType);
        }
    
        public override bool CanWrite => true;
    
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (EqualityComparer<T>.Default.Equals((T) value, default(T)))
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(value);
        }
    }
}
