/*
 * Adds paging input to a data source request: start index, page size, page number and a flag to
 * skip the total, all zero or false when unset.
 */
namespace ElbeRix.Portal.DTO.DataSource
{
    public class PaginableDataSourceExecutionDto : DataSourceExecutionDto
    {
        public int StartIndex { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public bool SkipTotal { get; set; }
    }
}
