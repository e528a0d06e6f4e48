/*
 * Reads and saves flow group role assignments. Role trees, either for all roles or for one tab,
 * and the roles of a group identified by Guid are each mapped item by item with AutoMapper and
 * returned as lists. A post passes the group id and its role ids to SaveGroup. The class derives
 * from ApiController, so no user or environment context is used.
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
	public class FlowGroupRoleController : ApiController
	{
		private readonly IFlowGroupRoleService _flowGroupRoleService;

		public FlowGroupRoleController(IFlowGroupRoleService flowGroupRoleService)
		{
			if (flowGroupRoleService == null)
			{
				throw new ArgumentNullException(nameof(flowGroupRoleService));
			}

			_flowGroupRoleService = flowGroupRoleService;
		}

		public List<FlowRoleTreeItemViewModel> GetFlowGroupRoles()
		{
			return _flowGroupRoleService.GetFlowRoles().Select(Mapper.Map<FlowRoleTreeItemViewModel>).ToList();
		}

		public List<FlowRoleTreeItemViewModel> GetTabFlowGroupRoles(int tabId)
		{
			return _flowGroupRoleService.GetTabFlowRoles(tabId).Select(Mapper.Map<FlowRoleTreeItemViewModel>).ToList();
		}

		public List<FlowGroupRoleViewModel> GetFlowGroupRoles(Guid guid)
		{
			return _flowGroupRoleService.GetFlowGroupRoles(guid).Select(Mapper.Map<FlowGroupRoleViewModel>).ToList();
		}

		public void Post([FromBody] GroupRoleViewModel flowGroupRole)
		{
			// Only FlowGroupId and RoleIds from the body are used.
			_flowGroupRoleService.SaveGroup(flowGroupRole.FlowGroupId, flowGroupRole.RoleIds);
		}
	}
}
