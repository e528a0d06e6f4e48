/*
 * Contract that runs a paginable execution through a settable query executor typed to the
 * paginable input and result DTOs.
 */
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Execution
{
    public interface IPaginableQueryExecutionService
    {
        IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto> QueryExecutor { get; set; }

        PaginableDataSourceExecutionResultDto Execute(PaginableDataSourceExecutionDto paginableDataSourceExecutionDto);
    }
}
