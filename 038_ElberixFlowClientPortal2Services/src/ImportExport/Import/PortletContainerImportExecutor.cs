/*
 * Imports a list of portlet containers under one parent, passing each to the import service with
 * the container's own exported order id.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class PortletContainerImportExecutor(IImportService<PortletContainerExportDto, Elberix.Flow.Client.Portal2.DAL.Entities.PortletContainer> portletContainerImportService) : IImportExecutor<PortletContainerExportDto>
{
    private readonly IImportService<PortletContainerExportDto, Elberix.Flow.Client.Portal2.DAL.Entities.PortletContainer> portletContainerImportService = portletContainerImportService ?? throw new ArgumentNullException(nameof(portletContainerImportService));

    public void AddMany(IList<PortletContainerExportDto> items, int? parentId = null)
    {
        foreach (var containerExportDto in items)
        {
            // Unlike navigation items, containers keep their exported OrderId rather than being
            // appended after existing siblings.
            portletContainerImportService.Add(containerExportDto, parentId, containerExportDto.OrderId);
        }
    }
}
