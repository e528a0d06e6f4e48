/*
 * Adds, updates and deletes portlet containers through the hierarchical entity service. View
 * models are mapped to PortletContainerDto with AutoMapper before each write. New containers are
 * attached to a parent section named in the view model.
 */
using System;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Models;
using AutoMapper;

namespace ElbeRix.Portal.Web.Controllers.Api
{
  [PortalSessionActionFilter]
  public class PortletContainerController : System.Web.Http.ApiController
  {
    private readonly IHierarchicalEntityService<PortletContainerDto> _portletContainerHierarchicalEntityService;

    public PortletContainerController(IHierarchicalEntityService<PortletContainerDto> portletContainerHierarchicalEntityService)
    {
      if (portletContainerHierarchicalEntityService == null)
      {
        throw new ArgumentNullException("portletContainerHierarchicalEntityService");
      }

      _portletContainerHierarchicalEntityService = portletContainerHierarchicalEntityService;
    }

    public int Post(PortletContainerViewModel portletContainerViewModel)
    {
      var portletContainerDto = Mapper.Map<PortletContainerDto>(portletContainerViewModel);
      // The parent is the SectionId carried in the view model. The new container's id returned by
      // Add is sent back as the response.
      return _portletContainerHierarchicalEntityService.Add(portletContainerViewModel.SectionId, portletContainerDto);
    }

    public void Put(int id, PortletContainerViewModel portletContainerViewModel)
    {
      var portletContainerDto = Mapper.Map<PortletContainerDto>(portletContainerViewModel);
      // The id used comes from the route, not from the view model.
      _portletContainerHierarchicalEntityService.Update(id, portletContainerDto);
    }

    public void Delete(int id)
    {
      // Delete passes only the route id to the service.
      _portletContainerHierarchicalEntityService.Delete(id);
    }
  }
}
