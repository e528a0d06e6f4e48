/*
 * Creates a Section from an exported DTO, attaches it to an existing navigation item, then imports
 * the section's portlet containers under it. The order matters: the unit of work is flushed before
 * the child import so that the new section's Id can be passed as the containers' parent id.
 * Without a parent id nothing is created and null is returned.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using NHibernate.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class SectionImportService : IImportService<SectionExportDto, Section>
    {
        private readonly IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public SectionImportService(IPortalUnitOfWork portalUnitOfWork, IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor)
        {
            this.portletContainerImportExecutor = portletContainerImportExecutor ?? throw new ArgumentNullException(nameof(portletContainerImportExecutor));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public Section Add(SectionExportDto sectionExportDto, int? parentId = null, int orderId = 0)
        {
            if (!parentId.HasValue)
            {
                return null;
            }

            var sectionToAdd = new Section
            {
                Code = Guid.NewGuid(),
                Title = sectionExportDto.Title,
                OrderId = orderId
            };

            var navigationItem = portalUnitOfWork.NavigationItemRepository.GetById(parentId.Value);

            // Creates the collection for navigation items that have none yet, so the Add below
            // cannot hit null.
            if (navigationItem.Sections == null)
            {
                navigationItem.Sections = new List<Section>();
            }

            navigationItem.Sections.Add(sectionToAdd);



            // Flushing persists the new section so that its Id is set before the next line uses it
            // as the parent id.
            portalUnitOfWork.Flush();

            portletContainerImportExecutor.AddMany(sectionExportDto.PortletContainers, sectionToAdd.Id);

            return sectionToAdd;
        }




    }

}
