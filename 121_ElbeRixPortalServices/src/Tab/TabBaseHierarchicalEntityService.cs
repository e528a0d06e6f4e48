/*
 * Offers a read-only view of tabs as base DTOs. It can list all tabs, or only those whose code is
 * in a given set, reading through the repository and mapping each entity with AutoMapper. Every
 * write, lookup by id, existence check and flag setter throws NotSupportedException, so this type
 * serves only list reads.
 */
using System;
using AutoMapper;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services.Tab.TabProperty;
using ElbeRix.Portal.TranslationEngine;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Services.Tab
{
    public class TabBaseHierarchicalEntityService : IHierarchicalEntityService<TabBaseDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITabPropertyUpdater tabPropertyUpdater;
        private readonly ITranslateService<TabBaseDto> translateService;

        public TabBaseHierarchicalEntityService(PortalUnitOfWork portalUnitOfWork, ITabPropertyUpdater tabPropertyUpdater,
            ITranslateService<TabBaseDto> translateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.tabPropertyUpdater = tabPropertyUpdater ?? throw new ArgumentNullException("tabPropertyUpdater");
            this.translateService = translateService ?? throw new ArgumentNullException("translateService");
        }

        /// <summary>
        /// Both flags are write-only and reject any value, since no method here commits or
        /// translates anything.
        /// </summary>
        public bool SkipCommit
        {
            set { throw new NotSupportedException(); }
        }

        public bool SkipTranslations
        {
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Adding, updating, deleting and checking existence are not offered here and throw on any
        /// call.
        /// </summary>
        public int Add(int parentId, TabBaseDto dto, int? order = null)
        {
            throw new NotSupportedException();
        }

        public void Delete(int id)
        {
            throw new NotSupportedException();
        }

        public bool Exists(int? id, string internalName = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Produces one mapped DTO per tab the repository returns. Unlike GetByCodes, it adds
        /// nothing to the DTOs after mapping.
        /// </summary>
        public IList<TabBaseDto> Get()
        {
            var tabs = portalUnitOfWork.TabRepository.Get();
            List<TabBaseDto> tabList = new List<TabBaseDto>();
            foreach (var tab in tabs)
            {
                tabList.Add(Mapper.Map<TabBaseDto>(tab));
            }
            return tabList;
        }

        /// <summary>
        /// Keeps only tabs whose Code is in codes, so an empty list gives an empty result. It then
        /// appends each tab's flow-group role paths to the mapped DTO's FlowRoles, one entry per
        /// group, in the order the groups are enumerated.
        /// </summary>
        public IList<TabBaseDto> GetByCodes(List<Guid> codes)
        {
            var tabs = portalUnitOfWork.TabRepository.Get().Where(x => codes.Contains(x.Code));
            List<TabBaseDto> tabList = new List<TabBaseDto>();
            foreach (var tab in tabs)
            {
                var tabBaseDto = Mapper.Map<TabBaseDto>(tab);
                foreach (var flowGroup in tab.FlowGroups)
                {
                    tabBaseDto.FlowRoles.Add(flowGroup.RolePath);
                }
                tabList.Add(tabBaseDto);
            }
            return tabList;
        }

        public TabBaseDto Get(int id)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<TabBaseDto> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames)
        {
            throw new NotSupportedException();
        }

        public void Update(int id, TabBaseDto dto)
        {
            throw new NotSupportedException();
        }
    }
}
