/*
 * Turns JSON text or a JSON stream into a configuration object of type T, matching property names
 * regardless of case and accepting trailing commas.
 */
using System.IO;
using System.Text.Json;

namespace Elberix.Connector.Runtime.Configuration
{
    public static class Parser
    {
        public static T ParseConfigurationFromJson<T>(string source) where T : class, new()
        {
            return JsonSerializer.Deserialize<T>(source, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                AllowTrailingCommas = true
            });
        }

        /// <summary>
        /// Reads the stream synchronously with the same options as the string overload; a JSON null
        /// literal yields null.
        /// </summary>
        public static T ParseConfigurationFromJson<T>(Stream source) where T : class, new()
        {
            return JsonSerializer.Deserialize<T>(source, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                AllowTrailingCommas = true
            });
        }
    }
}
