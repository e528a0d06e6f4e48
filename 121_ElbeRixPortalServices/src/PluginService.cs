/*
 * Adds, deletes and lists plugins, and checks plugin codes, through the portal unit of work. Add
 * and Delete commit at once. The listing hides plugin libraries and obsolete plugins, while Exists
 * counts every row with the code, obsolete ones included.
 */
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services
{
    public class PluginService : IEntityService<PluginBaseDto>, IPluginService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public PluginService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public int Add(PluginBaseDto pluginBaseDto)
        {
            var plugin = Mapper.Map<Plugin>(pluginBaseDto);
            portalUnitOfWork.PluginRepository.Add(plugin);
            portalUnitOfWork.Commit();
            // Id is read after Commit, once the plugin has been saved.
            return plugin.Id;
        }

        public void Update(int id, PluginBaseDto tab)
        {
            throw new NotImplementedException();
        }

        public void Delete(int id)
        {
            // An unknown id is ignored, and then nothing is deleted or committed.
            var part = portalUnitOfWork.PluginRepository.Get().SingleOrDefault(x => x.Id == id);
            if (part != null)
            {
                portalUnitOfWork.PluginRepository.Delete(part);
                portalUnitOfWork.Commit();
            }
        }

        public IList<PluginBaseDto> Get()
        {
            // The type and state filter runs in the query. AsEnumerable moves the mapping into
            // memory, where AutoMapper maps each entity, and ToList materializes the result.
            return
                portalUnitOfWork.PluginRepository.Get()
                    .Where(x => x.Type != PluginType.PluginLibrary && x.State != PluginState.Obsolete).AsEnumerable()
                    .Select(Mapper.Map<PluginBaseDto>)
                    .ToList();
        }

        public bool Exists(string code)
        {
            // Counts rows with raw SQL and a named parameter. A null code is sent as an empty
            // string, and the scalar result is cast to long.
            var count = (long)portalUnitOfWork.GetSession()
                .CreateSQLQuery("select count(*) from Plugin where Code = :code;")
                .SetString("code", code ?? string.Empty)
                .UniqueResult();
            return count > 0;
        }

        public bool IsObsolete(string code)
        {
            // True only for a plugin with this code whose state is Obsolete; an unknown code gives
            // false.
            return portalUnitOfWork.PluginRepository.Get().Any(x => x.Code == code && x.State == PluginState.Obsolete);
        }
    }
}
