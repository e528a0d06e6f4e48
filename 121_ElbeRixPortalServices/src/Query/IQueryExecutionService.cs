/*
 * Declares the non-paginable counterpart: one Execute that passes the executor, its execution
 * input and the session DTO together and returns the executor's result type.
 */
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Query
{
    public interface IQueryExecutionService
    {
        QueryExecutionResultDto Execute(IQueryExecutor<QueryExecutionResultDto, QueryExecutionDto> queryExecutor, QueryExecutionDto queryExecutionDto, SessionDto sesionDto);
    }
}
