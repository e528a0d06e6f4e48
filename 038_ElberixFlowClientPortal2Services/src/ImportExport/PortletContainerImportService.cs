/*
 * Creates a portlet container under an existing navigation item from its export DTO, then imports
 * the container's portlets. A negative exported row means "place below everything": the row
 * becomes the largest Row + SizeY among the parent's current containers, or 0 if there are none.
 * After adding the container, the method puts it in the parent's collection and flushes the unit
 * of work. It then registers translations and the id mapping, and hands the portlets to the
 * portlet executor under the new container id.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class PortletContainerImportService : IImportService<PortletContainerExportDto, PortletContainer>
    {
        private readonly IImportExecutor<PortletExportDto> portletImportExecutor;
        private readonly ITranslationService<PortletContainer> translationService;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IImportMapper importMapper;

        public PortletContainerImportService(IPortalUnitOfWork portalUnitOfWork, IImportExecutor<PortletExportDto> portletImportExecutor, IImportMapper importMapper, ITranslationService<PortletContainer> translationService)
        {
            this.portletImportExecutor = portletImportExecutor ?? throw new ArgumentNullException(nameof(portletImportExecutor));
            this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
            this.translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public PortletContainer Add(PortletContainerExportDto portletContainerExportDto, int? parentId = null, int orderId = 0)
        {
            // Without a parent navigation item there is nowhere to place the container, so nothing
            // is created and null is returned.
            if (!parentId.HasValue)
            {
                return null;
            }

            var row = portletContainerExportDto.Row;
            var parentForPortletContainer = portalUnitOfWork.NavigationItemRepository.GetById(parentId.Value);
            // For example, existing containers at Row 0 with SizeY 2 and at Row 2 with SizeY 3
            // give maxRow 5, so the new container starts at row 5.
            if (portletContainerExportDto.Row < 0)
            {
                row = 0;

                var portletContainers = parentForPortletContainer.PortletContainers;

                if (portletContainers != null && portletContainers.Count > 0)
                {
                    var maxRow = portletContainers.Max(container =>
                                                       {
                                                           // The lambda returns int?, so Max skips containers
                                                           // whose sum is null and yields null only when every
                                                           // sum is null. In that case row stays 0.
                                                           int? containerRow = container.Row;
                                                           int? containerSizeY = container.SizeY;

                                                           return containerRow + containerSizeY;
                                                       });

                    if (maxRow != null)
                    {
                        row = (int)maxRow;
                    }
                }
            }

            var portletContainer = new PortletContainer
                                       {
                                           OrderId = orderId,
                                           Row = row,
                                           Col = portletContainerExportDto.Col,
                                           SizeX = portletContainerExportDto.SizeX,
                                           SizeY = portletContainerExportDto.SizeY,
                                           AutoHideHeader = portletContainerExportDto.AutoHideHeader,
                                           HeaderVisibility = portletContainerExportDto.HeaderVisibility,
                                           Title = portletContainerExportDto.Title,
                                           Type = portletContainerExportDto.Type,
                                           NavigationItemId = parentId.Value
                                       };

            portalUnitOfWork.PortletContainerRepository.Add(portletContainer);

            // Because of TranslationsService.
            if (parentForPortletContainer?.PortletContainers != null)
            {
                // Adding it to the parent's collection means that collection includes this
                // container's Row and SizeY when it is read again.
                parentForPortletContainer.PortletContainers.Add(portletContainer);
            }

            // Flushed before portletContainer.Id is read for translations, the id mapping and the
            // portlet import.
            portalUnitOfWork.Flush();
            translationService.Add(portletContainer);
            importMapper.AddPortletContainerIdMapper(portletContainer.Id, portletContainerExportDto.Id);
            // Portlets are attached to the new container's id, not the exported one.
            portletImportExecutor.AddMany(portletContainerExportDto.Portlets, portletContainer.Id);

            return portletContainer;
        }
    }
}
