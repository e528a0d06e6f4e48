/*
 * Returns, as a list, the flow roles visible to the current user in the current environment, both
 * read from the base controller. IUserService already yields RoleViewModel items, so no mapping
 * step is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Roles;

namespace ElbeRix.Portal.Web.Controllers.Api.Role
{
	[PortalSessionActionFilter]
	public class FlowGroupController : BaseApiController
	{
		private readonly IUserService _userService;

		public FlowGroupController(IUserService userService)
		{
			if (userService == null)
			{
				throw new ArgumentNullException(nameof(userService));
			}

			_userService = userService;
		}

		public List<RoleViewModel> Get()
		{
			return _userService.GetFlowRoles(UserName,Environment).ToList();
		}
	}
 
}
