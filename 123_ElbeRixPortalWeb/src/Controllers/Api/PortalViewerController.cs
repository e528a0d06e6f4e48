/*
 * Builds the portal view for the current user and environment, both taken from the base
 * controller. The portal summary is mapped to PortalViewerViewModel. Only the first tab is then
 * reloaded in full through the tab hierarchy service and flagged as loaded, while later tabs keep
 * their summary mapping.
 */
using System;
using System.Linq;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
	[PortalSessionActionFilter]
	public class PortalViewerController : BaseApiController
	{
		private readonly IPortalService _portalService;

		private readonly IHierarchicalEntityService<DTO.TabDto> _tabHierarchicalEntityService;

		public PortalViewerController(IPortalService portalService, IHierarchicalEntityService<DTO.TabDto> tabHierarchicalEntityService)
		{
		    if (portalService == null)
		    {
                throw new ArgumentNullException(nameof(portalService));
		    }

			if (tabHierarchicalEntityService == null)
			{
				throw new ArgumentNullException(nameof(tabHierarchicalEntityService));
			}

			_portalService = portalService;
			_tabHierarchicalEntityService = tabHierarchicalEntityService;
		}

		public PortalViewerViewModel Get()
		{
			DTO.PortalBaseDto portalBase = _portalService.GetPortalForView(UserName,Environment);

			// If there is no portal for this user and environment, the action returns null rather
			// than an empty model.
			if (portalBase == null)
			{
				return null;
			}

			var portalViewerModel = Mapper.Map<PortalViewerViewModel>(portalBase);

			//We need to get details for first tab and set IsLoaded to true.

			if (portalViewerModel.Tabs.Count > 0)
			{
				var tabDto = _tabHierarchicalEntityService.Get(portalViewerModel.Tabs.First().Id);

				// The first slot is replaced by a new mapping of the full tab DTO, so IsLoaded has
				// to be set after this assignment or the new object would not carry it.
				portalViewerModel.Tabs[0] = Mapper.Map<TabViewerViewModel>(tabDto);
				portalViewerModel.Tabs.First().IsLoaded = true;
			}

			return portalViewerModel;
		}
	}
}
