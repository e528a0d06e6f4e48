/*
 * Adds a second Create overload that builds a DataSourceExecution from a session context and an
 * execution DTO, instead of from a request execution and a portlet id.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    public interface IStandardDataSourceExecutionFactory : IDataSourceFactory
    {
        DataSourceExecution Create(ISessionContext context, DataSourceExecutionDto dataSourceExecutionDto);
    }
}
