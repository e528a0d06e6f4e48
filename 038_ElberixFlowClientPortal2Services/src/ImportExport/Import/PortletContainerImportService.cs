/*
 * Imports one exported portlet container under an existing navigation item, then imports its
 * portlets. Add builds the container entity from the export data and works out its row. It
 * registers the container with the unit of work and the parent's collection, then flushes and adds
 * translations. It records the pair of new and exported Ids in the shared import mapper. Last, it
 * hands the container's portlets to the portlet executor with the new Id as their parent.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class PortletContainerImportService : IImportService<PortletContainerExportDto, PortletContainer>
{
    #region Private readonly fields

    private readonly IImportExecutor<PortletExportDto> portletImportExecutor;
    private readonly ITranslationService<PortletContainer> translationService;
    private readonly IPortalUnitOfWork portalUnitOfWork;
    private readonly IImportMapper importMapper;

    #endregion

    #region Ctor

    public PortletContainerImportService(IPortalUnitOfWork portalUnitOfWork,
        IImportExecutor<PortletExportDto> portletImportExecutor,
        IImportMapper importMapper, ITranslationService<PortletContainer> translationService)
    {
        this.portletImportExecutor = portletImportExecutor ?? throw new ArgumentNullException(nameof(portletImportExecutor));
        this.importMapper = importMapper ?? throw new ArgumentNullException(nameof(importMapper));
        this.translationService = translationService ?? throw new ArgumentNullException(nameof(translationService));
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
    }

    #endregion

    #region Public methods

    public PortletContainer? Add(PortletContainerExportDto portletContainerExportDto, int? parentId = null, int orderId = 0)
    {
        // With no parent navigation item there is nowhere to attach the container, so nothing is
        // created and null is returned. Its portlets are then not imported either.
        if (!parentId.HasValue)
        {
            return null;
        }

        var row = portletContainerExportDto.Row;
        var navigationItem = this.portalUnitOfWork.NavigationItemRepository.GetById(parentId.Value);

        // A negative exported row places the container below everything already on the page: the
        // row becomes the lowest bottom edge, Row plus SizeY. Containers lacking either value
        // yield null and are ignored by Max. If no container has both values, or the page has
        // none, the row stays 0. Example: containers at Row 0 SizeY 4 and Row 4 SizeY 2 give 4 and
        // 6, so the new row is 6.
        if (portletContainerExportDto.Row < 0) {
            row = 0;

            if (navigationItem.PortletContainers is { Count: > 0} )
            {
                var lastRow = navigationItem.PortletContainers.Max(container =>
                {
                    if (container.Row is not null && container.SizeY is not null)
                    {
                        return container.Row + container.SizeY;
                    }

                    return null;
                });

                if (lastRow.HasValue)
                {
                    row = lastRow.Value;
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
        this.portalUnitOfWork.PortletContainerRepository.Add(portletContainer);

        // Adding the container to the loaded parent's collection keeps that in-memory item in step
        // with the new container.
        if (navigationItem?.PortletContainers is not null)
        {
            navigationItem.PortletContainers.Add(portletContainer);
        }

        // The flush comes before every read of portletContainer.Id below, since the translation,
        // the Id mapping and the portlet import all use that Id.
        this.portalUnitOfWork.Flush();
        this.translationService.Add(portletContainer);

        this.importMapper.AddPortletContainerIdMapper(portletContainer.Id, portletContainerExportDto.Id);

        // Each portlet is created with this container's new Id as its parent.
        this.portletImportExecutor.AddMany(portletContainerExportDto.Portlets, portletContainer.Id);

        return portletContainer;
    }

    #endregion
}
