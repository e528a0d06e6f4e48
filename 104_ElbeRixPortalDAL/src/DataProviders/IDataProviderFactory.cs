/*
 * Creates the provider for a database type, bound to the given connection parameters.
 */
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public interface IDataProviderFactory
    {
        IDataProvider Create(DatabaseType databaseType, DatabaseConnectionParameters databaseParameters);
    }
}
