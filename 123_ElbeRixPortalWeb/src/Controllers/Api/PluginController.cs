/*
 * Lists plugins and checks whether one is installed. Get reads every plugin record from the entity
 * service, orders them by Code and maps each one to a view model with AutoMapper. IsInstalled
 * returns the plugin service's Exists answer for the given name.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Web.Models;
using AutoMapper;

namespace ElbeRix.Portal.Web.Controllers.Api
{
  [PortalSessionActionFilter]
  public class PluginController : BaseApiController
  {
    private readonly IEntityService<DTO.PluginBaseDto> _pluginEntityService;
    private readonly IPluginService _pluginService;

    public PluginController(IEntityService<DTO.PluginBaseDto> pluginEntityService, IPluginService pluginService)
    {
      if (pluginEntityService == null)
      {
        throw new ArgumentNullException("pluginEntityService");
      }

      if (pluginService == null)
      {
        throw new ArgumentNullException("pluginService");
      }

      this._pluginEntityService = pluginEntityService;
      _pluginService = pluginService;

    }

    public IEnumerable<PluginBaseViewModel> Get()
    {
      // ToList runs the ordering and mapping here, so the action returns a finished list rather
      // than a deferred query.
      return _pluginEntityService.Get().OrderBy(x => x.Code).Select(Mapper.Map<PluginBaseViewModel>).ToList();
    }

    public bool IsInstalled(string name)
    {
      return _pluginService.Exists(name);
    }
  }
}
