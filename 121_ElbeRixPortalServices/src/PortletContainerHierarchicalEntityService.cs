/*
 * Adds, updates, deletes and reads portlet containers that sit under sections, and keeps their
 * translations in step through the translate service. SkipCommit and SkipTranslations let a caller
 * run several calls before a single commit, or add containers without translations. Both must be
 * set before the calls they affect. Add flushes before it uses the new id, because the translation
 * is keyed by that id.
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
    public class PortletContainerHierarchicalEntityService : IHierarchicalEntityService<PortletContainerDto>
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly ITranslateService<PortletContainerDto> translateService;
        /// <summary>
        /// Set only through the write-only properties. It is false by default, so each call commits
        /// on its own.
        /// </summary>
        private bool skipCommit;
        private bool skipTranslations;

        public PortletContainerHierarchicalEntityService(PortalUnitOfWork portalUnitOfWork, ITranslateService<PortletContainerDto> translateService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.translateService = translateService ?? throw new ArgumentNullException(nameof(translateService));
        }

        public int Add(int sectionId, PortletContainerDto portletContainerDto, int? orderId = null)
        {
            var portletContainer = Mapper.Map<PortletContainer>(portletContainerDto);
            var parent = portalUnitOfWork.SectionRepository.GetById(sectionId);
            // Without an explicit order, the container goes after its siblings: orders 1, 2 and 5
            // give 6, and an empty section gives 1.
            portletContainer.OrderId = orderId ?? (parent.PortletContainers.Any() ? parent.PortletContainers.Max(x => x.OrderId) + 1 : 1);
            parent.PortletContainers.Add(portletContainer);
            // Flush writes the insert so the container has its id, and Refresh reloads the
            // container before that id is passed to the translations.
            portalUnitOfWork.Flush();
            portalUnitOfWork.GetSession().Refresh(portletContainer);

            if (!skipTranslations)
            {
                translateService.Add(portletContainer.Id, portletContainerDto);
            }

            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
            return portletContainer.Id;
        }

        public void Update(int id, PortletContainerDto portletContainerDto)
        {
            var portletContainer = portalUnitOfWork.PortletContainerRepository.GetById(id);
            // The name is compared before the mapping overwrites InternalName, because afterward
            // both values would be equal.
            var isInternalNameChanged = portletContainer.InternalName != portletContainerDto.InternalName;
            Mapper.Map(portletContainerDto, portletContainer);
            portalUnitOfWork.PortletContainerRepository.Update(portletContainer);

            translateService.Update(portletContainer.Id, portletContainerDto);
            if (isInternalNameChanged)
            {
                // Child translations are rechecked only when the internal name changed.
                translateService.EnsureChildTranslations(portletContainer.Id);
            }
            // Update always commits, whatever SkipCommit holds.
            portalUnitOfWork.Commit();
        }

        public void Delete(int id)
        {
            var portletContainer = portalUnitOfWork.PortletContainerRepository.GetById(id);
            // The container's translations are removed before the container itself is deleted.
            translateService.Delete(portletContainer.Id);
            portalUnitOfWork.PortletContainerRepository.Delete(portletContainer);
            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }
        }

        public IList<PortletContainerDto> Get()
        {
            throw new NotImplementedException();
        }

        public IList<PortletContainerDto> GetByCodes(List<Guid> codes)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PortletContainerDto> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames)
        {
            // Only InternalName is fetched, so each returned DTO carries just the name. For
            // example, the names ["a","b"] give one DTO when only "a" exists in the section.
            return portalUnitOfWork.PortletContainerRepository.Get()
                .Where(x => x.Section.Id == parentId)
                .Where(x => internalNames.Contains(x.InternalName))
                .Select(x => x.InternalName)
                .ToList()
                .Select(internalName => new PortletContainerDto {InternalName = internalName})
                .ToList();
        }

        public PortletContainerDto Get(int id)
        {
            return Mapper.Map<PortletContainerDto>(portalUnitOfWork.PortletContainerRepository.GetById(id));
        }

        public bool Exists(int? id, string internalName)
        {
            // The name check is case-insensitive and runs across all sections. It skips the
            // container with the given id, so an update can keep its own name.
            return portalUnitOfWork.PortletContainerRepository.Get().Count(x => x.InternalName.ToLower() == internalName.ToLower() && x.Id != id) > 0;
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
