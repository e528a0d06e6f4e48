using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// Document Management Request object to post on route to Document Request Server API.
    /// </summary>
    [Route("/plugins/documentManagement", "POST")]
    public class DocumentManagementRequest
    {
        /// <summary>
        /// selected document id.
        /// </summary>
        public string Id { get; set; }
    }
}
