/*
 * Reads and saves which tabs belong to a flow group. When reading, the group is identified by Guid
 * and each tab DTO is mapped to FlowGroupTabViewModel. A post forwards the group id with its tab
 * ids to IFlowGroupTabService.SaveGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api.Role
{
	[PortalSessionActionFilter]
	public class FlowGroupTabController : ApiController
	{
		private readonly IFlowGroupTabService _flowGroupTabService;

		public FlowGroupTabController(IFlowGroupTabService flowGroupTabService)
		{
			if (flowGroupTabService == null)
			{
				throw new ArgumentNullException(nameof(flowGroupTabService));
			}

			_flowGroupTabService = flowGroupTabService;
		}

		public List<FlowGroupTabViewModel> GetFlowGroups(Guid guid)
		{
			// ToList forces the mapping to run inside the action.
			return _flowGroupTabService.GetFlowGroupTabs(guid).Select(Mapper.Map<FlowGroupTabViewModel>).ToList();
		}

		public void Post([FromBody] GroupTabViewModel flowGroupTab)
		{
			_flowGroupTabService.SaveGroup(flowGroupTab.FlowGroupId, flowGroupTab.TabIds);
		}
	}
}
