/*
 * Pairs a strategy that merges an execution from the request with one from the database into a
 * single DataSourceExecution, and a creator that picks that strategy for a session context.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies
{
    public interface IDataSourceStrategy
    {
        DataSourceExecution Execute(DataSourceExecution executionFromRequest, DataSourceExecution executionFromDb);
    }

    public interface IDataSourceStrategyCreator
    {
        IDataSourceStrategy Create(ISessionContext sessionContext);
    }
}
