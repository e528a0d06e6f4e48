/*
 * Serves portlet endpoints under api/portlets, creating, reading, updating and deleting portlets
 * through a hierarchical entity service, and checking whether an id or unique identifier is
 * already taken. Creating a portlet can also create its container first, through a second
 * hierarchical service, when the request names no saved container. [NcAuthorize] is set on each
 * writing action and on validation, but not on Get or on the class.
 */
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Models.Portlets;
using System;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Portlets
{
    /// <summary>
    /// Controller for executing operations on portlets
    /// </summary>
    [Route("api/portlets")]
    public class PortletsController : BaseController
    {
        /// <summary>
        /// Used only by Put to map the incoming PortletDto before it is saved.
        /// </summary>
        private readonly IMapper mapper;
        private readonly IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService;
        private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;
        /// <summary>
        /// Used only by the create action, before anything is written.
        /// </summary>
        private readonly IPluginPackageService pluginPackageService;

        /// <summary>
        /// constructor
        /// </summary>
        public PortletsController(IHeaders headers, IHeadersReader headersReader, IMapper mapper, IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService, IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService, IPluginPackageService pluginPackageService) : base(headers, headersReader)
        {
            // Each dependency is checked here, so a missing registration fails at construction.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));

            this.portletHierarchicalEntityService = portletHierarchicalEntityService ??
                                                    throw new ArgumentNullException(nameof(portletHierarchicalEntityService));

            this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService ??
                                                             throw new ArgumentNullException(
                                                                 nameof(portletContainerHierarchicalEntityService));

            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
        }

        [HttpPost]
        [NcAuthorize]
        public PortletDto Post([FromBody] PortletCreateCommand portlet)
        {
            // This runs before any container or portlet is added, so an exception from the lookup
            // stops the request before anything is written; its return value is not used.
            pluginPackageService.GetPluginPackageByCode(portlet.PortletType);

            var containerId = portlet.PortletContainer.Id;

            // A container id of 0 marks a container that is not saved yet: it is added under its
            // NavigationItemId and the new id replaces 0. For example, a body with container Id 0
            // might yield a new container with Id 42, and the portlet is then added under 42.
            if (containerId == 0)
            {
                var newPortletContainer = portletContainerHierarchicalEntityService.Add(portlet.PortletContainer, portlet.PortletContainer.NavigationItemId);
                containerId = newPortletContainer.Id;
            }

            // Only type, title and container id are taken from the command; other fields of the
            // new portlet keep their defaults.
            var portletToSave = new PortletDto
            {
                PortletType = portlet.PortletType,
                Title = portlet.Title,
                PortletContainerId = containerId
            };

            // The container id is passed both inside the DTO and as the parent argument to Add.
            return portletHierarchicalEntityService.Add(portletToSave, containerId);
        }

        [HttpGet]
        [Route("{id}")]
        public PortletDto Get(int id)
        {
            // Unlike the writing actions, this read has no [NcAuthorize] attribute.
            return portletHierarchicalEntityService.Get(id);
        }

        [HttpPut]
        [Route("{id}")]
        [NcAuthorize]
        public void Put(int id, [FromBody] PortletDto portlet)
        {
            // The body goes through the mapper before Update.
            var portletToSave = mapper.Map<PortletDto>(portlet);
            portletHierarchicalEntityService.Update(portletToSave);
        }

        [HttpDelete]
        [Route("{id}")]
        [NcAuthorize]
        public void Delete(int id)
        {
            portletHierarchicalEntityService.Delete(id);
        }

        /// <summary>
        /// Determine that no portlet with the id or unique Id exists yet
        /// </summary>
        [HttpPost]
        [Route("validation")]
        [NcAuthorize]
        public bool Post([FromBody] PortletDto portlet)
        {
            // The result is inverted, so true means neither the id nor the unique identifier is in
            // use, and false means a conflict.
            return !portletHierarchicalEntityService.Exists(portlet.Id, portlet.UniqueIdentifier);
        }
    }
}
