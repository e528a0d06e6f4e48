using System.Text.Json;

namespace Elberix.Connector.ApiConnector.Shared.Extensions
{
    /// <summary>
    /// Reads a response object as another response type with the same members, through JSON: a
    /// response that arrived as its base type becomes the concrete type asked for.
    /// </summary>
    public static class JsonExtensions
    {
        public static T From<T>(object value)
        {
            if (value == null)
                return default;
            if (value is T typed)
                return typed;
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value, value.GetType()));
        }
    }
}
