/*
 * Contract that runs a data source execution through a settable query executor for the
 * non-paginated DTOs.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IQueryExecutionService
    {
        IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto> QueryExecutor { get; set; }

        DataSourceExecutionResultDto Execute(DataSourceExecutionDto dataSourceExecutionDto);
    }
}
