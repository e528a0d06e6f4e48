/*
 * Lets clients read and save which document tree nodes belong to a flow group. Both actions pass
 * straight through to IFlowGroupDocManService: the GET takes a group Guid, and the POST sends the
 * group id together with the chosen node ids.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.PortletPlugin.Filters;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Controllers
{
    [PortalSessionActionFilter]
    public class FlowGroupDocManController : ApiController
    {
        private readonly IFlowGroupDocManService _flowGroupDocManService;

        public FlowGroupDocManController(IFlowGroupDocManService flowGroupDocManService)
        {
            if (flowGroupDocManService == null)
            {
                throw new ArgumentNullException("flowGroupDocManService");
            }

            _flowGroupDocManService = flowGroupDocManService;
        }

        /// <summary>
        /// The attribute is needed because the action name doesn't start with Get, and Web API only
        /// infers the HTTP verb from that prefix.
        /// </summary>
        [HttpGet]
        public List<FlowGroupDocManViewModel> FlowGroupDocMans(Guid guid)
        {
            return _flowGroupDocManService.GetFlowGroupNodes(guid);
        }

        public void Post(GroupDocManViewModel groupDocManViewModel)
        {
            _flowGroupDocManService.SaveGroup(groupDocManViewModel.FlowGroupId, groupDocManViewModel.NodeIds);
        }
    }
}
