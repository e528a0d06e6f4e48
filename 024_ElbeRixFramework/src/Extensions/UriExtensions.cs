/*
 * Parses a URI's query with HttpUtility into a dictionary of names to values.
 */
using System.Web;

namespace ElbeRix.Framework.Extensions;

public static class UriExtensions
{
    public static Dictionary<string, string> GetParameters(this Uri uri)
    {
        var nameValueCollection = HttpUtility.ParseQueryString(uri.Query);
        if (nameValueCollection.Count == 0 || nameValueCollection.AllKeys.Length == 0)
        {
            return [];
        }

        var parameters = new Dictionary<string, string>(nameValueCollection.AllKeys.Length);
        foreach (var parameterName in nameValueCollection.AllKeys)
        {
            // Nameless entries such as "?flag" have a null key and are skipped.
            if (parameterName is not null)
            {
                // A repeated name such as a=1&a=2 arrives as one key whose value is "1,2", so Add
                // never sees a duplicate.
                var parameterValue = nameValueCollection[parameterName];
                parameters.Add(parameterName, parameterValue);
            }
        }

        return parameters;
    }
}
