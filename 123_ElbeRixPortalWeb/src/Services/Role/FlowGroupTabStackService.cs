/*
 * Reads and saves the tabs linked to a flow group role. The role path arrives with '-' as
 * separator and is turned back into a '/' path before IFlowGroupTabService is called, and read
 * results are mapped to FlowGroupTabViewModel.
 */
using AutoMapper;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Web.Services.Role
{
    [NcAuthorize]
    public class FlowGroupTabStackService : Service
    {
        private readonly IFlowGroupTabService _flowGroupTabService;

        public FlowGroupTabStackService(IFlowGroupTabService flowGroupTabService)
        {
            if (flowGroupTabService == null)
                throw new ArgumentNullException("flowGroupTabService");

            _flowGroupTabService = flowGroupTabService;
        }

        public List<FlowGroupTabViewModel> Post(GroupTabRequest request)
        {
            // Every hyphen becomes a slash, for example "admin-users" becomes "admin/users". A
            // null Path throws.
            String material = request.Path.Replace('-', '/');

            return _flowGroupTabService.GetFlowGroupTabs(material).Select(Mapper.Map<FlowGroupTabViewModel>).ToList();
        }

        public void Post(SaveGroupTabRequest flowGroupTab)
        {
            String material = flowGroupTab.RolePath.Replace('-', '/');
            // Uses the same hyphen-to-slash conversion as reading, so save and read resolve the
            // same path and pass the tab ids unchanged.
            _flowGroupTabService.SaveGroup(material, flowGroupTab.TabIds);
        }
    }
}
