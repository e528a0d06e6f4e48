/*
 * Creates, changes, removes and reads portal tabs as full DTOs, keeping their flow-role groups and
 * translations in step with the entity. Add maps the DTO directly, while Update goes through the
 * property updater, and both then pass the tab id to the translation service. Delete removes the
 * translations before the tab. Two write-only flags are shared state: SkipCommit leaves the commit
 * to the caller, and SkipTranslations makes Add skip creating translations.
 */
using System;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services.Tab.TabProperty;
using ElbeRix.Portal.TranslationEngine;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal.Extensions;
using ElbeRix.Framework.Util;

namespace ElbeRix.Portal.Services.Tab
{
    public class TabHierarchicalEntityService : IHierarchicalEntityService<TabDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITabPropertyUpdater tabPropertyUpdater;
        private readonly ITranslateService<TabBaseDto> translateService;

        /// <summary>
        /// These are set through the write-only properties below and are read by every later call
        /// on this instance until they are set again.
        /// </summary>
        private bool skipCommit;
        private bool skipTranslations;

        public TabHierarchicalEntityService(PortalUnitOfWork portalUnitOfWork, ITabPropertyUpdater tabPropertyUpdater,
            ITranslateService<TabBaseDto> translateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.tabPropertyUpdater = tabPropertyUpdater ?? throw new ArgumentNullException("tabPropertyUpdater");
            this.translateService = translateService ?? throw new ArgumentNullException("translateService");
        }

        public int Add(int portalId, TabDto tabDto, int? orderId = null)
        {
            var tab = Mapper.Map<DAL.Entities.Portal.Tab>(tabDto);

            var portal = portalUnitOfWork.PortalRepository.GetById(portalId);

            // An explicit order wins. Otherwise the tab gets the next number after the highest
            // OrderId over all tabs in the repository, or 1 if there are none; for example,
            // existing orders 1, 2 and 7 give 8.
            tab.OrderId = orderId ?? (portalUnitOfWork.TabRepository.Get().Any() ? portalUnitOfWork.TabRepository.Get().Max(x => x.OrderId) + 1 : 1);

            portal.Tabs.Add(tab);

            // The flow groups and the translation below use tab.Id, so they come after this flush.
            portalUnitOfWork.Flush();

            // Replaces any mapped groups with one FlowGroupTab per role in the tab's FlowRoles.
            tab.FlowGroups = new List<FlowGroupTab>();
            tab.FlowRoles.ForEach(role =>
            {
                tab.FlowGroups.Add(new FlowGroupTab
                {
                    RolePath = role,
                    TabId = tab.Id
                });
            });

            if (!skipTranslations)
            {
                translateService.Add(tab.Id, tabDto);
            }

            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }

            return tab.Id;
        }

        public void Update(int id, TabDto tabDto)
        {
            var tab = portalUnitOfWork.TabRepository.GetById(id);

            // The names are compared before the updater overwrites InternalName; after it runs,
            // both values match.
            var internalNameChange = tab.InternalName != tabDto.InternalName;

            tabPropertyUpdater.Update(tab, tabDto);

            // Translations are updated on every call, whatever SkipTranslations is set to.
            translateService.Update(tab.Id, tabDto);
            if (internalNameChange)
            {
                translateService.EnsureChildTranslations(tab.Id);
            }

            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
        }

        public void Delete(int id)
        {
            var tab = portalUnitOfWork.TabRepository.GetById(id);

            // Translations are removed by the tab's id before the tab itself is deleted.
            translateService.Delete(tab.Id);

            portalUnitOfWork.TabRepository.Delete(tab);
            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
        }

        public IList<TabDto> Get()
        {
            var tabs = portalUnitOfWork.TabRepository.Get();
            List<TabDto> tabList = new List<TabDto>();
            foreach (var tab in tabs)
            {
                tabList.Add(Mapper.Map<TabDto>(tab));
            }
            return tabList;
        }

        public IList<TabDto> GetByCodes(List<Guid> codes)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<TabDto> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames)
        {
            throw new NotSupportedException();
        }

        public TabDto Get(int id)
        {
            var tab = portalUnitOfWork.TabRepository.GetById(id);
            // The entity is sorted before mapping, so the DTO reflects that order.
            tab.Sort();
            return Mapper.Map<TabDto>(tab);
        }

        /// <summary>
        /// Without an id, it tests for a tab with an equal name. With an id and no name, it tests
        /// that the id exists. With both, it looks for a different tab with the same name ignoring
        /// case; for example, id 3 with "Home" is true only if some tab other than 3 is named
        /// "home" in any case.
        /// </summary>
        public bool Exists(int? id, string internalName = null)
        {
            if (!id.HasValue)
            {
                return portalUnitOfWork.TabRepository.Get().Any(x => x.InternalName == internalName);
            }

            if (string.IsNullOrEmpty(internalName))
            {
                return portalUnitOfWork.TabRepository.GetById(id.Value) != null;
            }
            return portalUnitOfWork.TabRepository.Get().Count(x => x.InternalName.ToLower() == internalName.ToLower() && x.Id != id) > 0;
        }

        public bool SkipCommit
        {
            set { skipCommit = value; }
        }

        public bool SkipTranslations
        {
            set { skipTranslations = value; }
        }
    }
}
