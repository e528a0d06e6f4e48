/*
 * Imports a batch of navigation items under one parent and gives them consecutive order ids placed
 * after that parent's existing children.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class NavigationItemImportExecutor : IImportExecutor<NavigationItemExportDto>
{
    private readonly IImportService<NavigationItemExportDto, NavigationItem> navigationItemImportService;
    private readonly IPortalUnitOfWork portalUnitOfWork;

    public NavigationItemImportExecutor(IPortalUnitOfWork portalUnitOfWork, IImportService<NavigationItemExportDto, NavigationItem> navigationItemImportService)
    {
        this.navigationItemImportService = navigationItemImportService ?? throw new ArgumentNullException(nameof(navigationItemImportService));
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
    }

    public void AddMany(IList<NavigationItemExportDto> items, int? parentId = null)
    {
        // True when the repository holds no navigation items at all, in which case numbering
        // starts at 0 without querying siblings.
        var navigationItemCountByParent = !portalUnitOfWork.NavigationItemRepository.Get().Any();

        var startOrderId = 0;
        if (!navigationItemCountByParent)
            startOrderId = (portalUnitOfWork.NavigationItemRepository.Get().Where(x => x.ParentId == parentId).Max(x => (int?)x.OrderId) ?? -1) + 1;

        foreach (var navigationItemToImport in items)
        {
            navigationItemImportService.Add(navigationItemToImport, parentId, orderId: startOrderId);
            startOrderId++;
        }
    }


}
