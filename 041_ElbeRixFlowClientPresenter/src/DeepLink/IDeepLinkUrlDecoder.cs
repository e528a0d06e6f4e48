/*
 * Turns a URI's query into key-value pairs, which DeepLinkService checks for the workflowID and
 * server keys.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public interface IDeepLinkUrlDecoder
    {
        Dictionary<string, string> DecodeUriQuery(Uri uri);
    }
}
