/*
 * Appends a suffix only when it is missing, so "api" becomes "api/" and "api/" stays unchanged.
 */
namespace Elberix.Connector.Generators.API.OData
{
    public static class StringExtensions
    {
        public static string EnsureEndsWith(this string source, string suffix)
        {
            if (source.EndsWith(suffix))
            {
                return source;
            }

            return source + suffix;
        }
    }
}
