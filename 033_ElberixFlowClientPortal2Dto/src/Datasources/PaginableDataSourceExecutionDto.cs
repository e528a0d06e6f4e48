/*
 * Execution request with paging: start index, page size, page number and a flag to skip the total
 * count.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Datasources;

public class PaginableDataSourceExecutionDto : DataSourceExecutionDto
{
    public int StartIndex { get; set; }
    public int PageSize { get; set; }
    public int PageNumber { get; set; } //Page, starts counting at 1
    public bool SkipTotal { get; set; }
}
