/*
 * Provider chosen for DatabaseType.Sql: it only sets DatabaseLanguage to TSQL and inherits query
 * execution unchanged from BaseDbProvider.
 */
using ElbeRix.Flow.Connector.Database;
using ElbeRix.Flow.Connector;
using System.Data.SqlClient;

namespace ElbeRix.Portal.DAL.DataProviders
{
    public class SqlServerDataProvider : BaseDbProvider
    {
        public SqlServerDataProvider(DatabaseConnectionParameters databaseParameters) : base(databaseParameters)
        {
            DatabaseLanguage = DatabaseLanguage.TSQL;
        }
    }
}
