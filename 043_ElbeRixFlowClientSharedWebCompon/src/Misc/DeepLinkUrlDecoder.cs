/*
 * Turns a URI's query string into a dictionary of parameter names and values.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using System.Web;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class DeepLinkUrlDecoder : IDeepLinkUrlDecoder
    {
        public Dictionary<string, string> DecodeUriQuery(Uri uri)
        {
            // ParseQueryString URL-decodes values and merges repeated names, so "a=1&a=2" gives
            // one key whose value is "1,2". Keys are therefore unique and Add cannot throw.
            var nameValueCollection = HttpUtility.ParseQueryString(uri.Query);

            var recordSet = new Dictionary<string, string>();

            foreach (var key in nameValueCollection.Keys.Cast<string>())
            {
                var value = nameValueCollection[key];

                // A parameter without '=' comes with a null key; it names no input and is skipped.
                if (key is { } && value is { })
                {
                    recordSet.Add(key, value);
                }
            }

            return recordSet;
        }
    }
}
