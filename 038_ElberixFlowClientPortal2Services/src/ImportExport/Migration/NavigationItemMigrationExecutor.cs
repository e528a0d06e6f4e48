/*
 * Converts a list of Portal tab exports into Portal2 navigation items, one per tab and in input
 * order, by handing each tab to the injected navigation item migration service. A null list yields
 * an empty list rather than an exception.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class NavigationItemMigrationExecutor
        : INavigationItemMigrationExecutor
    {
        private readonly INavigationItemMigrationService navigationItemMigrationService;

        public NavigationItemMigrationExecutor(INavigationItemMigrationService navigationItemMigrationService)
        {
            this.navigationItemMigrationService = navigationItemMigrationService ?? throw new ArgumentNullException(nameof(navigationItemMigrationService));
        }

        public IList<NavigationItemExportDto> Map(IList<Portal.Dto.ImportExport.ExportDto<TabExportDto>> tabs)
        {
            List<NavigationItemExportDto> navigationItems = new();

            if (tabs == null)
            {
                return navigationItems;
            }

            foreach (Portal.Dto.ImportExport.ExportDto<TabExportDto> tab in tabs)
            {
                // Whatever the service returns is added without filtering, so the output always
                // has exactly one entry per input tab.
                navigationItems.Add(navigationItemMigrationService.Map(tab));
            }

            return navigationItems;
        }
    }
}
