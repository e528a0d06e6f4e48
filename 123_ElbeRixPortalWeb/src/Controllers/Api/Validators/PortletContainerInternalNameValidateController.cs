/*
 * Checks a portlet container internal name through the portlet container hierarchy service. The
 * posted Id and Value both go to Exists, and its boolean is the response body. The constructor
 * rejects a null service, so the field is set for the whole lifetime of the controller.
 */
using System;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Web.Models.Validators;

namespace ElbeRix.Portal.Web.Controllers.Api.Validators
{
	[PortalSessionActionFilter]
	public class PortletContainerInternalNameValidateController : BaseApiController
	{
		private readonly IHierarchicalEntityService<PortletContainerDto> _portletHierarchicalEntityService;

		public PortletContainerInternalNameValidateController(
			IHierarchicalEntityService<PortletContainerDto> 
				portletHierarchicalEntityService)
		{
			if (portletHierarchicalEntityService == null)
			{
				throw new ArgumentNullException(nameof(portletHierarchicalEntityService));
			}

			_portletHierarchicalEntityService = portletHierarchicalEntityService;
		}

		public bool Post([FromBody] ValidateViewModel validateViewModel)
		{
			return _portletHierarchicalEntityService.Exists(validateViewModel.Id,validateViewModel.Value);
		}
	}
}
