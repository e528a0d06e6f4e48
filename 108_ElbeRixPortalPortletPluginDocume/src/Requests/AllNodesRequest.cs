using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// All node Request, this will send tree node request to server
    /// </summary>
    [Route("/allNodes", "GET")]
    public class AllNodesRequest
    {
    }
}
