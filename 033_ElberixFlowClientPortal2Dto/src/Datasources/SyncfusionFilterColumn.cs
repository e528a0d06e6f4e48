/*
 * Filterable column, given as a name and a column type string.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class SyncfusionFilterColumn
{
    public string Name { get; set; }
    public string ColumnType { get; set; }
}
