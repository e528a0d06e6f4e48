/*
 * Contract for running a paginated data-source execution for a session, either with or without the
 * access checks that come before the remote call.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution
{
    public interface IPaginableExecutionService
    {
        PaginableDataSourceExecutionResultDto Execute(ISessionContext sessionContext, PaginableDataSourceExecutionDto paginableDataSourceExecutionDto);

        PaginableDataSourceExecutionResultDto ExecuteWithoutSecurityCheck(ISessionContext sessionContext, PaginableDataSourceExecutionDto paginableDataSourceExecutionDto);
    }
}
