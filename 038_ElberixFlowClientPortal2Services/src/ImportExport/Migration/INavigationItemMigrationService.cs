using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Helpers;
using Elberix.Flow.Client.Portal1.Dto.ImportExport;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;

/// <summary>
/// Converts one older-portal tab into a navigation item for import.
/// </summary>
public interface INavigationItemMigrationService
{
    /// <summary>
    /// The input is an older-portal export and the output the new item.
    /// </summary>
    NavigationItemExportDto Map(ExportDto<TabExportDto> tab);
}
