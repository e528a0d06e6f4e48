/*
 * Returns a tab for viewing by id, built from the full TabDto and mapped to TabViewerViewModel. It
 * checks that the tab exists first and answers with a not-found error when it does not. The class
 * carries no NcAuthorize attribute.
 */
using System;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using NServiceKit.Common.Web;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Services
{
    public class TabViewerStackService : Service
    {
        private readonly IHierarchicalEntityService<TabDto> tabHierarchicalEntityService;

        public TabViewerStackService(IHierarchicalEntityService<TabDto> tabHierarchicalEntityService)
        {
            this.tabHierarchicalEntityService = tabHierarchicalEntityService;

            if (tabHierarchicalEntityService == null)
                throw new ArgumentNullException("tabHierarchicalEntityService");
        }

        public TabViewerViewModel Get(TabViewerRequest request)
        {
            var tabId = request.Id;
            // Exists and Get are separate calls, and only a failed Exists turns into the not-found
            // response.
            if (tabHierarchicalEntityService.Exists(tabId))
            {
                var tab = tabHierarchicalEntityService.Get(tabId);
                return Mapper.Map<TabViewerViewModel>(tab);
            }

            // HttpError.NotFound makes the reply an HTTP 404 with this message instead of an empty
            // result.
            throw HttpError.NotFound("Requested page not found!");
        }
    }
}
