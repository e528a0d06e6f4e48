/*
 * Builds one Portal2 navigation item from a Portal tab export. The title is copied, and the tab's
 * child sections go to the section migration executor, which merges every section's containers
 * into a single list.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public class NavigationItemMigrationService : INavigationItemMigrationService
    {
        private readonly ISectionMigrationExecutor sectionMigrationExecutor;

        public NavigationItemMigrationService(ISectionMigrationExecutor sectionMigrationExecutor)
        {
            this.sectionMigrationExecutor = sectionMigrationExecutor;
        }

        /// <summary>
        /// Reads tab.Data and its Children directly, so both must be non-null when this is called.
        /// </summary>
        public NavigationItemExportDto Map(Portal.Dto.ImportExport.ExportDto<TabExportDto> tab)
        {
            return new NavigationItemExportDto
            {
                Title = tab.Data.Title,
                PortletContainers = sectionMigrationExecutor.Map(tab.Data.Children.ToList())
            };
        }
    }
}
