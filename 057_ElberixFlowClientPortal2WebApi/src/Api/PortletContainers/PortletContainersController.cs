/*
 * Exposes HTTP endpoints under api/portletContainers that forward each request to one of two
 * injected services, with no logic of their own beyond unpacking request bodies. Reads, updates,
 * positioning, resizing, attaching, clipboard pasting, aligning and copying go to the portlet
 * container service, while deletion goes to the hierarchical entity service. Every action shares
 * the [NcAuthorize] attribute set on the class. Several actions are overloads named Put and are
 * told apart only by their routes.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;


namespace Elberix.Flow.Client.Portal2.Web.Api.Api.PortletContainers
{
    /// <summary>
    /// Controller for executing operations on portlet containers
    /// </summary>
    [Route("api/portletContainers")]
    [NcAuthorize]
    public class PortletContainersController : BaseController
    {
        /// <summary>
        /// Used only by Delete, so container removal takes the hierarchical path while every other
        /// operation goes through portletContainerService.
        /// </summary>
        private readonly IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService;
        private readonly IPortletContainerService portletContainerService;

        /// <summary>
        /// constructor
        /// </summary>
        public PortletContainersController(IHeaders headers, IHeadersReader headersReader, IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService, IPortletContainerService portletContainerService) : base(headers, headersReader)
        {
            // Both services are checked at construction, so a missing registration fails when the
            // controller is created and not on the first request that needs it.
            this.portletContainerService = portletContainerService ?? throw new ArgumentNullException(
                                               nameof(portletContainerService));
            this.portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService ??
                                                             throw new ArgumentNullException(
                                                                 nameof(portletContainerHierarchicalEntityService));
        }

        [HttpGet]
        [Route("{id}")]
        public PortletContainerDto Get(int id)
        {
            // Returns whatever the service yields for the id, with no not-found handling in this
            // action.
            return portletContainerService.Get(id);
        }

        [HttpPut]
        public bool Put([FromBody] PortletContainerDto portletContainer)
        {
            // The action returns true whenever Update returns; a failure surfaces as an exception,
            // never as false.
            portletContainerService.Update(portletContainer);

            return true;
        }

        [HttpPut]
        [Route("positions")]
        public void Put([FromBody] List<PortletContainerDto> portletContainers)
        {
            // Items are sent to UpdatePosition one by one in list order; an exception from one
            // item stops the loop, so later items are not processed, and an empty list does
            // nothing.
            foreach (var pc in portletContainers)
            {
                portletContainerService.UpdatePosition(pc);
            }
        }
        [HttpDelete]
        [Route("{id}")]
        public void Delete(int id)
        {
            // Deletion uses the hierarchical service, not portletContainerService.
            portletContainerHierarchicalEntityService.Delete(id);
        }

        [HttpPut]
        [Route("portlets/resize")]
        public void Put([FromBody] ResizeAttachedPortletsDto resizeAttachedPortletsDto)
        {
            // The whole resize DTO is passed through unchanged.
            portletContainerService.ResizeAttachedPortlets(resizeAttachedPortletsDto);
        }

        [HttpPut]
        [Route("portlets/attach")]
        public void Put([FromBody] AttachPortletsDto attachPortletsDto)
        {
            // Only the portlet ids and target container id are taken from the body.
            portletContainerService.AttachPortlets(attachPortletsDto.PortletIds, attachPortletsDto.TargetPortletContainerId);
        }

        [HttpPut]
        [Route("portlets/clipboard")]
        public int Put([FromBody] AttachClipboardDto attachClipboardDto)
        {
            // The body must carry a PortletContainer, because its NavigationItemId is read
            // separately; SessionContext from the base controller is also passed, and the returned
            // int is sent to the caller.
            return portletContainerService.AttachClipboard(attachClipboardDto.PortletIds, attachClipboardDto.PortletContainer, attachClipboardDto.PortletContainer.NavigationItemId, SessionContext);
        }

        [HttpPut]
        [Route("{id}/portlets/align")]
        public void Put(int id)
        {
            // This overload takes no body; the container to align comes only from the route id.
            portletContainerService.AlignPortletsInContainer(id);
        }

        /// <summary>
        /// Copy a set of portlets to the target container
        /// </summary>
        /// <param name="copyPortletsDto"></param>
        /// <returns>The container that should be selected after the copy operation</returns>
        [HttpPut]
        [Route("portlets/copy")]
        public PortletContainerDto Put([FromBody] CopiedPortletsDto copyPortletsDto)
        {
            // Only the ids and the copied container are passed on; the service decides which
            // container is returned.
            return portletContainerService.CopyPortletsToContainer(copyPortletsDto.PortletIds,
                                                                   copyPortletsDto.CopiedPortletContainer);
        }
    }
}
