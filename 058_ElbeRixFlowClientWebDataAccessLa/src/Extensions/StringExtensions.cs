/*
 * Treats the string as a URL, fetches its JSON response, and deserializes that response into the
 * requested type.
 */
using NServiceKit.Text;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions
{
    public static class StringExtensions
    {
        public static TResponseType GetObjectFromUrlWithJson<TResponseType>(this string json)
        {
            var result = json.GetJsonFromUrl();

            try
            {
                return result.FromJson<TResponseType>();
            }
            catch (Exception)
            {
                // Any deserialization error becomes a FormatException naming the target type and
                // the response length.
                throw new FormatException(string.Format("Can not deserialize the type '{0}' from response with length {1}.", typeof(TResponseType).FullName, result.Length));
            }
        }
    }
}
