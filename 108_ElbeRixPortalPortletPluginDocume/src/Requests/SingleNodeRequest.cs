using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>Returns a single node without its children as json object.
    /// </summary>
    [Route("/singleNode", "GET")]
    public class SingleNodeRequest
    {
        /// <summary>
        /// Stores the identity of node.
        /// </summary>
        public int Id { get; set; }
    }
}
