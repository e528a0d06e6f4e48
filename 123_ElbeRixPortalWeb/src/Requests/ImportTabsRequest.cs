/*
 * Empty request for POST /importTabs; the handler reads form fields and uploaded files instead.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/importTabs", "POST")]
    public class ImportTabsRequest
    {
    }
}
