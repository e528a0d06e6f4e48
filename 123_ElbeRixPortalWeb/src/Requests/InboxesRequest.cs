/*
 * Empty request DTO matched to GET /plugins/inboxes, carrying no parameters.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins/inboxes", "GET")]
    public class InboxesRequest
    {
    }
}
