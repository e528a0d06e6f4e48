using ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Services
{
    public interface IFlowGroupDocManService
    {
        /// <summary>
        /// Lists the folder links held by the group gid.
        /// </summary>
        List<FlowGroupDocManViewModel> GetFlowGroupNodes(Guid gid);
        /// <summary>
        /// Saves nodeIds as the folder links for group gid.
        /// </summary>
        void SaveGroup(Guid gid, List<int> nodeIds);
    }
}
