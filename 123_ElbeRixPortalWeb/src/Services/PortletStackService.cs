/*
 * Two NServiceKit services over the portal's lower levels, each with handlers chosen by request
 * type. Both derive from NServiceKit's Service rather than BaseService, so they use no session
 * values. Adds go through hierarchical entity services under a parent id: the container for a
 * portlet and the section for a container. Portlet writes read the stored portlet back so the
 * response shows what the store holds, while container writes answer only the new id or nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Order;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services
{
    /// <summary>
    /// Portlets: read, added to a container, changed, removed, reordered; a reset gives a portlet its plug-in's empty configuration.
    /// </summary>
    public class PortletStackService : Service
    {
        private readonly IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService;
        private readonly IEntityService<PortletBaseDto> portletBaseEntityService;
        private readonly IPortletOrderService portletOrderService;
        private readonly IPortletConfigurationService portletConfigurationService;
        private readonly IEnumerable<IPluginPackage> packages;

        /// <summary>
        /// Each dependency is required; a null one throws ArgumentNullException when the service is
        /// built.
        /// </summary>
        public PortletStackService(IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService, IEntityService<PortletBaseDto> portletBaseEntityService,
            IPortletOrderService portletOrderService, IPortletConfigurationService portletConfigurationService, IEnumerable<IPluginPackage> packages)
        {
            this.portletHierarchicalEntityService = portletHierarchicalEntityService ?? throw new ArgumentNullException("portletHierarchicalEntityService");
            this.portletBaseEntityService = portletBaseEntityService ?? throw new ArgumentNullException("portletBaseEntityService");
            this.portletOrderService = portletOrderService ?? throw new ArgumentNullException("portletOrderService");
            this.portletConfigurationService = portletConfigurationService ?? throw new ArgumentNullException("portletConfigurationService");
            this.packages = packages ?? throw new ArgumentNullException("packages");
        }

        public PortletViewModel Get(PortletRequest request)
        {
            if (request.ShouldReset)
            {
                // Picks the package whose Code equals the stored portlet's PortletType; with no
                // match, package is null and null is passed to Set as the configuration.
                var package = packages.FirstOrDefault(x => x.Code == portletHierarchicalEntityService.Get(request.Id).PortletType);
                portletConfigurationService.Set(request.Id, package?.GetEmptyConfigurationObject());
            }
            // Read after any reset, so the returned model carries the configuration just set.
            return Mapper.Map<PortletViewModel>(portletHierarchicalEntityService.Get(request.Id));
        }

        public List<PortletViewModel> Post(PortletsRequest request)
        {
            // One read per id, in the request's order; a repeated id yields a repeated entry.
            return request.PortletIds.Select(id => Mapper.Map<PortletViewModel>(portletHierarchicalEntityService.Get(id))).ToList();
        }

        public List<PortletBaseViewModel> Get(PortletBaseRequest request)
        {
            // Unfiltered, in the order the entity service returns them.
            return portletBaseEntityService.Get().Select(Mapper.Map<PortletBaseViewModel>).ToList();
        }

        [NcAuthorize]
        public PortletViewModel Post(PortletViewModel portletViewModel)
        {
            // Add returns the new id, which is then read back so the stored portlet is returned.
            var id = portletHierarchicalEntityService.Add(portletViewModel.PortletContainerId, Mapper.Map<PortletDto>(portletViewModel));
            return Mapper.Map<PortletViewModel>(portletHierarchicalEntityService.Get(id));
        }

        [NcAuthorize]
        public PortletViewModel Put(PortletViewModel portletViewModel)
        {
            portletHierarchicalEntityService.Update(portletViewModel.Id, Mapper.Map<PortletDto>(portletViewModel));
            // Read back after the update so the caller gets the stored state rather than its own
            // input.
            return Mapper.Map<PortletViewModel>(portletHierarchicalEntityService.Get(portletViewModel.Id));
        }

        [NcAuthorize]
        public void Delete(PortletRequest request)
        {
            portletHierarchicalEntityService.Delete(request.Id);
        }

        [NcAuthorize]
        public void Post(PortletOrderRequest request)
        {
            // Each order entry is mapped to an OrderDto, and the whole list is applied in one call
            // to ApplyTabOrder.
            portletOrderService.ApplyTabOrder(request.Order.Select(Mapper.Map<OrderDto>).ToList());
        }
    }

    /// <summary>
    /// Portlet containers: read, added to a section, changed, removed.
    /// </summary>
    public class PortletContainerStackService : Service
    {
        private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;

        /// <summary>
        /// The container entity service is required; a null one throws ArgumentNullException.
        /// </summary>
        public PortletContainerStackService(IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService)
        {
            this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService ?? throw new ArgumentNullException("portletContainerHierarchicalEntityService");
        }

        public PortletContainerViewModel Get(PortletContainerRequest request)
        {
            return Mapper.Map<PortletContainerViewModel>(portletContainerHierarchicalEntityService.Get(request.Id));
        }

        [NcAuthorize]
        public int Post(PortletContainerViewModel portletContainerViewModel)
        {
            // Returns only the new id, unlike portlet adds, which return the stored model.
            return portletContainerHierarchicalEntityService.Add(portletContainerViewModel.SectionId, Mapper.Map<PortletContainerDto>(portletContainerViewModel));
        }

        [NcAuthorize]
        public void Put(PortletContainerViewModel portletContainerViewModel)
        {
            // The id to update comes from the view model itself.
            portletContainerHierarchicalEntityService.Update(portletContainerViewModel.Id, Mapper.Map<PortletContainerDto>(portletContainerViewModel));
        }

        [NcAuthorize]
        public void Delete(PortletContainerRequest request)
        {
            portletContainerHierarchicalEntityService.Delete(request.Id);
        }
    }
}
