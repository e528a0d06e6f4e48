/*
 * Authorized endpoints for listing, creating, reordering, updating, deleting and fetching tabs.
 * Most handlers map between view models and DTOs with AutoMapper and pass the work to the
 * hierarchical entity services or the tab order service. Fetching a single tab also goes through
 * its sections, containers and portlets. Any portlet whose plugin is not installed, or is marked
 * obsolete, is turned into a placeholder before mapping, so the client gets none of that portlet's
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.Order;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;

namespace ElbeRix.Portal.Web.Services
{
    [NcAuthorize]
    public class TabStackService : BaseService
    {
        /// <summary>
        /// The same tab data is served in two forms: full TabDto records for the detailed list and
        /// single tab, and TabBaseDto records for the light list and the lookup by codes.
        /// </summary>
        private readonly IHierarchicalEntityService<TabDto> tabHierarchicalEntityService;
        private readonly IHierarchicalEntityService<TabBaseDto> tabBaseHierarchicalEntityService;
        private readonly ITabOrderService tabOrderService;
        private readonly IEnumerable<IPluginPackage> packages;
        private readonly PortalUnitOfWork portalUnitOfWork;
        
        public TabStackService(
            IHierarchicalEntityService<TabDto> tabHierarchicalEntityService,
            IHierarchicalEntityService<TabBaseDto> tabBaseHierarchicalEntityService,
            ITabOrderService tabOrderService,
            IEnumerable<IPluginPackage> packages,
            PortalUnitOfWork portalUnitOfWork,
            ICacheDataProvider cacheDataProvider
            )
            : base(cacheDataProvider)
        {
            
            // All five dependencies are checked when the service is built, so a missing
            // registration fails at construction rather than on first use.
            if (tabOrderService == null)
                throw new ArgumentNullException("tabOrderService");

            if (packages == null)
                throw new ArgumentNullException("packages");

            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");

            if (tabHierarchicalEntityService == null)
                throw new ArgumentNullException("tabHierarchicalEntityService");

            if (tabBaseHierarchicalEntityService == null)
                throw new ArgumentNullException("tabBaseHierarchicalEntityService");

            this.tabOrderService = tabOrderService;
            this.packages = packages;
            this.portalUnitOfWork = portalUnitOfWork;
            this.tabHierarchicalEntityService = tabHierarchicalEntityService;
            this.tabBaseHierarchicalEntityService = tabBaseHierarchicalEntityService;
        }

        public IEnumerable<TabViewModel> Get(TabsRequest tabsRequest)
        {
            // ToList runs the mapping before the method returns, rather than leaving a lazy query
            // for the caller.
            return tabHierarchicalEntityService.Get()
                .Select(Mapper.Map<TabViewModel>).ToList();
        }

        public IEnumerable<TabBaseViewModel> Get(TabListRequest tabsRequest)
        {
            return tabBaseHierarchicalEntityService.Get()
                .Select(Mapper.Map<TabBaseViewModel>).ToList();
        }

        public IEnumerable<TabBaseViewModel> Post(TabListByCodesRequest tabsRequest)
        {
            // A POST carries the codes list in the body, and the reply is the light
            // TabBaseViewModel form.
            return tabBaseHierarchicalEntityService.GetByCodes(tabsRequest.Codes)
                .Select(Mapper.Map<TabBaseViewModel>).ToList();
        }

        public int Post(TabViewModel tabViewModel)
        {
            var tabDto = Mapper.Map<TabDto>(tabViewModel);
            // The tab is added under the view model's PortalId, and the service's int result is
            // returned to the caller.
            return tabHierarchicalEntityService.Add(tabViewModel.PortalId, tabDto);
        }

        public void Post(TabOrderRequest tabOrderRequest)
        {
            // Every order entry is mapped to an OrderDto, and the whole list is applied in one
            // call.
            tabOrderService.ApplyTabOrder(tabOrderRequest.Order.Select(Mapper.Map<OrderDto>).ToList());
        }

        public void Put(TabViewModel tabViewModel)
        {
            var tabDto = Mapper.Map<TabDto>(tabViewModel);
            tabHierarchicalEntityService.Update(tabViewModel.Id, tabDto);
        }

        public void Delete(TabRequest request)
        {
            tabHierarchicalEntityService.Delete(request.Id);
        }

        public TabViewModel Get(TabRequest request)
        {
            // Obsolete plugins are loaded once per request and held in a list, so the per-portlet
            // check below does not query the repository again.
            var obsoletePlugins = portalUnitOfWork.PluginRepository.Get()
                .Where(x => x.State == PluginState.Obsolete).ToList();
            // The DTO is changed in place below, so the placeholder edits are in the result before
            // it is mapped.
            var result = this.tabHierarchicalEntityService.Get(request.Id);

            foreach (var section in result.Sections)
            {
                foreach (var portletContainer in section.PortletContainers)
                {
                    foreach (var portlet in portletContainer.Portlets)
                    {
                        // A portlet is kept only if an installed package has its type and that
                        // type is not on the obsolete list. Example: type Chart with a Chart
                        // package and no obsolete Chart is kept; if Chart is marked obsolete or no
                        // package has Chart, it is replaced.
                        if (!packages.Any(x => x.Code == portlet.PortletType
                                               && obsoletePlugins.All(o => o.Code != portlet.PortletType)))
                        {
                            portlet.Commands = null;
                            // Content is built before PortletType is overwritten, so the message
                            // shows the original plugin type.
                            portlet.Content = "Plugin " + portlet.PortletType + " is no longer supported!";
                            portlet.PortletType = PluginState.Obsolete.ToString();

                            // Every configuration field is cleared, so the client gets only the
                            // placeholder text and the Obsolete type.
                            portlet.DataSourceType = null;
                            portlet.Properties = null;
                            portlet.Queries = null;
                            portlet.Senders = null;
                            portlet.Workflows = null;
                        }
                    }
                }
            }

            return Mapper.Map<TabViewModel>(result);
        }
    }
}
