/*
 * Declares the single-tab mapping, which turns one Portal tab export into one Portal2 navigation
 * item DTO.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

public interface INavigationItemMigrationService
{
    NavigationItemExportDto Map(Portal.Dto.ImportExport.ExportDto<TabExportDto> tab);
}
