/*
 * Reads any date string, honoring its offset, as a UTC DateTime, and writes DateTime values as ISO
 * 8601 Zulu strings via GetZuluTimeWithoutCulture.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Elberix.Flow.Client.Portal2.Web.Api.Misc.ExtensionMethods;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc.Converters
{
    public class DateTimeConverter : JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A value at 10:00 with offset +02:00 is read as 08:00 UTC.
            return DateTimeOffset.Parse(reader.GetString()).UtcDateTime;
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            var date = value.GetZuluTimeWithoutCulture();
            writer.WriteStringValue(date);
        }
    }
}
