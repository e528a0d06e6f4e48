/*
 * Serializes an object with the given JsonSerializer's settings and returns the JSON as a string,
 * collected in a StringBuilder behind a StringWriter.
 */
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace ElbeRix.Framework.Json
{
    internal static class JsonSerializerExtensions
    {
        public static string SerializeToString(this JsonSerializer serializer, object obj)
        {
            var builder = new StringBuilder();
            var jsonWriter = new JsonTextWriter(new StringWriter(builder));
            serializer.Serialize(jsonWriter, obj);
            return builder.ToString();
        }
    }
}
