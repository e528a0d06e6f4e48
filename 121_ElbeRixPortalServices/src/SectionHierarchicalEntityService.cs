/*
 * Adds, reorders and deletes sections under tabs. A new section is appended after the tab's
 * existing sections and committed unless SkipCommit is set. Deleting a section first removes the
 * translations of the portlet containers it holds, through the portlet container translate
 * service. SkipTranslations accepts a value and keeps nothing.
 */
using System;
using AutoMapper;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.TranslationEngine;

namespace ElbeRix.Portal.Services
{
    public class SectionHierarchicalEntityService : IHierarchicalEntityService<SectionDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// Translation service for portlet containers rather than sections; only Delete calls it.
        /// </summary>
        private readonly ITranslateService<PortletContainerDto> portletContainerTranslateService;
        private bool skipCommit;

        public SectionHierarchicalEntityService(PortalUnitOfWork portalUnitOfWork, ITranslateService<PortletContainerDto> portletContainerTranslateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portletContainerTranslateService = portletContainerTranslateService ?? throw new ArgumentNullException(nameof(portletContainerTranslateService));
        }

        public int Add(int tabId, SectionDto portletContainerDto, int? order = null)
        {
            var section = Mapper.Map<Section>(portletContainerDto);
            var parent = portalUnitOfWork.TabRepository.GetById(tabId);
            // The new section goes after its siblings: orders 1 and 3 give 4, and a tab with no
            // sections gives 1.
            section.OrderId = parent.Sections.Any() ? parent.Sections.Max(x => x.OrderId) + 1 : 1;
            parent.Sections.Add(section);
            // Flush and Refresh run before section.Id is read, so the id assigned by the store is
            // returned.
            portalUnitOfWork.Flush();
            portalUnitOfWork.GetSession().Refresh(section);

            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
            return section.Id;
        }

        public void Update(int id, SectionDto sectionDto)
        {
            var portletContainer = portalUnitOfWork.SectionRepository.GetById(id);
            // Only OrderId is taken from the DTO, and the other fields of the section stay as they
            // are.
            portletContainer.OrderId = sectionDto.OrderId;
            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
        }

        public void Delete(int id)
        {
            var portletContainer = portalUnitOfWork.SectionRepository.GetById(id);

            // remove translations for contained portleContainers
            var ids = portletContainer.PortletContainers.Select(x => x.Id);
            // The ids query is enumerated here, before the section is deleted, while its
            // containers can still be read.
            foreach (var pid in ids)
            {
                portletContainerTranslateService.Delete(pid);
            }

            // The section is deleted only after the translations of its containers are gone.
            portalUnitOfWork.SectionRepository.Delete(portletContainer);
            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
        }

        public IList<SectionDto> Get()
        {
            throw new NotImplementedException();
        }

        public IList<SectionDto> GetByCodes(List<Guid> codes)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<SectionDto> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames)
        {
            throw new NotImplementedException();
        }

        public SectionDto Get(int id)
        {
            throw new NotImplementedException();
        }

        public bool Exists(int? id, string internalName)
        {
            throw new NotImplementedException();
        }

        public bool SkipCommit
        {
            set { skipCommit = value; }
        }

        /// <summary>
        /// The setter discards the value, and Add in this class writes no translations.
        /// </summary>
        public bool SkipTranslations { set { } }
    }
}
