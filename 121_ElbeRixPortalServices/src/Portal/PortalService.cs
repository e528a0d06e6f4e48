/*
 * Reads and writes the portal record through the shared unit of work and maps between entities and
 * DTOs with AutoMapper. The view query cuts the portal's tabs down to those linked to the caller's
 * roles. Update changes the title and upserts properties before committing. Exists checks that the
 * SQLite database file and its Portal table are present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal.Extensions;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.TranslationEngine;

namespace ElbeRix.Portal.Services.Portal
{
    public class PortalService : IPortalService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslateService<PortalBaseDto> translateService;

        public PortalService(PortalUnitOfWork portalUnitOfWork, ITranslateService<PortalBaseDto> translateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.translateService = translateService ?? throw new ArgumentNullException(nameof(translateService));
        }

        public T Get<T>()
        {
            // Only the first portal row is used, and the Sort extension is called on it before it
            // is mapped to the requested type T.
            var portal = portalUnitOfWork.PortalRepository.Get().FirstOrDefault();
            portal.Sort();
            return AutoMapper.Mapper.Map<T>(portal);
        }

        public PortalBaseDto GetPortalForView(string userName, List<string> roles)
        {
            var portal = portalUnitOfWork.PortalRepository.Get().FirstOrDefault();
            if (portal == null)
            {
                return null;
            }

            // FlowGroupTab rows link a RolePath to a TabId. For example, with roles ["A"] and rows
            // (A,1), (B,2), (A,3), the result is the set {1,3}.
            var tabIds = portalUnitOfWork.FlowGroupTabRepository.Get()
                                         .Where(x => roles.Contains(x.RolePath)).Select(x => x.TabId)
                                         .Distinct().ToHashSet();

            // Tabs is replaced on the loaded entity with only the permitted tabs, ordered by
            // OrderId, before it is mapped to the DTO.
            portal.Tabs = portal.Tabs.Where(x => tabIds.Contains(x.Id)).OrderBy(x => x.OrderId).ToList();
            return AutoMapper.Mapper.Map<PortalBaseDto>(portal);
        }

        public void Update(int id, PortalDto portalDto)
        {
            var mappedPortal = AutoMapper.Mapper.Map<DAL.Entities.Portal.Portal>(portalDto);

            var currentPortal = portalUnitOfWork.PortalRepository.GetById(id);
            // Of the mapped entity, only Title is used. Properties are taken straight from the DTO
            // below.
            currentPortal.Title = mappedPortal.Title;

            // Properties are matched by PropertyKey. A missing key is added and an existing one
            // gets the new value. Stored properties that are absent from the DTO are kept.
            foreach (var portalProperty in portalDto.Properties)
            {
                var portlet = currentPortal.Properties.FirstOrDefault(x => x.PropertyKey == portalProperty.PropertyKey);
                if (portlet == null)
                {
                    currentPortal.Properties.Add(new DAL.Entities.Portal.PortalProperty { PropertyKey = portalProperty.PropertyKey, PropertyValue = portalProperty.PropertyValue });
                }
                else
                {
                    portlet.PropertyKey = portalProperty.PropertyKey;
                    portlet.PropertyValue = portalProperty.PropertyValue;
                }
            }

            translateService.Update(id, portalDto);

            portalUnitOfWork.Commit();
        }

        public void Add(PortalDto portalDto)
        {
            var portal = AutoMapper.Mapper.Map<DAL.Entities.Portal.Portal>(portalDto);

            portalUnitOfWork.PortalRepository.Save(portal);

            portalUnitOfWork.Commit();
        }

        public bool Exists()
        {
            // If the database file not exists -> return false;
            if (!File.Exists(Paths.PortalDatabasePath))
            {
                return false;
            }

            // If portal table not exists -> return false;
            var tableNameResults = portalUnitOfWork.GetSession().CreateSQLQuery("SELECT name FROM sqlite_master WHERE name ='Portal' and type='table';").List<string>();

            return tableNameResults.Any();
        }

        public int GetPortalIdentifier()
        {
            // Single throws if there is no portal row or if there is more than one.
            return portalUnitOfWork.PortalRepository.Get().Single().Id;
        }
    }
}
