/*
 * Renders a REST request's absolute URI as a "Uri: " log fragment, or returns an empty string for
 * a null request.
 */
using Cirrious.MvvmCross.Plugins.Network.Rest;

namespace ElbeRix.Flow.Client.Core.Extensions
{
  static public class MvxRestRequestExtension
  {
    static public string UriLog(this MvxRestRequest restRequest)
    {
      if (restRequest != null)
      {
        return "Uri: " + restRequest.Uri.AbsoluteUri;
      }
      else
        return string.Empty;
    }
  }
}
