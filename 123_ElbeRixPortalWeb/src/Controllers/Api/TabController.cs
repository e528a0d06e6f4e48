/*
 * Creates, reads, updates and deletes tabs through the hierarchical entity service, mapping
 * between TabViewModel and TabDto with AutoMapper. New tabs are attached under the portal given by
 * PortalId.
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
  public class TabController : System.Web.Http.ApiController
  {
    private readonly IHierarchicalEntityService<TabDto> _tabHierarchicalEntityService;

    public TabController(IHierarchicalEntityService<TabDto> tabHierarchicalEntityService)
    {
      if (tabHierarchicalEntityService == null)
      {
        throw new ArgumentNullException("tabHierarchicalEntityService");
      }

      _tabHierarchicalEntityService = tabHierarchicalEntityService;
    }

    public int Post(TabViewModel tabViewModel)
    {
      var tabDto = Mapper.Map<TabDto>(tabViewModel);
      // PortalId from the view model selects the parent. The id returned by Add is the response.
      return _tabHierarchicalEntityService.Add(tabViewModel.PortalId, tabDto);
    }

    public void Put(int id, TabViewModel tabViewModel)
    {
      var tabDto = Mapper.Map<TabDto>(tabViewModel);
      // The route id chooses which tab is updated.
      _tabHierarchicalEntityService.Update(id, tabDto);
    }

    public void Delete(int id)
    {
      _tabHierarchicalEntityService.Delete(id);
    }

    /// <summary>
    /// Returns the service's tab mapped to a view model. This is the same source PortalController
    /// uses to fully load its first tab.
    /// </summary>
    public TabViewModel Get(int id)
    {
      var tabDto = _tabHierarchicalEntityService.Get(id);
      return Mapper.Map<TabViewModel>(tabDto);
    }
  }
}
