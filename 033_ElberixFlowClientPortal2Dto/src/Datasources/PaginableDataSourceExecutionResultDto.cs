/*
 * Result headers, rows and groups, plus the total count of items.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class PaginableDataSourceExecutionResultDto : DataSourceExecutionResultDto
{
    public int Total { get; set; }
}
