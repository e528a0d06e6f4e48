using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;

/// <summary>
/// Creates one migrated list of value, or returns the existing one of the same name.
/// </summary>
public interface IListOfValueMigrationService : IImportService<ListOfValueToMap, Lov>
{
}
