using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;

/// <summary>
/// Creates all lists of values collected during a migration and registers their new ids.
/// </summary>
public interface IListOfValueMigrationExecutor : IImportExecutor<ListOfValueToMap>
{
}
