using ElbeRix.Portal.DTO.DataSource;

namespace ElbeRix.Portal.Services.Query.QueryExecutors
{
    /// <summary>
    /// Reads a data source's column headers; it stands in a query execution service's place of the
    /// row executor.
    /// </summary>
    public interface IHeaderQueryExecutor : IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>
    {
    }
}
