/*
 * Returns one tab, loaded by id from the hierarchical tab service and mapped to a
 * TabViewerViewModel, for requests that pass PortalSessionActionFilter.
 */
using System;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    [PortalSessionActionFilter]
    public class TabViewerController : ApiController
    {
        private readonly IHierarchicalEntityService<TabDto> _tabHierarchicalEntityService;

        public TabViewerController(IHierarchicalEntityService<TabDto> tabHierarchicalEntityService)
        {
            if (tabHierarchicalEntityService == null)
                throw new ArgumentNullException("tabHierarchicalEntityService");
            _tabHierarchicalEntityService = tabHierarchicalEntityService;
        }

        public TabViewerViewModel Get(int id)
        {
            var tabDto = _tabHierarchicalEntityService.Get(id);
            // The DTO is mapped just as the service returns it, with no check here.
            return Mapper.Map<TabViewerViewModel>(tabDto);
        }
    }
}
