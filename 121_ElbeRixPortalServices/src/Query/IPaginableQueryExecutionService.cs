/*
 * Declares one Execute that takes a query executor typed to paginable results, the paginable
 * execution input and the caller's session, and returns the paginable result.
 */
using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Query.QueryExecutors;

namespace ElbeRix.Portal.Services.Query
{
    public interface IPaginableQueryExecutionService
    {
        PaginableQueryExecutionResultDto Execute(IQueryExecutor<PaginableQueryExecutionResultDto, PaginableQueryExecutionDto> queryExecutor, PaginableQueryExecutionDto paginableQueryExecutionDto, SessionDto sessionDto);
    }
}
