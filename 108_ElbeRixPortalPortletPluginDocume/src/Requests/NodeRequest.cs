using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// this reqeust class used to get node form server.
    /// </summary>
    [Route("/plugins/node/{Id*}", "GET")]
    public class NodeRequest
    {
        /// <summary>
        /// already selected ID number.
        /// </summary>
        public int? Id { get; set; }

        /// <summary>
        /// those roles which are assigned to users..
        /// </summary>
        public List<string> RolePaths { get; set; }
    }
}
