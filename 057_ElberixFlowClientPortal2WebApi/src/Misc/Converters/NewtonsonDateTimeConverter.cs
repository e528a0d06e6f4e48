/*
 * Keeps IsoDateTimeConverter's reading but writes DateTime values as ISO 8601 Zulu strings; any
 * other value is written as its ToString() text.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc.ExtensionMethods;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc.Converters
{
    public class NewtonsonDateTimeConverter : IsoDateTimeConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var textDate = value.ToString();

            if (value is DateTime inputDate)
            {
                textDate = inputDate.GetZuluTimeWithoutCulture();
            }

            writer.WriteValue(textDate);
        }
    }
}
