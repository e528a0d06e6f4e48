/*
 * Declares mapping a whole list of Portal tab exports into a list of Portal2 navigation item
 * export DTOs.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration
{
    public interface INavigationItemMigrationExecutor
    {
        IList<NavigationItemExportDto> Map(IList<Portal.Dto.ImportExport.ExportDto<TabExportDto>> tabs);
    }
}
