/*
 * Turns a URL query string into a dictionary that maps each parameter name to its value, using
 * HttpUtility.ParseQueryString.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using HttpUtility = System.Web.HttpUtility;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class UrlDecoderService : IUrlDecoder
    {
        public Dictionary<string, string> DeocdeUrl(string query)
        {
            NameValueCollection parsed = HttpUtility.ParseQueryString(query);
            var result = new Dictionary<string, string>();
            foreach (string key in parsed.Keys)
            {
                // A parameter without an equals sign is stored under a null key, which a
                // Dictionary cannot hold, so it is dropped: for "a=1&b" only a maps to 1.
                if (key == null)
                {
                    continue;
                }

                result.Add(key, parsed[key]);
            }

            return result;
        }
    }
}
