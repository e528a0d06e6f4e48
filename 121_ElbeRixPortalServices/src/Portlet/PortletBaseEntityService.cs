/*
 * Lists portlets as labelled choices. Get loads all plugins and all portlets, keeps only the
 * portlets whose type matches a plugin code, and builds for each one a title that shows its tab,
 * container, name and plugin description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;

namespace ElbeRix.Portal.Services.Portlet
{
    public class PortletBaseEntityService : IEntityService<PortletBaseDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public PortletBaseEntityService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public int Add(PortletBaseDto pluginBaseDto)
        {
            throw new NotImplementedException();
        }

        public void Update(int id, PortletBaseDto dto)
        {
            throw new NotImplementedException();
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        public IList<PortletBaseDto> Get()
        {
            // Maps each plugin code to its description. ToDictionary throws if two plugins share a
            // code. The map is used twice: its keys filter portlets by type, and its values supply
            // the bracketed label.
            Dictionary<string, string> plugins = portalUnitOfWork.PluginRepository.Get().ToDictionary(t => t.Code, t => t.Description);
            
            // Results are ordered by tab internal name only. A portlet "News" in container "Main"
            // on tab "Home", whose plugin is described as "News list", gets the title "Home ->
            // Main -> News (News list)".
            return portalUnitOfWork.PortletRepository.Get()
                .Where(x => plugins.Keys.Contains(x.PortletType))
                .OrderBy(x => x.PortletContainer.Section.Tab.InternalName)
                .Select(portlet => new PortletBaseDto
                {
                    Id = portlet.Id,
                    InternalName = portlet.InternalName,
                    Title = string.Format("{0} -> {1} -> {2} ({3})",
                        portlet.PortletContainer.Section.Tab.InternalName,
                        portlet.PortletContainer.InternalName,
                        portlet.InternalName, 
                        plugins[portlet.PortletType])
                }).ToList();
        }
    }
}
