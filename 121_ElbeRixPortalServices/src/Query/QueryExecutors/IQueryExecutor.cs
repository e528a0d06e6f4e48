/*
 * Contract for an executor that is checked with ShouldExecute and runs against a data provider; T
 * is covariant and TC is contravariant.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Portal.DAL.DataProviders;

namespace ElbeRix.Portal.Services.Query.QueryExecutors
{
    public interface IQueryExecutor<out T,in TC>
    {
        T Execute(IDataProvider dataProvider, DatabaseType type, TC queryExecutionDto);

        bool ShouldExecute(TC queryExecutionDto);
    }
}
