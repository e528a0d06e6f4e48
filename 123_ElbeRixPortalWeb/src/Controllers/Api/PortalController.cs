/*
 * Reads, creates and updates the portal through IPortalService, mapping between view models and
 * DTOs with AutoMapper. Get loads the portal in its base form. It then swaps in a fully loaded
 * version of the first tab only, taken from the hierarchical tab service and flagged IsLoaded. Any
 * other tabs stay as the base mapping produced them.
 */
using System;
using System.Web;
using System.Linq;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Web.Models;
using AutoMapper;

namespace ElbeRix.Portal.Web.Controllers.Api
{
  [PortalSessionActionFilter]
  public class PortalController :  BaseApiController
  {
    private readonly IPortalService _portalService;
    private readonly IHierarchicalEntityService<TabDto> _tabHierarchicalEntityService;
    
    public PortalController(IPortalService portalService, IHierarchicalEntityService<TabDto> tabHierarchicalEntityService)
    {
      if (portalService == null)
      {
        throw new ArgumentNullException("portalService");
      }

      if (tabHierarchicalEntityService == null)
      {
        throw new ArgumentNullException("tabHierarchicalEntityService");
      }

      this._portalService = portalService;
      _tabHierarchicalEntityService = tabHierarchicalEntityService;
    }

    public PortalViewModel Get()
    {
      // When no portal exists, null is returned to the caller and no mapping is attempted.
      var portalDto = this._portalService.Get<PortalBaseDto>();

      if (portalDto == null)
      {
        return null;
      }

      var result = Mapper.Map<PortalViewModel>(portalDto);

      // Only the first tab is replaced. The other tabs keep IsLoaded as the base mapping set it.
      if (result.Tabs.Count > 0)
      {
        var tab = _tabHierarchicalEntityService.Get(result.Tabs.First().Id);
        result.Tabs[0] = Mapper.Map<TabViewModel>(tab);
        result.Tabs.First().IsLoaded = true;
      }

      return result;
    }

    public void Put(int id, PortalViewModel portalViewModel)
    {
      // Put and Post both map to the full PortalDto rather than PortalBaseDto. Put takes the id
      // from the route.
      var portalDto = Mapper.Map<PortalDto>(portalViewModel);
      this._portalService.Update(id, portalDto);
    }

    public void Post(PortalViewModel portalViewModel)
    {
      var portalDto = Mapper.Map<PortalDto>(portalViewModel);
      this._portalService.Add(portalDto);
    }
  }
}
