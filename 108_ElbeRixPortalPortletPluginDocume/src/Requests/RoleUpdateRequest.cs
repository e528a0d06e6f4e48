using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests
{
    /// <summary>
    /// Role Update request
    /// </summary>
    [Route("/saveFlowGroupDocMan", "POST")]
    public class RoleUpdateRequest
    {
        /// <summary>
        /// Role path that is used to update the list
        /// </summary>
        public string RolePath { get; set; }

        /// <summary>
        /// List of Node Ids ready to get updated
        /// </summary>
        public List<int> NodeIds { get; set; }
    }
}
