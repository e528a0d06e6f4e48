/*
 * Looks up request headers by the exact key first, then by the key's lowercase form, so a key such
 * as "Language" also matches "language".
 */
using Microsoft.AspNetCore.Http;
using System;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
    public class HeadersReader : IHeadersReader
    {
        public bool ContainsKey(IHeaderDictionary headers, string key)
        {
            if (headers.ContainsKey(key))
            {
                return true;
            }

            if (headers.ContainsKey(key.ToLower()))
            {
                return true;
            }

            return false;
        }

        public string GetValue(IHeaderDictionary headers, string key)
        {
            if (headers.ContainsKey(key))
            {
                return headers[key];
            }

            if (headers.ContainsKey(key.ToLower()))
            {
                return headers[key.ToLower()];
            }

            // When neither form is present, GetValue throws instead of returning null. ContainsKey
            // is the way to probe for a header without an exception.
            throw new ArgumentException("key does not exist in the headers");
        }
    }
}
