/*
 * Declares registering a list-of-value export under a portlet internal name, which returns a Guid,
 * and listing all registered items.
 */
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;

public interface IListOfValueMigrationMapper
{
    Guid AddMapper(LovExportDto lovExportDto, string portletInternalName);

    IList<ListOfValueToMap> GetAll();
}
