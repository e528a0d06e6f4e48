/*
 * Lists, creates, updates and deletes portlets for requests that pass PortalSessionActionFilter.
 * Listing reads flat base records from one entity service, while writes go through a hierarchical
 * service that places each portlet under a container. Post and Put both reload the stored portlet
 * after writing, so the caller gets the saved state rather than its own input mapped back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using AutoMapper;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    [PortalSessionActionFilter]
    public class PortletController : ApiController
    {
        private readonly IHierarchicalEntityService<PortletDto> _portletHierarchicalEntityService;
        private readonly IEntityService<PortletBaseDto> _portletBaseEntityService;

        public PortletController(
            IHierarchicalEntityService<PortletDto> portletHierarchicalEntityService,
            IEntityService<PortletBaseDto> portletBaseEntityService)
        {
            if (portletHierarchicalEntityService == null)
                throw new ArgumentNullException("portletHierarchicalEntityService");
            if (portletBaseEntityService == null)
                throw new ArgumentNullException("portletBaseEntityService");

            _portletHierarchicalEntityService = portletHierarchicalEntityService;
            _portletBaseEntityService = portletBaseEntityService;
        }

        public IEnumerable<PortletBaseViewModel> Get()
        {
            // Select is lazy, so the mapping runs when Web API serializes the response, not inside
            // this method.
            return _portletBaseEntityService.Get().Select(Mapper.Map<PortletBaseViewModel>);
        }
        
        public PortletViewModel Post(PortletViewModel portletContainerViewModel)
        {
            var portletDto = Mapper.Map<PortletDto>(portletContainerViewModel);
            // The container id from the view model picks the parent, and the id that is returned
            // is used to reload the new portlet.
            int id = _portletHierarchicalEntityService.Add(portletContainerViewModel.PortletContainerId, portletDto);
            var newPortletDto = _portletHierarchicalEntityService.Get(id);
            return Mapper.Map<PortletViewModel>(newPortletDto);
        }

        public PortletViewModel Put(int id, PortletViewModel portletContainerViewModel)
        {
            var portletDto = Mapper.Map<PortletDto>(portletContainerViewModel);
            // The id from the route, not any id in the body, selects the portlet to update.
            _portletHierarchicalEntityService.Update(id, portletDto);
            return Mapper.Map<PortletViewModel>(_portletHierarchicalEntityService.Get(id));
        }

        public void Delete(int id)
        {
            _portletHierarchicalEntityService.Delete(id);
        }
    }
}
