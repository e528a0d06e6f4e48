/*
 * Turns a Uri's query string into a name-to-value dictionary, returning an empty dictionary for a
 * null Uri.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using ElbeRix.Flow.Client.Presenter.DeepLink;

namespace ElbeRix.Flow.Client.Android.NG.Shared.DeepLinking
{
    
    public class DeepLinkUrlDecoder : IDeepLinkUrlDecoder
    {
        public Dictionary<string, string> DecodeUriQuery(Uri uri)
        {
            var parameters = new Dictionary<string, string>();
            if (uri == null)
            {
                return parameters;
            }

            // ParseQueryString URL-decodes names and values and merges repeated names, so Add
            // below meets no duplicates; for example a=1&a=2 gives a mapped to 1,2.
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);

            foreach (var key in query.Keys)
            {
                // A parameter without '=' comes with a null key; it names no input and is skipped.
                if (key == null)
                {
                    continue;
                }
                // A name whose value is null is kept with an empty string.
                parameters.Add((string)key, query[(string)key] ?? string.Empty);
            }

            return parameters;
        }
    }
}
