/*
 * Creates, updates and deletes portlets inside their container and keeps two translation services
 * in step with each change. Each write loads or maps the entity, lets the property creator or
 * updater fill it in, and flushes so the database-generated id exists. Only then does it call the
 * translation services with that id and commit. The SkipCommit and SkipTranslations flags stay set
 * on the instance, so a caller can run several Add calls inside one larger commit. Update and
 * Delete always translate and commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services.Portlet.PortletProperty;
using ElbeRix.Portal.TranslationEngine;
using AutoMapper;

namespace ElbeRix.Portal.Services.Portlet
{
    public class PortletService : IHierarchicalEntityService<PortletDto>
    {
        private readonly IPortletObjectsTranslateService portletObjectsTranslateService;
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IPortletPropertyCreator propertyCreator;
        private readonly IPortletPropertyUpdater propertyUpdater;
        private readonly ITranslateService<PortletDto> translateService;
        /// <summary>
        /// These flags are set only through the write-only properties at the end of the class, and
        /// only Add reads them.
        /// </summary>
        private bool skipCommit;
        private bool skipTranslations;

        public PortletService(PortalUnitOfWork portalUnitOfWork, IPortletPropertyCreator propertyCreator, ITranslateService<PortletDto> translateService,
            IPortletObjectsTranslateService portletObjectsTranslateService, IPortletPropertyUpdater propertyUpdater)
        {
            this.portletObjectsTranslateService = portletObjectsTranslateService ?? throw new ArgumentNullException(nameof(portletObjectsTranslateService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.propertyCreator = propertyCreator ?? throw new ArgumentNullException(nameof(propertyCreator));
            this.translateService = translateService ?? throw new ArgumentNullException(nameof(translateService));
            this.propertyUpdater = propertyUpdater ?? throw new ArgumentNullException(nameof(propertyUpdater));
        }

        public int Add(int portletContainerId, PortletDto portletDto, int? orderId = null)
        {
            DAL.Entities.Portal.Portlet portlet = Mapper.Map<DAL.Entities.Portal.Portlet>(portletDto);
            DAL.Entities.Portal.PortletContainer container = portalUnitOfWork.PortletContainerRepository.GetById(portletContainerId);

            // Sets the order id and makes sure container.Portlets is not null, which the next line
            // relies on.
            propertyCreator.Create(container, portlet, orderId);

            container.Portlets.Add(portlet);

            // Flush writes the insert so the portlet receives its id. Refresh then reloads the
            // entity from the session before that id is passed to the translation services.
            portalUnitOfWork.Flush();

            portalUnitOfWork.GetSession().Refresh(portlet);

            if (!skipTranslations)
            {
                translateService.Add(portlet.Id, portletDto);
                portletObjectsTranslateService.Add(portlet.Id, portletDto.IsACopy);
            }

            // When the commit is skipped, the caller must commit the unit of work itself.
            if (!skipCommit)
            {
                portalUnitOfWork.Commit();
            }

            return portlet.Id;
        }

        public void Update(int id, PortletDto portletContainerDto)
        {
            DAL.Entities.Portal.Portlet portlet = portalUnitOfWork.PortletRepository.GetById(id);

            // The updater copies the DTO onto the loaded entity. The flush comes before the
            // translation calls, so they run after the portlet row has been written.
            propertyUpdater.Update(portlet, portletContainerDto);
            portalUnitOfWork.PortletRepository.Update(portlet);
            portalUnitOfWork.Flush();

            translateService.Update(portlet.Id, portletContainerDto);
            portletObjectsTranslateService.Update(portlet.Id);

            portalUnitOfWork.Commit();
        }

        public void Delete(int id)
        {
            DAL.Entities.Portal.Portlet portlet = portalUnitOfWork.PortletRepository.GetById(id);

            // Translation entries are removed while the portlet still exists; then the portlet
            // itself is deleted and the change is committed.
            translateService.Delete(portlet.Id);
            portletObjectsTranslateService.Delete(portlet.Id);

            portalUnitOfWork.PortletRepository.Delete(portlet);

            portalUnitOfWork.Commit();
        }

        public IList<PortletDto> Get()
        {
            return new List<PortletDto>();
        }
        
        public IList<PortletDto> GetByCodes(List<Guid> codes)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<PortletDto> GetAllByParentIdAndInternalNames(int parentId, IList<string> internalNames)
        {
            throw new NotImplementedException();
        }

        public PortletDto Get(int id)
        {
            return Mapper.Map<PortletDto>(portalUnitOfWork.PortletRepository.GetById(id));
        }

        public bool Exists(int? id, string internalName)
        {
            // Name check that ignores case and skips the portlet with the given id, so keeping a
            // portlet's own name is not a conflict. With a null id, every portlet is compared.
            return portalUnitOfWork.PortletRepository.Get().Count(x => x.InternalName.ToLower() == internalName.ToLower() && x.Id != id) > 0;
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
