/*
 * Serializes an object to a JSON string by pointing a JsonTextWriter at a StringBuilder through a
 * StringWriter and returning the builder's text.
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
            StringBuilder output = new StringBuilder();

            JsonTextWriter jsonWriter = new JsonTextWriter(new StringWriter(output));
            serializer.Serialize(jsonWriter, obj);
            return output.ToString();
        }
    }
}
