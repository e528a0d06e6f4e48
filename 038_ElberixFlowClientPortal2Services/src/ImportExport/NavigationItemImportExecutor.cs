/*
 * Imports navigation items as siblings under one parent, giving them consecutive order ids that
 * continue after the parent's existing children.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class NavigationItemImportExecutor : IImportExecutor<NavigationItemExportDto>
    {
        readonly IImportService<NavigationItemExportDto, DAL.Entities.NavigationItem> navigationItemImportService;

        private readonly IPortalUnitOfWork portalUnitOfWork;

        public NavigationItemImportExecutor(IPortalUnitOfWork portalUnitOfWork, 
            IImportService<NavigationItemExportDto,DAL.Entities.NavigationItem> navigationItemImportService)
        {
            this.navigationItemImportService = navigationItemImportService ?? throw new ArgumentNullException(nameof(navigationItemImportService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void AddMany(IList<NavigationItemExportDto> items, int? parentId = null)
        {
            var containsNavigationItems = portalUnitOfWork.NavigationItemRepository.Get().Any();

            int orderId = 0;

            if (containsNavigationItems)
            {
                // Finds the next free order id under this parent: siblings at 0, 1 and 4 give a
                // start of 5, so three items get 5, 6 and 7. The int? cast makes Max return null
                // instead of throwing when there are no siblings, and ?? -1 then gives 0.
                orderId = (portalUnitOfWork.NavigationItemRepository.Get().Where(x => x.ParentId == parentId).
               Max(x => (int?)x.OrderId) ?? -1) + 1;
            }

            // Items receive their order ids in list order.
            foreach (var navItem in items)
            {
                navigationItemImportService.Add(navItem, parentId, orderId:orderId);
                orderId++;
            }
        }
    }
}
