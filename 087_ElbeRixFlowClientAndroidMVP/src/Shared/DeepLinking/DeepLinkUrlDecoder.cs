/*
 * Turns a URI's query string into a dictionary of decoded parameter names and values. A null URI
 * gives an empty dictionary.
 */
using ElbeRix.Flow.Client.Presenter.DeepLink;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.DeepLinking
{
    public class DeepLinkUrlDecoder: IDeepLinkUrlDecoder
    {
        public Dictionary<string, string> DecodeUriQuery( Uri uri )
        {
            var dict = new Dictionary<string, string>();
            if( uri == null )
                return dict;

            var colNameValue = System.Web.HttpUtility.ParseQueryString( uri.Query );

            foreach( var key in colNameValue.Keys )
            {
                var keystr = (string) key;
                // A parameter without '=' comes with a null key; it names no input and is skipped.
                if( keystr == null )
                    continue;
                // ParseQueryString merges repeated names into one comma-joined value, so
                // "?a=1&a=2" yields "1,2" and Add sees each key once.
                dict.Add( keystr, colNameValue[ keystr ] ?? string.Empty );
            }

            return dict;
        }
    }
}
