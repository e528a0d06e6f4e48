/*
 * Adds, updates and deletes sections through the hierarchical entity service, mapping view models
 * to SectionDto with AutoMapper. Each new section is attached under the tab named by the view
 * model's TabId.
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
  public class SectionController : System.Web.Http.ApiController
  {
    private readonly IHierarchicalEntityService<SectionDto> _sectionHierarchicalEntityService;

    public SectionController(IHierarchicalEntityService<SectionDto> sectionHierarchicalEntityService)
    {
      if (sectionHierarchicalEntityService == null)
      {
        throw new ArgumentNullException("sectionHierarchicalEntityService");
      }

      _sectionHierarchicalEntityService = sectionHierarchicalEntityService;
    }

    public int Post(SectionViewModel sectionViewModel)
    {
      var sectionDto = Mapper.Map<SectionDto>(sectionViewModel);
      // TabId in the view model picks the parent tab. The id from Add becomes the response.
      return _sectionHierarchicalEntityService.Add(sectionViewModel.TabId, sectionDto);
    }

    public void Put(int id, SectionViewModel sectionViewModel)
    {
      var sectionDto = Mapper.Map<SectionDto>(sectionViewModel);
      // The section to update is chosen by the route id, not by any id in the view model.
      _sectionHierarchicalEntityService.Update(id, sectionDto);
    }

    public void Delete(int id)
    {
      _sectionHierarchicalEntityService.Delete(id);
    }
  }
}
